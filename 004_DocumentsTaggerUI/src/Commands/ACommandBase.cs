using System.Windows.Input;

namespace DocumentsTagger.UI.Commands
{
    /// <summary>
    /// ACommand for all commands.
    ///      All relay commands extends this one
    /// </summary>
    public abstract class ACommandBase : ICommand
    {
        #region ICommand Members

        public abstract bool CanExecute(object parameter);
 
        public abstract void Execute(object parameter);
 
        /// <summary>
        /// Subscribers are forwarded to CommandManager.RequerySuggested, so WPF re-queries
        /// CanExecute on its own and subclasses never raise this event.
        /// </summary>
        public event System.EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion
    }
}
