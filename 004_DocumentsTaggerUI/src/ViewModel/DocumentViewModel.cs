using DocumentsTagger.BL;
using DocumentsTagger.DM;
using DocumentsTagger.UI.Commands;
using DocumentsTagger.UI.Model;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace DocumentsTagger.UI.ViewModel
{
    /// <summary>
    /// The document window's tags: the accepted ones, and the suggested ones to check and accept
    /// </summary>
    public class DocumentViewModel
    {
        private readonly TaggerBL r_TaggerBL;
        private readonly Document r_Document;

        public ObservableCollection<Tag> AcceptedTags { get; private set; }
        public ObservableCollection<TagUIModel> SuggestedTags { get; private set; }
        public ICommand AddTagToDocumentCommand { get; private set; }
        public ICommand AcceptSuggestedTagCommand { get; private set; }

        public DocumentViewModel(Document document, TaggerBL taggerBL)
        {
            r_Document = document;
            r_TaggerBL = taggerBL;
            this.AcceptedTags = new ObservableCollection<Tag>();
            this.SuggestedTags = new ObservableCollection<TagUIModel>();
            this.AddTagToDocumentCommand = new AddTagToDocumentCommand(this);
            this.AcceptSuggestedTagCommand = new AcceptSuggestedTagCommand(this);

            // The document raises Changed when a new suggestion is added to it.
            r_Document.Changed += LoadSuggestedTags;
            r_TaggerBL.UpdateDocumentTags(r_Document);
            LoadAcceptedTags();
            LoadSuggestedTags();
        }

        /// <summary>
        /// Tags the document and lists the tag among the accepted ones
        /// </summary>
        public void AddTagToDocument(string tagValue)
        {
            r_TaggerBL.AddTag(r_Document, tagValue);
            r_TaggerBL.UpdateDocumentTags(r_Document);
            LoadAcceptedTags();
        }

        /// <summary>
        /// Accepts every checked suggested tag and moves it to the accepted list
        /// </summary>
        public void AcceptSuggestedTags()
        {
            foreach (TagUIModel suggestedTag in SuggestedTags.Where(tag => tag.IsChecked).ToList())
            {
                r_TaggerBL.AcceptSuggestedTag(r_Document, suggestedTag.Tag);
            }
            LoadAcceptedTags();
            LoadSuggestedTags();
        }

        private void LoadAcceptedTags()
        {
            AcceptedTags.Clear();
            foreach (Tag tag in r_Document.AcceptedTags)
            {
                AcceptedTags.Add(tag);
            }
        }

        private void LoadSuggestedTags()
        {
            SuggestedTags.Clear();
            foreach (Tag tag in r_Document.SuggestedTags)
            {
                SuggestedTags.Add(new TagUIModel(tag));
            }
        }
    }
}
