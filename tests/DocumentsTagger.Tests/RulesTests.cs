/*
 * Checks the rules that the model, the XML store and Word-file tagging keep, through Document, the
 * two factories, TaggerBL and the TestStore helper. The model tests show that each tag list holds
 * a tag once, that only a new suggestion raises Changed, and that the factories share one instance
 * per path and per tag name in any case. The store tests show that a document and a tag are each
 * stored once, and that a store that cannot be read throws instead of listing part of its data.
 * The Word-file tests show that a failed or skipped file write still leaves the tag in the store.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DocumentsTagger.BL;
using DocumentsTagger.DM;
using Xunit;

namespace DocumentsTagger.Tests
{
    /// <summary>
    /// The model's rules that the store and the windows rest on.
    /// </summary>
    public class ModelRulesTests
    {
        [Fact]
        public void EachListHoldsATagOnceAndOnlyANewSuggestionRaisesChanged()
        {
            Document document = new Document("a.docx", TestStore.NewFolder());
            Tag tag = new Tag("tag");
            int changes = 0;
            document.Changed += () => changes++;

            // The tag goes into all three lists and twice into two of them: each list ends with
            // one entry, one tag can sit in every list at once, and only the first AddSuggestedTag
            // raises Changed, so changes ends at 1.
            document.AddAcceptedTag(tag);
            document.AddAcceptedTag(tag);
            document.AddDeclinedTag(tag);
            document.AddSuggestedTag(tag);
            document.AddSuggestedTag(tag);

            Assert.Single(document.AcceptedTags);
            Assert.Single(document.DeclinedTags);
            Assert.Single(document.SuggestedTags);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void FactoriesShareOneInstancePerPathAndPerNameInAnyCase()
        {
            string folder = TestStore.NewFolder();

            Assert.Same(DocumentsFactory.GetDocument(folder, "a.pdf"), DocumentsFactory.GetDocument(folder, "a.pdf"));
            // Equal but not the same instance: a Document built directly equals the factory's one
            // for the same folder and file name, so equality follows the path.
            Assert.Equal(new Document("a.pdf", folder), DocumentsFactory.GetDocument(folder, "a.pdf"));
            Assert.NotEqual(new Document("b.pdf", folder), DocumentsFactory.GetDocument(folder, "a.pdf"));
            // Names that differ only in case map to one Tag instance.
            Assert.Same(TagsFactory.GetTag("Rules-Work"), TagsFactory.GetTag("rules-work"));
        }
    }

    /// <summary>
    /// The store's rules that scanning and tagging rest on.
    /// </summary>
    public class StoreRulesTests
    {
        [Fact]
        public void ADocumentIsStoredOnceAndKeepsItsTags()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            string fullPath = Path.Combine(TestStore.NewFolder(), "a.pdf");
            Document document = TestStore.StoreDocument(fullPath);
            taggerBL.AddTag(document, "kept");

            Assert.True(TestStore.Dal.DocumentExists(fullPath));
            // A path that only starts with the stored one is not found, so the lookup matches the
            // whole path.
            Assert.False(TestStore.Dal.DocumentExists(fullPath + ".pdf"));
            // Adding the stored document again makes no second entry: GetDocuments still returns
            // one.
            TestStore.Dal.AddDocument(document);
            Assert.Single(taggerBL.GetDocuments());
            // The tag added before the repeated AddDocument is still stored after it.
            Assert.Equal(new[] { "kept" }, TestStore.Dal.GetDocumentAcceptedTags(document).Select(tag => tag.Name));
        }

        [Fact]
        public void AStoreThatCannotBeReadIsNotListedAsEmptyOrPartial()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            TestStore.StoreDocument(Path.Combine(TestStore.NewFolder(), "a.pdf"));
            // The store file under the user's application data folder, edited directly by this
            // test.
            string documentsXml = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DocumentsTagger", "Documents.xml");
            string stored = File.ReadAllText(documentsXml);

            // A Document element with a FileName and nothing else makes GetDocuments throw
            // NullReferenceException rather than return the other documents.
            File.WriteAllText(documentsXml, stored.Replace("<Documents>", "<Documents><Document><FileName>b.pdf</FileName></Document>"));
            Assert.Throws<NullReferenceException>(() => taggerBL.GetDocuments());
            // Half the file is malformed XML, and the XmlException reaches the caller.
            File.WriteAllText(documentsXml, stored.Substring(0, stored.Length / 2));
            Assert.Throws<XmlException>(() => taggerBL.GetDocuments());
        }

        [Fact]
        public void ATagIsStoredOnceForAllItsDocuments()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            string folder = TestStore.NewFolder();

            taggerBL.AddTag(TestStore.StoreDocument(Path.Combine(folder, "a.pdf")), "shared");
            taggerBL.AddTag(TestStore.StoreDocument(Path.Combine(folder, "b.pdf")), "shared");

            Assert.Equal(new[] { "shared" }, taggerBL.GetTags().Select(tag => tag.Name));
            // Both documents are found through the one stored tag.
            Assert.Equal(2, taggerBL.GetDocumentsByAcceptedTag(TagsFactory.GetTag("shared")).Count);
        }
    }

    /// <summary>
    /// Writing into a Word file fails or is skipped without losing the tag in the store.
    /// </summary>
    public class WordFileRulesTests
    {
        [Fact]
        public void AFileThatWordCannotReadIsTaggedInTheStoreOnly()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            string fullPath = Path.Combine(TestStore.NewFolder(), "old.doc");
            File.WriteAllBytes(fullPath, new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 });
            Document document = TestStore.StoreDocument(fullPath);

            // AddTag does not throw for a file whose bytes are not a .docx package: the tag is
            // stored, and the second assert shows the file keeps exactly the bytes written above.
            taggerBL.AddTag(document, "legacy");

            Assert.Equal(new[] { "legacy" }, TestStore.Dal.GetDocumentAcceptedTags(document).Select(tag => tag.Name));
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }, File.ReadAllBytes(fullPath));
        }

        [Fact]
        public void AMissingFileIsLeftAlone()
        {
            string fullPath = Path.Combine(TestStore.NewFolder(), "gone.docx");

            // A path that does not exist is skipped, and no file is created there.
            TestStore.NewTaggerBL().AddTagToWordFile(fullPath, "tag");

            Assert.False(File.Exists(fullPath));
        }
    }
}
