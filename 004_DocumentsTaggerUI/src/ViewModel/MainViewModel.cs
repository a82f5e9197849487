using DocumentsTagger.BL;
using DocumentsTagger.DM;
using DocumentsTagger.UI.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DocumentsTagger.UI.ViewModel
{
    /// <summary>
    /// The main window's documents, one FolderUIModel per folder
    /// </summary>
    public class MainViewModel
    {
        private readonly TaggerBL r_TaggerBL;
        /// <summary>
        /// Keyed by folder path and kept in step with Folders.
        /// </summary>
        private readonly Dictionary<string, FolderUIModel> r_FoldersDict = new Dictionary<string, FolderUIModel>();

        public ObservableCollection<FolderUIModel> Folders { get; private set; }

        public MainViewModel(TaggerBL taggerBL)
        {
            r_TaggerBL = taggerBL;
            this.Folders = new ObservableCollection<FolderUIModel>();
            LoadDocuments();
        }

        /// <summary>
        /// Adds the store's documents to their folders; the ones already shown are skipped.
        /// </summary>
        public void LoadDocuments()
        {
            foreach (Document document in r_TaggerBL.GetDocuments())
            {
                FolderUIModel folder;
                if (!r_FoldersDict.TryGetValue(document.FilePath, out folder))
                {
                    folder = new FolderUIModel(document.FilePath);
                    r_FoldersDict.Add(document.FilePath, folder);
                    Folders.Add(folder);
                }
                folder.AddDocument(document);
            }
        }

        /// <summary>
        /// Removes the document from the store and from its folder
        /// </summary>
        public void RemoveDocument(DocumentUIModel documentUIModel)
        {
            Document document = documentUIModel.Document;
            r_TaggerBL.RemoveDocument(document);
            r_FoldersDict[document.FilePath].RemoveDocument(document.FullPath);
        }
    }
}
