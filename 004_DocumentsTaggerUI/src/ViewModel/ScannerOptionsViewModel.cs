/*
 * Backs the scanner options window: it lists the machine's drives for browsing and keeps
 * WatchedDirectories in step with the directories that TaggerBL scans. Adding and removing change
 * TaggerBL first and the displayed list only after that call returns, and a directory that
 * TaggerBL refuses is reported through DirectoryRefused instead of being listed.
 */
using DocumentsTagger.BL;
using DocumentsTagger.UI.Commands;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;

namespace DocumentsTagger.UI.ViewModel
{
    /// <summary>
    /// The scanner options window: the file system's drives and the watched directories
    /// </summary>
    public class ScannerOptionsViewModel
    {
        private readonly TaggerBL r_TaggerBL;

        /// <summary>
        /// Raised with a directory that the scanner refuses to watch.
        /// </summary>
        public event Action<string> DirectoryRefused;

        public DriveInfo[] Drives { get; private set; }
        public ObservableCollection<string> WatchedDirectories { get; private set; }
        public string SelectedFileSystemDirectory { get; set; }
        public string SelectedWatchedDirectory { get; set; }
        public ICommand AddWatchedDirectoryCommand { get; private set; }
        public ICommand RemoveWatchedDirectoryCommand { get; private set; }

        public ScannerOptionsViewModel(TaggerBL taggerBL)
        {
            r_TaggerBL = taggerBL;
            // Read once, so a drive attached while the window is open is not listed until a new
            // view model is built.
            this.Drives = DriveInfo.GetDrives();
            // A copy of the scanner's list at construction; after that it changes only through the
            // two methods below.
            this.WatchedDirectories = new ObservableCollection<string>(r_TaggerBL.GetScannedDirectories());
            this.AddWatchedDirectoryCommand = new AddWatchedDirectoryCommand(this);
            this.RemoveWatchedDirectoryCommand = new RemoveWatchedDirectoryCommand(this);
        }

        public void AddToWatchedDirectories()
        {
            // Null when the tree's selected node is neither a drive nor a directory; that null
            // goes to AddScannedDirectory unchanged.
            string directory = SelectedFileSystemDirectory;
            try
            {
                // A refused directory throws ArgumentException, as a path that does not exist does
                // in the tests; other exceptions are not caught here.
                r_TaggerBL.AddScannedDirectory(directory);
            }
            catch (ArgumentException)
            {
                if (DirectoryRefused != null)
                {
                    DirectoryRefused(directory);
                }
                return;
            }

            // The check keeps the list from showing one path twice when TaggerBL accepts a
            // directory that is already watched.
            if (!WatchedDirectories.Contains(directory))
            {
                WatchedDirectories.Add(directory);
            }
        }

        public void RemoveFromWatchedDirectories()
        {
            // Removing a directory that is not watched throws InvalidOperationException, which
            // leaves the displayed list unchanged.
            r_TaggerBL.RemoveScannedDirectory(SelectedWatchedDirectory);
            WatchedDirectories.Remove(SelectedWatchedDirectory);
        }
    }
}
