using DocumentsTagger.DM;

namespace DocumentsTagger.UI.Model
{
    /// <summary>
    /// A document as its folder in the main window shows it
    /// </summary>
    public class DocumentUIModel
    {
        public Document Document { get; private set; }

        public string FileName
        {
            get { return Document.FileName; }
        }

        public DocumentUIModel(Document document)
        {
            this.Document = document;
        }
    }
}
