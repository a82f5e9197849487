/*
 * Adds a tag, named by the string command parameter, to the document view model, but only while no
 * accepted tag already has that name.
 */
using DocumentsTagger.UI.ViewModel;

namespace DocumentsTagger.UI.Commands
{
    class AddTagToDocumentCommand : ACommandBase
    {
        DocumentViewModel m_vm;
        public AddTagToDocumentCommand(DocumentViewModel documentViewModel)
        {
            this.m_vm = documentViewModel;
        }

        public override bool CanExecute(object parameter)
        {
            bool res = false;

            foreach (var item in m_vm.AcceptedTags)
            {
                // Exact, case-sensitive match: with "Invoice" accepted, "invoice" still leaves the
                // command enabled.
                if (item.Name == (string)parameter)
                {
                    res = true;
                    break;
                }
            }

            return (!res);
        }

        public override void Execute(object parameter)
        {
            m_vm.AddTagToDocument((string)parameter);
        }
    }
}
