/*
 * Adds the scanner options' currently selected file-system directory to the watched directories;
 * it is enabled only while that selection is non-null and non-empty, re-checked whenever WPF
 * requeries commands.
 */
using DocumentsTagger.UI.ViewModel;

namespace DocumentsTagger.UI.Commands
{
    /// <summary>
    /// Add Wacthed Directory Command for Scanner
    /// </summary>
    public class AddWatchedDirectoryCommand : ACommandBase
    {
        private readonly ScannerOptionsViewModel r_vm;

        public AddWatchedDirectoryCommand(ScannerOptionsViewModel vm)
        {
            r_vm = vm;
        }

        public override bool CanExecute(object parameter)
        {
            return (!string.IsNullOrEmpty(r_vm.SelectedFileSystemDirectory));
        }

        public override void Execute(object parameter)
        {
            r_vm.AddToWatchedDirectories();
        }
    }
}
