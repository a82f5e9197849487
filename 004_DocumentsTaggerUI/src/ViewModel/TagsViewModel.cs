/*
 * Lists every stored tag and, for the selected tag, the documents that accepted it and those that
 * declined it. Tags is read once at construction; the two document lists are replaced in the
 * SelectedTag setter, and because they are plain lists the view learns of them only through the
 * one PropertyChanged that setter raises.
 */
using DocumentsTagger.BL;
using DocumentsTagger.DM;
using System.Collections.Generic;
using System.ComponentModel;

namespace DocumentsTagger.UI.ViewModel
{
    /// <summary>
    /// Every tag, and the documents that accepted and declined the selected one
    /// </summary>
    public class TagsViewModel : INotifyPropertyChanged
    {
        private readonly TaggerBL r_TaggerBL;
        private Tag m_SelectedTag;

        public event PropertyChangedEventHandler PropertyChanged;

        public List<Tag> Tags { get; private set; }
        public List<Document> AcceptedDocuments { get; private set; }
        public List<Document> DeclinedDocuments { get; private set; }

        /// <summary>
        /// Uses the shared App.TaggerBL, so it must be set before this view model is built.
        /// </summary>
        public TagsViewModel()
            : this(App.TaggerBL)
        {
        }

        public TagsViewModel(TaggerBL taggerBL)
        {
            r_TaggerBL = taggerBL;
            this.Tags = r_TaggerBL.GetTags();
        }

        public Tag SelectedTag
        {
            get { return m_SelectedTag; }
            set
            {
                m_SelectedTag = value;
                // Both lists are fetched again on every set, even when the same tag is set twice.
                this.AcceptedDocuments = r_TaggerBL.GetDocumentsByAcceptedTag(value);
                this.DeclinedDocuments = r_TaggerBL.GetDocumentsByDeclinedTag(value);
                if (PropertyChanged != null)
                {
                    // An empty name tells the bindings that every property changed.
                    PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
                }
            }
        }
    }
}
