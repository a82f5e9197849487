using DocumentsTagger.UI.ViewModel;
using System.IO;
using System.Windows;

namespace DocumentsTagger.UI
{
    /// <summary>
    /// Interaction logic for ScannerOptionsWindow.xaml
    /// </summary>
    public partial class ScannerOptionsWindow : Window
    {
        private readonly ScannerOptionsViewModel r_ViewModel = new ScannerOptionsViewModel(App.TaggerBL);

        public ScannerOptionsWindow()
        {
            this.InitializeComponent();
            this.DataContext = r_ViewModel;
            r_ViewModel.DirectoryRefused += directory => MessageBox.Show(this, string.Format("{0} cannot be watched.", directory), this.Title);
        }

        /// <summary>
        /// The tree's nodes are drives and directories; the selected one's full path is the
        /// directory to add.
        /// </summary>
        private void FileSystemTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DriveInfo drive = e.NewValue as DriveInfo;
            DirectoryInfo directory = drive != null ? drive.RootDirectory : e.NewValue as DirectoryInfo;
            r_ViewModel.SelectedFileSystemDirectory = directory != null ? directory.FullName : null;
        }
    }
}
