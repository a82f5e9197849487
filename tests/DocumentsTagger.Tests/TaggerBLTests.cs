/*
 * Runs each of TaggerBL's jobs over the program's XML store: watched directories, scanning, adding
 * and removing tags, suggestions, reloading a document's tags and emptying the store. Each test
 * starts from TestStore.NewTaggerBL and a folder from TestStore.NewFolder, and checks both the
 * Document objects' lists and what TestStore.Dal reads back. Scanning runs in the background, so
 * WaitForDocuments polls GetDocuments until enough paths are stored or five seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DocumentsTagger.BL;
using DocumentsTagger.DM;
using Xunit;

namespace DocumentsTagger.Tests
{
    /// <summary>
    /// One test a job, through TaggerBL over the program's XML store.
    /// </summary>
    public class TaggerBLTests
    {
        /// <summary>
        /// Compares tags by name, keeping their order, so the asserts compare plain strings.
        /// </summary>
        private static IEnumerable<string> Names(IEnumerable<Tag> tags)
        {
            return tags.Select(tag => tag.Name);
        }

        private static List<string> StoredPaths(TaggerBL taggerBL)
        {
            return taggerBL.GetDocuments().Select(document => document.FullPath).ToList();
        }

        /// <summary>
        /// Polls every 100 ms until at least count paths are stored or 5000 ms pass; a timeout does
        /// not throw, and the short list is returned so the caller's assert reports it.
        /// </summary>
        private static List<string> WaitForDocuments(TaggerBL taggerBL, int count)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (StoredPaths(taggerBL).Count < count && stopwatch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(100);
            }
            // Time for any late or repeated find to land.
            Thread.Sleep(500);
            return StoredPaths(taggerBL);
        }

        [Fact]
        public void WatchedFoldersAreAddedListedAndRemoved()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            string folder = TestStore.NewFolder();
            // Never created, so adding it throws ArgumentException and leaves the list as it was.
            string missing = Path.Combine(folder, "missing");

            taggerBL.AddScannedDirectory(folder);
            Assert.Equal(new[] { folder }, taggerBL.GetScannedDirectories());
            Assert.Throws<ArgumentException>(() => taggerBL.AddScannedDirectory(missing));
            Assert.DoesNotContain(missing, taggerBL.GetScannedDirectories());

            taggerBL.RemoveScannedDirectory(folder);
            Assert.Empty(taggerBL.GetScannedDirectories());
            // Removing a directory that is no longer watched throws InvalidOperationException
            // instead of being ignored.
            Assert.Throws<InvalidOperationException>(() => taggerBL.RemoveScannedDirectory(folder));
        }

        [Fact]
        public void ScanningStoresEachWordAndPdfFileOnce()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            string root = TestStore.NewFolder();
            List<string> expected = new List<string>();
            // Five folders three levels deep, so the scan must walk subdirectories.
            foreach (string folder in new[] { root, Path.Combine(root, "a"), Path.Combine(root, "a", "a1"), Path.Combine(root, "b"), Path.Combine(root, "b", "b1") })
            {
                Directory.CreateDirectory(folder);
                // The extensions come in mixed case and must match in any case: 5 folders times 4
                // files gives 20 expected paths, while each notes.txt must be skipped.
                foreach (string name in new[] { "one.docx", "two.DOCX", "three.Doc", "four.PDF" })
                {
                    File.WriteAllText(Path.Combine(folder, name), "content");
                    expected.Add(Path.Combine(folder, name));
                }
                File.WriteAllText(Path.Combine(folder, "notes.txt"), "content");
            }
            taggerBL.AddScannedDirectory(root);

            taggerBL.StartScanning();
            List<string> stored = WaitForDocuments(taggerBL, expected.Count);
            taggerBL.StopScanning();
            // Both sides are sorted because the order in which the scan stores files is not fixed.
            Assert.Equal(expected.OrderBy(path => path), stored.OrderBy(path => path));

            // After StopScanning the list is reloaded from the store, so a new start still finds
            // each file once.
            File.WriteAllText(Path.Combine(root, "five.pdf"), "content");
            taggerBL.StartScanning();
            stored = WaitForDocuments(taggerBL, expected.Count + 1);
            taggerBL.StopScanning();
            // 21 paths with none repeated shows the second start did not store the 20 earlier
            // files again.
            Assert.Equal(expected.Count + 1, stored.Count);
            Assert.Equal(stored.Count, stored.Distinct().Count());
        }

        [Fact]
        public void AddTagStoresTheTagAndWritesItIntoAWordFile()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            string folder = TestStore.NewFolder();
            // CreateDocx makes a real .docx, so its Keywords property can be read back.
            Document word = TestStore.StoreDocument(TestStore.CreateDocx(Path.Combine(folder, "letter.docx")));
            string pdfPath = Path.Combine(folder, "scan.pdf");
            File.WriteAllText(pdfPath, "%PDF-1.4");
            Document pdf = TestStore.StoreDocument(pdfPath);

            taggerBL.AddTag(word, "red");
            Assert.Contains("red", Names(taggerBL.GetTags()));
            // Reloads the document's lists from the store before they are checked.
            taggerBL.UpdateDocumentTags(word);
            Assert.Equal(new[] { "red" }, Names(word.AcceptedTags));
            Assert.Equal("red", TestStore.ReadKeywords(word.FullPath));

            taggerBL.AddTag(word, "blue");
            // Keywords are joined with "; " in the order added, and adding red again leaves them
            // unchanged.
            Assert.Equal("red; blue", TestStore.ReadKeywords(word.FullPath));
            taggerBL.AddTag(word, "red");
            Assert.Equal("red; blue", TestStore.ReadKeywords(word.FullPath));

            taggerBL.AddTag(pdf, "blue");
            taggerBL.UpdateDocumentTags(pdf);
            Assert.Equal(new[] { "blue" }, Names(pdf.AcceptedTags));
            // A PDF is tagged in the store only; its bytes stay as written.
            Assert.Equal("%PDF-1.4", File.ReadAllText(pdfPath));

            // The scanner stores documents while the user tags one: neither change is lost.
            Thread scanner = new Thread(() =>
            {
                // Stores 50 numbered PDFs on a second thread while this thread adds 50 tags to
                // scan.pdf.
                for (int i = 0; i < 50; i++)
                {
                    TestStore.StoreDocument(Path.Combine(folder, i + ".pdf"));
                }
            });
            scanner.Start();
            for (int i = 0; i < 50; i++)
            {
                taggerBL.AddTag(pdf, "tag" + i);
            }
            scanner.Join();
            // 52 is letter.docx and scan.pdf plus the 50 numbered PDFs; 51 is blue plus tag0 to
            // tag49.
            Assert.Equal(52, taggerBL.GetDocuments().Count);
            Assert.Equal(51, TestStore.Dal.GetDocumentAcceptedTags(pdf).Count);
        }

        [Fact]
        public void SuggestedTagsAreAcceptedDeclinedAndRemoved()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            Document document = TestStore.StoreDocument(TestStore.CreateDocx(Path.Combine(TestStore.NewFolder(), "report.docx")));
            Tag invoice = TagsFactory.GetTag("invoice");
            Tag draft = TagsFactory.GetTag("draft");
            Tag old = TagsFactory.GetTag("old");
            foreach (Tag tag in new[] { invoice, draft, old })
            {
                taggerBL.AddSuggestedTagToDocument(document, tag);
            }
            // Suggestions are kept in the order they were added.
            Assert.Equal(new[] { "invoice", "draft", "old" }, Names(TestStore.Dal.GetDocumentSuggestedTags(document)));

            // Accepting changes the document object, the store and the file's Keywords at once,
            // with no UpdateDocumentTags call.
            taggerBL.AcceptSuggestedTag(document, invoice);
            Assert.Equal(new[] { "invoice" }, Names(document.AcceptedTags));
            Assert.Equal(new[] { "invoice" }, Names(TestStore.Dal.GetDocumentAcceptedTags(document)));
            Assert.Equal("invoice", TestStore.ReadKeywords(document.FullPath));

            taggerBL.DeclineSuggestedTagsForDocument(document, draft);
            Assert.Equal(new[] { "draft" }, Names(TestStore.Dal.GetDocumentDeclinedTags(document)));
            Assert.Equal(new[] { "draft" }, Names(document.DeclinedTags));

            taggerBL.RemoveSuggestedTag(document, old);
            // Empty after removing only old, so accepting invoice and declining draft also took
            // them out of the suggestions.
            Assert.Empty(TestStore.Dal.GetDocumentSuggestedTags(document));
            Assert.Empty(document.SuggestedTags);
        }

        [Fact]
        public void TagsAreRemovedAndUpdateDocumentTagsFollowsTheStore()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            Document document = TestStore.StoreDocument(Path.Combine(TestStore.NewFolder(), "file.pdf"));
            Tag kept = TagsFactory.GetTag("kept");
            Tag gone = TagsFactory.GetTag("gone");

            taggerBL.AddTag(document, "gone");
            taggerBL.UpdateDocumentTags(document);
            // Removing updates document.AcceptedTags directly as well as the store.
            taggerBL.RemoveAcceptedTagFromDocument(document, gone);
            Assert.Empty(document.AcceptedTags);
            Assert.Empty(TestStore.Dal.GetDocumentAcceptedTags(document));

            taggerBL.AddDeclinedTagToDocument(document, gone);
            Assert.Equal(new[] { "gone" }, Names(TestStore.Dal.GetDocumentDeclinedTags(document)));
            taggerBL.RemoveDeclineTagFromDocument(document, gone);
            Assert.Empty(document.DeclinedTags);
            Assert.Empty(TestStore.Dal.GetDocumentDeclinedTags(document));

            // The store changes behind the document's back: one tag comes into each list, and the
            // in-memory tags that the store lacks go.
            document.AddAcceptedTag(gone);
            document.AddSuggestedTag(gone);
            document.AddDeclinedTag(gone);
            TestStore.Dal.AddAcceptedTagToDocument(document, kept);
            TestStore.Dal.AddSuggestedTagToDocument(document, kept);
            TestStore.Dal.AddDeclinedTagToDocument(document, kept);
            // Before this call each in-memory list holds gone and each stored list holds kept;
            // after it each list holds only kept.
            taggerBL.UpdateDocumentTags(document);
            Assert.Equal(new[] { "kept" }, Names(document.AcceptedTags));
            Assert.Equal(new[] { "kept" }, Names(document.SuggestedTags));
            Assert.Equal(new[] { "kept" }, Names(document.DeclinedTags));
        }

        [Fact]
        public void RemoveDocumentAndCreateNewDBEmptyTheStore()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            string folder = TestStore.NewFolder();
            Document removed = TestStore.StoreDocument(Path.Combine(folder, "a.pdf"));
            Document kept = TestStore.StoreDocument(Path.Combine(folder, "b.pdf"));

            taggerBL.RemoveDocument(removed);
            // Only a.pdf leaves the store, and the remaining entry equals the kept Document.
            Assert.Equal(new[] { kept }, taggerBL.GetDocuments());

            taggerBL.AddTag(kept, "tag");
            taggerBL.AddScannedDirectory(folder);
            // Clears watched directories, documents and tags together, including a tag that a
            // stored document still held.
            taggerBL.CreateNewDB();
            Assert.Empty(taggerBL.GetScannedDirectories());
            Assert.Empty(taggerBL.GetDocuments());
            Assert.Empty(taggerBL.GetTags());
        }
    }
}
