/*
 * Removes the currently selected watched directory through the scanner options view model; it is
 * enabled only while that selection is non-null and non-empty, re-checked whenever WPF requeries
 * commands.
 */
using DocumentsTagger.UI.ViewModel;

namespace DocumentsTagger.UI.Commands
{/// <summary>
 /// Remove Wacthed Dir Command for Scanner
 /// </summary>
    public class RemoveWatchedDirectoryCommand : ACommandBase
    {
        private readonly ScannerOptionsViewModel r_vm;

        public RemoveWatchedDirectoryCommand(ScannerOptionsViewModel vm)
        {
            r_vm = vm;
        }

        public override bool CanExecute(object parameter)
        {
            return (!string.IsNullOrEmpty(r_vm.SelectedWatchedDirectory));
        }

        public override void Execute(object parameter)
        {
            r_vm.RemoveFromWatchedDirectories();
        }
    }
}
