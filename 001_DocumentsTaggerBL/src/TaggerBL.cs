/*
 * Sits between callers and an ITaggerDal store. It keeps the DAL's stored scan folders in step
 * with a DirectoriesScanner, records each found file as a document once, and manages each
 * document's accepted, suggested and declined tags. Several tag changes write to both the DAL and
 * the in-memory Document so the two agree. UpdateDocumentTags instead reads all three lists from
 * the DAL and makes the Document match them. Accepting a tag also writes it into the file's
 * Keywords property through Word automation for any file that is not a PDF, and failures there are
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentsTagger.DAL;
using DocumentsTagger.DM;
using System.IO;

namespace DocumentsTagger.BL
{
    public class TaggerBL
    {
        private readonly ITaggerDal r_DAL;
        private readonly DirectoriesScanner r_Scanner = new DirectoriesScanner();
        private readonly Object r_FoundFileLocker = new Object();

        public TaggerBL(ITaggerDal DAL)
        {
            r_DAL = DAL;
            // Only subscribes; nothing is scanned until StartScanning is called.
            r_Scanner.FoundFile += new FoundFileHandler(Scanner_FoundFile);
        }

        /// <summary>
        /// Runs on scanner threads; the existence check and the add are one step under a lock, so
        /// each file is stored once and no thread's save overwrites another's.
        /// </summary>
        void Scanner_FoundFile(string PathToFile)
        {
            lock (r_FoundFileLocker)
            {
                if (r_DAL.DocumentExists(PathToFile) == false)
                {
                    // The document is built from the folder and the name separately, for example
                    // "C:\Docs\a.pdf" gives "C:\Docs" and "a.pdf".
                    r_DAL.AddDocument(DocumentsFactory.GetDocument(Path.GetDirectoryName(PathToFile), Path.GetFileName(PathToFile)));
                }
            }
        }

        public List<Document> GetDocuments()
        {
            return r_DAL.GetDocuments();
        }

        public void CreateNewDB()
        {
            r_DAL.CreateEmptyDB();
        }

        public List<string> GetScannedDirectories()
        {
            return r_DAL.GetScannedDirectories();
        }

        /// <summary>
        /// Unlike the scanner, which ignores missing folders silently, this throws. The folder is
        /// stored in the DAL first. If scanning is already running, it is picked up on the next
        /// pass. Otherwise it waits for StartScanning.
        /// </summary>
        public void AddScannedDirectory(string DirectoryToScan)
        {
            if (Directory.Exists(DirectoryToScan) == false)
            {
                throw new ArgumentException("Invalid path", "DirectoryToScan");
            }
            r_DAL.AddScannedDirectory(DirectoryToScan);
            r_Scanner.AddFolderToScan(DirectoryToScan);
        }

        public void RemoveScannedDirectory(string DirectoryToRemove)
        {
            // Matches by exact string against the stored list. Work items already queued for the
            // folder are not cancelled.
            if (r_DAL.GetScannedDirectories().Contains(DirectoryToRemove) == false)
            {
                throw new InvalidOperationException("Directory is not scanned.");
            }
            r_DAL.RemoveScannedDirectory(DirectoryToRemove);
            r_Scanner.RemoveFolderToScan(DirectoryToRemove);
        }
        public void StartScanning()
        {
            // Adds every stored folder; the scanner skips those already in its list, such as one
            // added before the start, so no folder is scanned twice per pass.
            foreach (var directory in GetScannedDirectories())
            {
                r_Scanner.AddFolderToScan(directory);
            }
            r_Scanner.Start();
        }

        public void StopScanning()
        {
            r_Scanner.Stop();
            // Clearing after the stop means a later StartScanning rebuilds the list only from the
            // DAL's stored folders.
            r_Scanner.Clear();
        }

        public void RemoveDocument(Document document)
        {
            r_DAL.RemoveDocument(document);
        }

        /// <summary>
        /// Returns silently when the file is missing. Otherwise it starts its own Word instance,
        /// reads the built-in Keywords property by late-bound reflection, appends the tag if it is
        /// absent, and saves the file on close.
        /// </summary>
        public void AddTagToWordFile(string fullPath, string tagValue)
        {
            object objMissing = System.Reflection.Missing.Value;

            if (File.Exists(fullPath) == false)
            {
                return;
            }

            // A new hidden Word process is created on every call.
            Microsoft.Office.Interop.Word._Application wordApplication =
                    new Microsoft.Office.Interop.Word.Application
                    ();
            // Word is quit even when opening or reading the file throws, so no hidden Word stays
            // running.
            try
            {
                wordApplication.Visible = false;
                object file = fullPath;
            
                Microsoft.Office.Interop.Word._Document doc =
                                    wordApplication.Documents.Open(ref file, ref objMissing, ref objMissing, ref objMissing,
                                        ref objMissing, ref objMissing, ref objMissing, ref objMissing,
                                        ref objMissing, ref objMissing, ref objMissing, ref objMissing,
                                        ref objMissing, ref objMissing, ref objMissing, ref objMissing);
                object documentPropertiesObj = doc.BuiltInDocumentProperties;
                Type docPropertiesType = documentPropertiesObj.GetType();
                string propertyName = "Keywords";
                string currentTags = string.Empty;
            
                object prop = docPropertiesType.InvokeMember(
                                "Item",
                                System.Reflection.BindingFlags.GetProperty,
                                null,
                                documentPropertiesObj,
                                new object[] { propertyName });

                Type wordBasicType = prop.GetType();
                object propertyValue = wordBasicType.InvokeMember(
                                "Value",
                                System.Reflection.BindingFlags.GetProperty,
                                null,
                                prop,
                                new object[] { });
                // A null value leaves currentTags empty, so the first tag is written without a
                // separator.
                if (propertyValue != null)
                {
                    currentTags = propertyValue.ToString();
                }
             
                // Keywords are treated as a "; "-separated list. For example, "tax; bank" plus
                // "home" gives "tax; bank; home", while adding "bank" writes nothing. The match is
                // exact and case-sensitive, so "Bank" counts as a new tag.
                string[] tags = currentTags.Split(new string[] { "; " }, StringSplitOptions.None);
                if (tags.Contains(tagValue) == false)
                {
                    if (currentTags.Length != 0)
                    {
                        currentTags += "; ";
                    }
                    currentTags += tagValue;
                    docPropertiesType.InvokeMember(
                                "Item",
                                System.Reflection.BindingFlags.SetProperty,
                                null,
                                documentPropertiesObj,
                                new object[] { propertyName, currentTags });
                
                }

                // The document is closed with saving on even when no keyword was added.
                object saveChanges = true;
                object originalFormat = System.Reflection.Missing.Value;
                object routeDocument = System.Reflection.Missing.Value;
            
                doc.Close(ref saveChanges, ref originalFormat, ref routeDocument);
            }
            finally
            {
                object saveChanges1 = true;
                object objMissing1 = System.Reflection.Missing.Value;
                object objMissing2 = System.Reflection.Missing.Value;
                wordApplication.Quit(ref saveChanges1, ref objMissing1, ref objMissing2);
                wordApplication = null;
            }
        }

        /// <summary>
        /// Reuses a stored tag with the same value or creates and stores a new one, then links it
        /// as accepted in the DAL and writes the keyword to the file. The in-memory Document's
        /// lists are not changed here, but UpdateDocumentTags brings them in line.
        /// </summary>
        public void AddTag(Document document, string tagValue)
        {
            Tag tag;

            if (r_DAL.HasTag(tagValue, out tag) == false)
            {
                tag = TagsFactory.GetTag(tagValue);
                r_DAL.AddTag(tag);
            }

            r_DAL.AddAcceptedTagToDocument(document, tag);
            UpdateTagToDocumentProperty(document, tagValue);
        }

        private void UpdateTagToDocumentProperty(Document document, string tagValue)
        {
            // PDFs are never written to. Every other extension, in practice .doc and .docx from
            // the scanner, goes to Word.
            if (Path.GetExtension(document.FileName).ToLower() == ".pdf")
            {
                return;
            }

            // Word errors are swallowed, so the DAL change stands even when the file cannot be
            // updated.
            try
            {
                AddTagToWordFile(document.FullPath, tagValue);
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Only the DAL link and the in-memory list change. A keyword already written into the file
        /// stays there.
        /// </summary>
        public void RemoveAcceptedTagFromDocument(Document document, Tag tag)
        {
            r_DAL.RemoveAcceptedTagFromDocument(document, tag);
            document.RemoveAcceptedTags(tag);
        }

        /// <summary>
        /// First adds every DAL tag missing from each in-memory list, then removes in-memory tags
        /// the DAL lacks. Matching uses Contains, so it follows Tag's equality.
        /// </summary>
        public void UpdateDocumentTags(Document doc)
        {
            List<Tag> acceptedTags = r_DAL.GetDocumentAcceptedTags(doc);
            List<Tag> suggestedTags = r_DAL.GetDocumentSuggestedTags(doc);
            List<Tag> declineTags = r_DAL.GetDocumentDeclinedTags(doc);

            foreach(Tag tag in acceptedTags)
            {
                if (doc.AcceptedTags.Contains(tag) == false)
                {
                    doc.AddAcceptedTag(tag);
                }
            }

            foreach (Tag tag in suggestedTags)
            {
                if (doc.SuggestedTags.Contains(tag) == false)
                {
                    doc.AddSuggestedTag(tag);
                }
            }

            foreach (Tag tag in declineTags)
            {
                if (doc.DeclinedTags.Contains(tag) == false)
                {
                    doc.AddDeclinedTag(tag);
                }
            }

            // The index advances only when a tag is kept, because removing one shifts the later
            // tags down. For example, with [A,B,C] against DAL [A,C], A is kept and i becomes 1. B
            // is removed, leaving [A,C] with i still 1, then C is kept and i becomes 2, ending the
            // loop.
            for (int i = 0; i < doc.AcceptedTags.Count; )
            {
                Tag tag = doc.AcceptedTags[i];
                if (acceptedTags.Contains(tag) == false)
                {
                    doc.RemoveAcceptedTags(tag);

                }
                else
                {
                    i++;
                }
            }

            for (int i = 0; i < doc.DeclinedTags.Count; )
            {
                Tag tag = doc.DeclinedTags[i];
                if (declineTags.Contains(tag) == false)
                {
                    doc.RemoveDeclinedTags(tag);
                }
                else
                {
                    i++;
                }
            }

            for (int i = 0; i < doc.SuggestedTags.Count; )
            {
                Tag tag = doc.SuggestedTags[i];
                if (suggestedTags.Contains(tag) == false)
                {
                    doc.RemoveSuggestedTags(tag);
                }
                else
                {
                    i++;
                }
            }

        }

        public void RemoveDeclineTagFromDocument(Document document, Tag tag)
        {
            r_DAL.RemoveDeclinedTagFromDocument(document, tag);
            document.RemoveDeclinedTags(tag);
        }

        /// <summary>
        /// In the DAL the tag leaves the suggested list and joins the declined list, and the
        /// Document is then changed the same way.
        /// </summary>
        public void DeclineSuggestedTagsForDocument(Document document, Tag tag)
        {
            r_DAL.DeclineSuggestedTagFromDocument(document, tag);
            r_DAL.AddDeclinedTagToDocument(document, tag);
            document.RemoveSuggestedTags(tag);
            document.AddDeclinedTag(tag);
        }

        /// <summary>
        /// Updates the Document, then the DAL, and only then the file's Keywords, using the tag's
        /// Name as the keyword.
        /// </summary>
        public void AcceptSuggestedTag(Document document, Tag tag)
        {
            document.AddAcceptedTag(tag);
            document.RemoveSuggestedTags(tag);
            r_DAL.AddAcceptedTagToDocument(document, tag);
            r_DAL.RemoveSuggestedTagFromDocument(document, tag);
            UpdateTagToDocumentProperty(document, tag.Name);
        }

        public void RemoveSuggestedTag(Document document, Tag tag)
        {
            document.RemoveSuggestedTags(tag);
            r_DAL.RemoveSuggestedTagFromDocument(document, tag);
        }


        public List<Tag> GetTags()
        {
            return r_DAL.GetTags();
        }



        public List<Document> GetDocumentsByAcceptedTag(Tag tag)
        {
            return r_DAL.GetDocumentsByAcceptedTag(tag);
        }

        public List<Document> GetDocumentsByDeclinedTag(Tag tag)
        {
            return r_DAL.GetDocumentsByDeclinedTag(tag);
        }

        /// <summary>
        /// Writes to the DAL before the Document, so the Document is not changed if the DAL call
        /// throws.
        /// </summary>
        public void AddSuggestedTagToDocument(Document doc, Tag tag)
        {
            r_DAL.AddSuggestedTagToDocument(doc, tag);
            doc.AddSuggestedTag(tag);
        }

        public void AddDeclinedTagToDocument(Document document, Tag tag)
        {
            // Unlike AddSuggestedTagToDocument, the Document is changed first, so it keeps the tag
            // even if the DAL call throws.
            document.AddDeclinedTag(tag);
            r_DAL.AddDeclinedTagToDocument(document, tag);
        }
    }
}
