using DocumentsTagger.DM;
using DocumentsTagger.UI.ViewModel;
using System;
using System.Windows;

namespace DocumentsTagger.UI
{
    /// <summary>
    /// Interaction logic for DocumentWindow.xaml
    /// </summary>
    public partial class DocumentWindow : Window
    {
        private readonly Document r_Document;

        public DocumentWindow(Document document)
        {
            this.InitializeComponent();
            r_Document = document;
            this.Title = document.FileName;
            this.DataContext = new DocumentViewModel(document, App.TaggerBL);
            docViewer.ControlLoaded += () => loadingAnimation.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The preview loads once the window is shown; the animation runs until it is done.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            docViewer.LoadData(r_Document.FullPath);
        }
    }
}
