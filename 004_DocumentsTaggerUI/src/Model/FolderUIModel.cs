using DocumentsTagger.DM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;

namespace DocumentsTagger.UI.Model
{
    public class FolderUIModel : DependencyObject
    {
        public string FolderName { get; set; }
        public string FolderPath { get; set; }
        public ObservableCollection<DocumentUIModel> Documents { get; set; }
        /// <summary>
        /// Keyed by full path and kept in step with Documents for fast lookup and duplicate checks.
        /// </summary>
        readonly Dictionary<string, DocumentUIModel> r_DocumentsDict = new Dictionary<string, DocumentUIModel>();

        public FolderUIModel(string FolderPath)
        {
            this.FolderPath = FolderPath;
            this.FolderName = Path.GetFileName(FolderPath);
            this.Documents = new ObservableCollection<DocumentUIModel>();
        }

        /// <summary>
        /// Adding document to the rigth folder
        /// </summary>
        /// <param name="doc">The document to add</param>
        public void AddDocument(Document doc)
        {
            var fullPath = doc.FullPath;
            int insertIndex = 0;
            // A path already present is ignored, so adding the same document twice changes
            // nothing.
            if (!r_DocumentsDict.ContainsKey(fullPath))
            {
                DocumentUIModel documentUIModel = new DocumentUIModel(doc);
                r_DocumentsDict.Add(fullPath, documentUIModel);
                // Linear scan keeps Documents sorted by FileName; a new name equal to an existing
                // one goes before it. Inserting "b" into [a, c] stops at index 1.
                while (insertIndex < Documents.Count && Documents[insertIndex].FileName.CompareTo(doc.FileName) < 0)
                {
                    ++insertIndex;
                }
                Documents.Insert(insertIndex, documentUIModel);
            }
        }

        /// <summary>
        /// Removing the document from the folder's documents by its full path
        /// </summary>
        /// <param name="FullPath">The full path of the document to remove</param>
        public void RemoveDocument(string FullPath)
        {
            // Unknown paths are ignored.
            if (r_DocumentsDict.ContainsKey(FullPath))
            {
                DocumentUIModel docum = r_DocumentsDict[FullPath];
                r_DocumentsDict.Remove(FullPath);
                Documents.Remove(docum);
            }
        }

        /// <summary>
        /// Checks if one of the docments exits in the folder's doecuments
        /// </summary>
        /// <param name="FullPath">The path of the document to search for</param>
        /// <returns>True if the document was found, false otherview</returns>
        public bool HasDocument(string FullPath)
        {
            return r_DocumentsDict.ContainsKey(FullPath);
        }
    }
}
