/*
 * Tests drive the scanner-options, document, tags and main view models through their commands and
 * properties, each starting from an emptied store and new folders under the temporary root. After
 * each action a test checks both the view model's lists and what TaggerBL or the DAL returns, so a
 * change has to reach the on-screen list and the store together. The document test uses a real
 * .docx so that tag changes written into the file can be read back.
 */
using System.IO;
using System.Linq;
using System.Windows.Input;
using DocumentsTagger.BL;
using DocumentsTagger.DM;
using DocumentsTagger.UI.ViewModel;
using Xunit;

namespace DocumentsTagger.Tests
{
    /// <summary>
    /// The windows' jobs, through their view models and commands.
    /// </summary>
    public class ViewModelTests
    {
        [Fact]
        public void WatchedDirectoryCommandsChangeTheListAndTheScannedDirectories()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            ScannerOptionsViewModel viewModel = new ScannerOptionsViewModel(taggerBL);
            ICommand add = viewModel.AddWatchedDirectoryCommand;
            ICommand remove = viewModel.RemoveWatchedDirectoryCommand;
            string folder = TestStore.NewFolder();
            string missing = Path.Combine(folder, "missing");
            string refused = null;
            viewModel.DirectoryRefused += directory => refused = directory;
            // With no directory selected, neither command can run.
            Assert.False(add.CanExecute(null));
            Assert.False(remove.CanExecute(null));

            viewModel.SelectedFileSystemDirectory = folder;
            add.Execute(null);
            // The second add of the same folder must not make a second entry, in the list or in
            // the scanned directories.
            add.Execute(null);
            Assert.Equal(new[] { folder }, viewModel.WatchedDirectories);
            Assert.Equal(new[] { folder }, taggerBL.GetScannedDirectories());

            // This path is never created, so adding it raises DirectoryRefused with the path and
            // leaves the watched list unchanged.
            viewModel.SelectedFileSystemDirectory = missing;
            add.Execute(null);
            Assert.Equal(missing, refused);
            Assert.Equal(new[] { folder }, viewModel.WatchedDirectories);

            viewModel.SelectedWatchedDirectory = folder;
            // Removal must update the view model's list and the business layer's scanned
            // directories alike.
            remove.Execute(null);
            Assert.Empty(viewModel.WatchedDirectories);
            Assert.Empty(taggerBL.GetScannedDirectories());
        }

        [Fact]
        public void TagCommandsChangeTheDocumentsListsAndTheStore()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            // The file has to be a real Word package, because accepting tags writes them to its
            // Keywords property, which is read back below.
            Document document = TestStore.StoreDocument(TestStore.CreateDocx(Path.Combine(TestStore.NewFolder(), "memo.docx")));
            taggerBL.AddSuggestedTagToDocument(document, TagsFactory.GetTag("suggested"));
            taggerBL.AddSuggestedTagToDocument(document, TagsFactory.GetTag("other"));
            DocumentViewModel viewModel = new DocumentViewModel(document, taggerBL);
            ICommand add = viewModel.AddTagToDocumentCommand;
            ICommand accept = viewModel.AcceptSuggestedTagCommand;

            add.Execute("added");
            Assert.Equal(new[] { "added" }, viewModel.AcceptedTags.Select(tag => tag.Name));
            // CanExecute refuses a name the document has already accepted, while a new name is
            // allowed.
            Assert.False(add.CanExecute("added"));
            Assert.True(add.CanExecute("new"));

            // Accept needs a checked suggestion; checking the first one, "suggested", moves only
            // that tag to the accepted list and leaves "other" suggested.
            Assert.False(accept.CanExecute(null));
            viewModel.SuggestedTags[0].IsChecked = true;
            accept.Execute(null);
            Assert.Equal(new[] { "added", "suggested" }, viewModel.AcceptedTags.Select(tag => tag.Name));
            Assert.Equal(new[] { "other" }, viewModel.SuggestedTags.Select(tag => tag.Tag.Name));
            Assert.Equal(new[] { "added", "suggested" }, TestStore.Dal.GetDocumentAcceptedTags(document).Select(tag => tag.Name));
            Assert.Equal(new[] { "other" }, TestStore.Dal.GetDocumentSuggestedTags(document).Select(tag => tag.Name));
            // The accepted tags are written to the file in accepted order, joined by "; ".
            Assert.Equal("added; suggested", TestStore.ReadKeywords(document.FullPath));

            // A new suggestion reaches the list through the document's Changed event.
            taggerBL.AddSuggestedTagToDocument(document, TagsFactory.GetTag("later"));
            Assert.Equal(new[] { "other", "later" }, viewModel.SuggestedTags.Select(tag => tag.Tag.Name));
        }

        [Fact]
        public void TagsWindowListsTheTagsAndTheSelectedTagsDocuments()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            string folder = TestStore.NewFolder();
            Document accepting = TestStore.StoreDocument(Path.Combine(folder, "a.pdf"));
            Document declining = TestStore.StoreDocument(Path.Combine(folder, "b.pdf"));
            taggerBL.AddTag(accepting, "contract");
            taggerBL.AddTag(declining, "draft");
            // Now "contract" is accepted by a.pdf and declined by b.pdf, while "draft" is accepted
            // by b.pdf only.
            taggerBL.AddDeclinedTagToDocument(declining, TagsFactory.GetTag("contract"));
            TagsViewModel viewModel = new TagsViewModel(taggerBL);
            string changed = null;
            viewModel.PropertyChanged += (sender, e) => changed = e.PropertyName;

            Assert.Equal(new[] { "contract", "draft" }, viewModel.Tags.Select(tag => tag.Name));
            viewModel.SelectedTag = viewModel.Tags[0];
            // An empty property name tells bindings that every property may have changed, so both
            // document lists refresh.
            Assert.Equal(string.Empty, changed);
            Assert.Equal(new[] { accepting }, viewModel.AcceptedDocuments);
            Assert.Equal(new[] { declining }, viewModel.DeclinedDocuments);
            viewModel.SelectedTag = viewModel.Tags[1];
            // Switching to "draft" recomputes both lists: b.pdf accepts it and no document
            // declines it.
            Assert.Equal(new[] { declining }, viewModel.AcceptedDocuments);
            Assert.Empty(viewModel.DeclinedDocuments);
        }

        [Fact]
        public void MainWindowLoadsEachFolderOnceAndRemovesDocuments()
        {
            TaggerBL taggerBL = TestStore.NewTaggerBL();
            string first = TestStore.NewFolder();
            string second = TestStore.NewFolder();
            TestStore.StoreDocument(Path.Combine(first, "b.pdf"));
            TestStore.StoreDocument(Path.Combine(second, "c.pdf"));
            TestStore.StoreDocument(Path.Combine(first, "a.pdf"));
            MainViewModel viewModel = new MainViewModel(taggerBL);

            // This document is stored after the view model was built, so it shows up only if
            // LoadDocuments reads the store again.
            TestStore.StoreDocument(Path.Combine(first, "0.pdf"));
            viewModel.LoadDocuments();
            // Each folder appears once and first comes before second, though their random names
            // give no sort order; within a folder, names sort as 0.pdf, a.pdf, b.pdf.
            Assert.Equal(new[] { first, second }, viewModel.Folders.Select(folder => folder.FolderPath));
            Assert.Equal(new[] { "0.pdf", "a.pdf", "b.pdf" }, viewModel.Folders[0].Documents.Select(document => document.FileName));
            Assert.Equal(new[] { "c.pdf" }, viewModel.Folders[1].Documents.Select(document => document.FileName));

            // Index 1 is a.pdf; removing it must drop it from the folder's list and from the
            // store.
            viewModel.RemoveDocument(viewModel.Folders[0].Documents[1]);
            Assert.Equal(new[] { "0.pdf", "b.pdf" }, viewModel.Folders[0].Documents.Select(document => document.FileName));
            Assert.DoesNotContain("a.pdf", taggerBL.GetDocuments().Select(document => document.FileName));
        }
    }
}
