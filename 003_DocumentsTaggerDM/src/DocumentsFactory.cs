using System;
using System.Collections.Generic;
using System.IO;

namespace DocumentsTagger.DM
{
    /// <summary>
    /// Keeps one shared Document per combined path, so every caller gets the same instance for a
    /// file.
    /// </summary>
    public static class DocumentsFactory
    {
        private readonly static Dictionary<String, Document> sr_Documents = new Dictionary<string, Document>();

        /// <summary>
        /// Serach Document and return it.
        /// if the Document not exists, adds it to the documents collection.
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static Document GetDocument(String FilePath, String FileName)
        {
            Document dc = null;

            // The key is the combined path, which is case-sensitive, so "a.txt" and "A.txt" in one
            // folder give two records.
            String fullPath = Path.Combine(FilePath, FileName);

            if (sr_Documents.ContainsKey(fullPath))
            {
                dc = sr_Documents[fullPath];
            }
            else
            {
                // Arguments are swapped relative to GetDocument: the constructor takes the file
                // name first, then the path.
                dc = new Document(FileName, FilePath);
                sr_Documents.Add(fullPath, dc);
            }

            return dc;
        }

      
    }
}
