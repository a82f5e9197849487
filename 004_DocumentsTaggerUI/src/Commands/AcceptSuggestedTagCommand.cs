/*
 * Enables accepting a document view model's suggested tags once any of them is checked, and hands
 * the work to the view model's AcceptSuggestedTags; a null suggestion list keeps it disabled.
 */
using DocumentsTagger.UI.ViewModel;
using System.Linq;

namespace DocumentsTagger.UI.Commands
{
    class AcceptSuggestedTagCommand : ACommandBase
    {
        private readonly DocumentViewModel r_VM;
        /// <summary>
        /// Shared by all instances: each constructor increments it, so currId holds this instance's
        /// 1-based creation order.
        /// </summary>
        private static int cntr = 0;
        int currId;
        public AcceptSuggestedTagCommand(DocumentViewModel documentViewModel)
        {
            cntr++;
            currId = cntr;
            r_VM = documentViewModel;
        }


        public override bool CanExecute(object parameter)
        {
            bool res = false;

            if (r_VM.SuggestedTags != null)
            {
                if (r_VM.SuggestedTags.Where(u => u.IsChecked).Count() >= 1)
                {
                    res = true;
                }
            }
            return res;
        }

        public override void Execute(object parameter)
        {
            r_VM.AcceptSuggestedTags();
        }
    }
}
