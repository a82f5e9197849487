/*
 * Shows the stored documents grouped by folder and opens the windows that act on them. A
 * MainViewModel over the shared App.TaggerBL is the data context, and a five-second
 * DispatcherTimer calls its LoadDocuments so that files the scanner stored in the background
 * appear; the buttons act on the tree's selected item only when it is a DocumentUIModel.
 */
using DocumentsTagger.UI.Model;
using DocumentsTagger.UI.ViewModel;
using System;
using System.Windows;
using System.Windows.Threading;

namespace DocumentsTagger.UI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Built in the field initializer, so App.TaggerBL must already be set; App.OnStartup sets
        /// it before it creates this window.
        /// </summary>
        private readonly MainViewModel r_ViewModel = new MainViewModel(App.TaggerBL);
        private readonly DispatcherTimer r_LoadTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };

        public MainWindow()
        {
            this.InitializeComponent();
            this.DataContext = r_ViewModel;

            // The scanner stores new files in the background; each tick shows them.
            r_LoadTimer.Tick += (sender, e) => r_ViewModel.LoadDocuments();
            r_LoadTimer.Start();
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            // Any other kind of node, or no selection, gives null here, and the click does
            // nothing.
            DocumentUIModel selected = documentsTree.SelectedItem as DocumentUIModel;
            if (selected != null)
            {
                new DocumentWindow(selected.Document).Show();
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            DocumentUIModel selected = documentsTree.SelectedItem as DocumentUIModel;
            if (selected != null)
            {
                r_ViewModel.RemoveDocument(selected);
            }
        }

        private void ScannerOptions_Click(object sender, RoutedEventArgs e)
        {
            new ScannerOptionsWindow { Owner = this }.ShowDialog();
        }

        private void Tags_Click(object sender, RoutedEventArgs e)
        {
            new TagsInfoWindow { Owner = this }.Show();
        }
    }
}
