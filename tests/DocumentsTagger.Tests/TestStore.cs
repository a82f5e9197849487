using System;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentsTagger.BL;
using DocumentsTagger.DAL;
using Xunit;

// One store, one singleton DAL and static factories: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DocumentsTagger.Tests
{
    /// <summary>
    /// Points the store at a temporary folder before it is first used, and makes test folders and
    /// files.
    /// </summary>
    static class TestStore
    {
        private static readonly string sr_Root = Path.Combine(Path.GetTempPath(), "DocumentsTaggerTests", Guid.NewGuid().ToString());

        static TestStore()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(sr_Root, "config"));
        }

        public static TaggerXMLDal Dal
        {
            get { return TaggerXMLDal.GetInstance(); }
        }

        /// <summary>
        /// A TaggerBL over the program's store, emptied.
        /// </summary>
        public static TaggerBL NewTaggerBL()
        {
            TaggerBL taggerBL = new TaggerBL(Dal);
            taggerBL.CreateNewDB();
            return taggerBL;
        }

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(sr_Root, Guid.NewGuid().ToString())).FullName;
        }

        /// <summary>
        /// Stores a document for the file, as the scanner does.
        /// </summary>
        public static DM.Document StoreDocument(string fullPath)
        {
            DM.Document document = DM.DocumentsFactory.GetDocument(Path.GetDirectoryName(fullPath), Path.GetFileName(fullPath));
            Dal.AddDocument(document);
            return document;
        }

        public static string CreateDocx(string fullPath)
        {
            using (WordprocessingDocument package = WordprocessingDocument.Create(fullPath, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                package.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("Text")))));
            }
            return fullPath;
        }

        public static string ReadKeywords(string fullPath)
        {
            using (WordprocessingDocument package = WordprocessingDocument.Open(fullPath, false))
            {
                return package.PackageProperties.Keywords;
            }
        }
    }
}
