using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using DocumentsTagger.DM;

namespace DocumentsTagger.DAL
{
    /// <summary>
    /// This class keeps the scanned folders, the documents with their accepted, suggested and
    /// declined tags, and the global tag list in three XML files. Each call loads the file it
    /// needs, works on that copy, and writes the copy back when it changes something. A call that
    /// changes a file runs whole under the instance's lock, so no other change comes between its
    /// load and its save.
    /// </summary>
    public class TaggerXMLDal : ITaggerDal
    {
        private static TaggerXMLDal s_SingletonItem = null;

        private const String CONFIGURATION_XML_FILENAME = "Config.xml";
        private const String DOCUMENTS_XML_FILENAME = "Documents.xml";
        private const String TAG_XML_FILENAME = "Tags.xml";
        private const String APP_FOLDER_NAME = "DocumentsTagger";

        private readonly String r_ConfigurationXMLPath;
        private readonly String r_DocumentsXMLPath;
        private readonly String r_TagsXMLPath;
        /// <summary>
        /// This object is shared by every load and save in the class. It serialises file access
        /// within this process only.
        /// </summary>
        private Object m_SyncLocker = new Object();

        //singleton implementation
        private TaggerXMLDal()
        {
            // The folder is created first so that the file helpers below can write into it.
            string appDataDir = GetUserDataPath();

            // Each getter creates its file with an empty root when it is missing. Loads can
            // therefore rely on the files existing, although not on their content.
            this.r_ConfigurationXMLPath = this.GetConfigurationXmlPath(appDataDir);
            this.r_DocumentsXMLPath = this.GetDocumentsXmlPath(appDataDir);
            this.r_TagsXMLPath = this.GetTagsXmlPath(appDataDir);
        }

        /// <returns>An unique instance of this class</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static TaggerXMLDal GetInstance()
        {
            // The instance is created on first use. The check and the assignment are done under
            // the class's lock, so every caller gets the same instance.
            if (null == s_SingletonItem)
            {
                s_SingletonItem = new TaggerXMLDal();
            }

            return s_SingletonItem;
        }

        /// <returns>The paths of all the scanned directories</returns>
        public List<String> GetScannedDirectories()
        {
            List<String> scannedDirectories = new List<String>();
            XElement configurationXML;

            // The lock only keeps this read from running at the same time as another load or save
            // through this instance. The parsed tree is then used outside the lock.
            lock (this.m_SyncLocker)
            {
                configurationXML = XElement.Load(this.r_ConfigurationXMLPath);
            }

            // A config file without a ScannedDirectories element throws NullReferenceException
            // here.
            var directoryElements = configurationXML.Element("ScannedDirectories").Elements("Directory");
            foreach (var directoryElement in directoryElements)
            {
                scannedDirectories.Add(directoryElement.Value);
            }

            return scannedDirectories;
        }

        /// <summary>
        /// Adds a scanned directory to the database
        /// </summary>
        /// <param name="path">The path of the scanned directory to add</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddScannedDirectory(String path)
        {
            XElement configurationXML;

            lock (this.m_SyncLocker)
            {
                configurationXML = XElement.Load(this.r_ConfigurationXMLPath);
            }

            // Both values are compared exactly, with ordinal string equality. Paths that differ
            // only in case or in a trailing separator are stored as separate entries.
            var scannedDirectory = configurationXML.Element("ScannedDirectories").Elements("Directory").Where(item => item.Value == path).FirstOrDefault();
            if (scannedDirectory == null)
            {
                configurationXML.Element("ScannedDirectories").Add(new XElement("Directory", path));
            }

            // The whole tree is written back even when nothing was added, so the file is rewritten
            // on every call.
            lock (this.m_SyncLocker)
            {
                configurationXML.Save(this.r_ConfigurationXMLPath);
            }
        }

        /// <summary>
        /// Remove a scanned directory from the database
        /// </summary>
        /// <param name="path">The path of the scanned directory to remove</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveScannedDirectory(String path)
        {
            XElement configurationXML;

            lock (this.m_SyncLocker)
            {
                configurationXML = XElement.Load(this.r_ConfigurationXMLPath);
            }

            // Only the first entry equal to the path is removed. The file is saved whether or not
            // an entry was found.
            var scannedDirectory = configurationXML.Element("ScannedDirectories").Elements("Directory").Where(item => item.Value == path).FirstOrDefault();
            if (scannedDirectory != null)
            {
                scannedDirectory.Remove();
            }

            lock (this.m_SyncLocker)
            {
                configurationXML.Save(this.r_ConfigurationXMLPath);
            }
        }

        /// <summary>
        /// Adds a document to the database without any tags
        /// </summary>
        /// <param name="doc">The document to add</param>
        public void AddDocument(Document doc)
        {
            // The three null lists create a document entry with empty AcceptedTags, SuggestedTags
            // and DeclinedTags.
            this.AddDocument(doc, null, null, null);
        }

        /// <summary>
        /// Adds a document to the database
        /// </summary>
        /// <param name="doc">The document to add</param>
        /// <param name="acceptedTagsList">The accepted tags of the document</param>
        /// <param name="suggestedTagsList">The suggested tags of the document</param>
        /// <param name="declinedTagsList">The declined tags of the document</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddDocument(Document doc, List<Tag> acceptedTagsList, List<Tag> suggestedTagsList, List<Tag> declinedTagsList)
        {
            XElement docsXml;
            var path = doc.FilePath;
            var fileName = doc.FileName;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            // A document is identified by the pair of Path and FileName. The string casts give
            // null for a missing child element, so an incomplete entry never matches.
            var documents = docsXml.Descendants("Document").Where(c => (string)c.Element("Path") == path && (string)c.Element("FileName") == fileName);

            // If the pair is already present, the stored document and its tags are kept unchanged
            // and the given tag lists are ignored. The file is still saved.
            if (documents.Count() == 0)
            {
                List<XElement> eAcceptedTags = new List<XElement>();
                List<XElement> eDeclinedTags = new List<XElement>();
                List<XElement> eSuggestedTags = new List<XElement>();

                // A null list is treated the same as an empty one and gives an empty container.
                if (acceptedTagsList != null)
                {
                    foreach (Tag tag in acceptedTagsList)
                    {
                        eAcceptedTags.Add(new XElement("Tag", tag.Name));
                    }
                }

                if (declinedTagsList != null)
                {
                    foreach (Tag tag in declinedTagsList)
                    {
                        eDeclinedTags.Add(new XElement("Tag", tag.Name));
                    }
                }

                if (suggestedTagsList != null)
                {
                    foreach (Tag tag in suggestedTagsList)
                    {
                        eSuggestedTags.Add(new XElement("Tag", tag.Name));
                    }
                }

                // Each Document always gets all three tag containers, even when they are empty.
                // The tag methods below call Element("...Tags") on them without a null check.
                docsXml.Add(new XElement("Document",
                  new XElement("FileName", fileName),
                  new XElement("Path", path),
                  new XElement("AcceptedTags", eAcceptedTags.ToArray()),
                  new XElement("SuggestedTags", eSuggestedTags.ToArray()),
                  new XElement("DeclinedTags", eDeclinedTags.ToArray())));
            }

            lock (this.m_SyncLocker)
            {
                docsXml.Save(this.r_DocumentsXMLPath);
            }
        }

        /// <returns>The list of currently scanned documents</returns>
        public List<Document> GetDocuments()
        {
            List<Document> documentsList = new List<Document>();
            // A file that fails to load throws to the caller, as in the other readers, rather than
            // giving an empty list.
            XElement docsXml;
            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            var documents = from doc in docsXml.Elements("Document")
                            select doc;

            foreach (var d in documents)
            {
                // Path and FileName must both be present. A missing one throws
                // NullReferenceException to the caller rather than giving a partial list.
                Document document = DocumentsFactory.GetDocument(d.Element("Path").Value, d.Element("FileName").Value);

                foreach (var accepted in d.Elements("AcceptedTags"))
                {
                    foreach (var t in accepted.Elements("Tag"))
                    {
                        document.AddAcceptedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                foreach (var suggested in d.Elements("SuggestedTags"))
                {
                    foreach (var t in suggested.Elements("Tag"))
                    {
                        document.AddSuggestedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                foreach (var declined in d.Elements("DeclinedTags"))
                {
                    foreach (var t in declined.Elements("Tag"))
                    {
                        document.AddDeclinedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                documentsList.Add(document);
            }

            return documentsList;
        }

        /// <summary>
        /// Get all the documents that have a tag as an accepted tag
        /// </summary>
        /// <param name="tag">The tag to search the documents for</param>
        /// <returns>The list of documents that have tag</returns>
        public List<Document> GetDocumentsByTag(Tag tag)
        {
            List<Document> documentsList = new List<Document>();

            XElement docsXml;
            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            // Only documents whose AcceptedTags holds a Tag element with this name, once or more,
            // are matched. A document without an AcceptedTags element throws
            // NullReferenceException here.
            var documents = from doc in docsXml.Elements("Document")
                            where doc.Element("AcceptedTags").Elements("Tag").Where(v => v.Value == tag.Name).Count() >= 1
                            select doc;

            foreach (var d in documents)
            {
                Document document = DocumentsFactory.GetDocument(d.Element("Path").Value, d.Element("FileName").Value);

                foreach (var accepted in d.Elements("AcceptedTags"))
                {
                    foreach (var t in accepted.Elements("Tag"))
                    {
                        document.AddAcceptedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                foreach (var suggested in d.Elements("SuggestedTags"))
                {
                    foreach (var t in suggested.Elements("Tag"))
                    {
                        document.AddSuggestedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                foreach (var declined in d.Elements("DeclinedTags"))
                {
                    foreach (var t in declined.Elements("Tag"))
                    {
                        document.AddDeclinedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                documentsList.Add(document);
            }

            return documentsList;
        }

        /// <summary>
        /// Get all the documents that have specific accepted tag
        /// </summary>
        /// <param name="tag">The tag to search the documents for</param>
        /// <returns>The list of documents that have tag</returns>
        public List<Document> GetDocumentsByAcceptedTag(Tag tag)
        {
            List<Document> documentsList = new List<Document>();

            XElement docsXml;
            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            // The match is on the accepted tags, with the same rule: the name must appear in
            // AcceptedTags.
            var documents = from doc in docsXml.Elements("Document")
                            where doc.Element("AcceptedTags").Elements("Tag").Where(v => v.Value == tag.Name).Count() >= 1
                            select doc;

            foreach (var d in documents)
            {
                Document document = DocumentsFactory.GetDocument(d.Element("Path").Value, d.Element("FileName").Value);

                foreach (var accepted in d.Elements("AcceptedTags"))
                {
                    foreach (var t in accepted.Elements("Tag"))
                    {
                        document.AddAcceptedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                foreach (var suggested in d.Elements("SuggestedTags"))
                {
                    foreach (var t in suggested.Elements("Tag"))
                    {
                        document.AddSuggestedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                foreach (var declined in d.Elements("DeclinedTags"))
                {
                    foreach (var t in declined.Elements("Tag"))
                    {
                        document.AddDeclinedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                documentsList.Add(document);
            }

            return documentsList;
        }

        /// <summary>
        /// Get all the documents that have specific declined tag
        /// </summary>
        /// <param name="tag">The tag to search the documents for</param>
        /// <returns>The list of documents that have tag</returns>
        public List<Document> GetDocumentsByDeclinedTag(Tag tag)
        {
            List<Document> documentsList = new List<Document>();

            XElement docsXml;
            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            // The match is on DeclinedTags, where the name must appear. The returned documents
            // still carry all three tag lists.
            var documents = from doc in docsXml.Elements("Document")
                            where doc.Element("DeclinedTags").Elements("Tag").Where(v => v.Value == tag.Name).Count() >= 1
                            select doc;

            foreach (var d in documents)
            {
                Document document = DocumentsFactory.GetDocument(d.Element("Path").Value, d.Element("FileName").Value);

                foreach (var accepted in d.Elements("AcceptedTags"))
                {
                    foreach (var t in accepted.Elements("Tag"))
                    {
                        document.AddAcceptedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                foreach (var suggested in d.Elements("SuggestedTags"))
                {
                    foreach (var t in suggested.Elements("Tag"))
                    {
                        document.AddSuggestedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                foreach (var declined in d.Elements("DeclinedTags"))
                {
                    foreach (var t in declined.Elements("Tag"))
                    {
                        document.AddDeclinedTag(TagsFactory.GetTag(t.Value));
                    }
                }

                documentsList.Add(document);
            }
            return documentsList;
        }

        /// <returns>The list of all the tags DB</returns>
        public List<Tag> GetTags()
        {
            List<Tag> tagsList = new List<Tag>();

            XElement tagsXml;
            lock (this.m_SyncLocker)
            {
                tagsXml = XElement.Load(this.r_TagsXMLPath);
            }

            // Descendants also picks up Tag elements nested at any depth under the root. HasTag,
            // by contrast, looks only at direct children.
            var tags = from c in tagsXml.Descendants("Tag")
                       select c;

            foreach (var tag in tags)
            {
                tagsList.Add(TagsFactory.GetTag(tag.Value));
            }

            // The tree is unused after this point, so clearing the reference has no effect on the
            // result.
            tagsXml = null;
            return tagsList;
        }

        /// <summary>
        /// Add a tag to the DB
        /// </summary>
        /// <param name="tag">The tag to add</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddTag(Tag tag)
        {
            XElement tagsXml;
            var tagValue = tag.Name;

            lock (this.m_SyncLocker)
            {
                tagsXml = XElement.Load(this.r_TagsXMLPath);
            }

            // The tag is added only if no Tag element anywhere in the file has this exact name, so
            // names stay unique when they are added through this method.
            var tags = from c in tagsXml.Descendants("Tag")
                       where c.Value == tagValue
                       select c;

            if (tags.Count() == 0)
            {
                tagsXml.Add(new XElement("Tag", tagValue));
            }

            lock (this.m_SyncLocker)
            {
                tagsXml.Save(this.r_TagsXMLPath);
            }
        }

        /// <summary>
        /// Creates an empty version of all the XML files
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void CreateEmptyDB()
        {
            // This overwrites all three files with empty roots. Every scanned directory, document
            // and tag is lost.
            string appDataDir = GetUserDataPath();

            this.CreateEmptyTagsXmlFile(Path.Combine(appDataDir, TAG_XML_FILENAME));
            this.CreateEmptyDocumentsXmlFile(Path.Combine(appDataDir, DOCUMENTS_XML_FILENAME));
            this.CreateEmptyConfigXmlFile(Path.Combine(appDataDir, CONFIGURATION_XML_FILENAME));
        }

        /// <summary>
        /// Checks if a document is indexed in the database using the path to the file
        /// </summary>
        /// <param name="PathToFile">The path to the desired document</param>
        /// <returns>True if exists, False if don't</returns>
        public bool DocumentExists(string PathToFile)
        {
            bool retVal = false;
            // The full path is split the same way the stored entries are keyed. For example,
            // "C:\Docs\a.txt" gives FileName "a.txt" and Path "C:\Docs". A path with a trailing
            // separator gives an empty FileName and never matches.
            string fileName = Path.GetFileName(PathToFile);
            string filePath = Path.GetDirectoryName(PathToFile);

            XElement docsXml;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            // Here Element(...).Value is used without a cast. A Document lacking FileName or Path
            // throws NullReferenceException instead of being skipped.
            var documents = from doc in docsXml.Elements("Document")
                            where doc.Element("FileName").Value == fileName && doc.Element("Path").Value == filePath
                            select doc;

            if (documents.Count() > 0)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Removes a document and all of it's information from the database
        /// </summary>
        /// <param name="doc">The document to remove</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveDocument(Document doc)
        {
            XElement docsXml;
            var path = doc.FilePath;
            var fileName = doc.FileName;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            // Every matching Document is removed, so any duplicates of the same Path and FileName
            // go too.
            var documents = from c in docsXml.Descendants("Document")
                            where (string)c.Element("Path") == path && (string)c.Element("FileName") == fileName
                            select c;

            if (documents.Count() != 0)
            {
                documents.Remove();
            }

            lock (this.m_SyncLocker)
            {
                docsXml.Save(this.r_DocumentsXMLPath);
            }
        }

        /// <summary>
        /// Find out if tag is registered
        /// </summary>
        /// <param name="tagValue">The value of the tag to check</param>
        /// <returns>True if exists, False if don't</returns>
        public bool HasTag(string tagValue)
        {
            bool retVal = false;

            XElement tagsXml;

            lock (this.m_SyncLocker)
            {
                tagsXml = XElement.Load(this.r_TagsXMLPath);
            }

            // Only direct children of the root are checked, and the comparison is case-sensitive.
            var tagsCount = from c in tagsXml.Elements("Tag")
                            where c.Value == tagValue
                            select c;

            if (tagsCount.Count() >= 1)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Find out if tag is registered
        /// </summary>
        /// <param name="tagValue">The value of the tag to check</param>
        /// <returns>True if exists and the tag itself as out parameter, False if don't and returns null as out</returns>
        public bool HasTag(string tagValue, out Tag tag)
        {
            bool retVal = false;
            // The out value is null whenever the result is false.
            tag = null;
            XElement tagsXml;

            lock (this.m_SyncLocker)
            {
                tagsXml = XElement.Load(this.r_TagsXMLPath);
            }

            var tagsCount = from c in tagsXml.Elements("Tag")
                            where c.Value == tagValue
                            select c;

            // If several entries share the name, the first in document order is returned.
            if (tagsCount.Count() >= 1)
            {
                tag = TagsFactory.GetTag(tagsCount.ElementAt(0).Value);
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Add an accepted tag to a specific document
        /// </summary>
        /// <param name="doc">The document to add the tag to</param>
        /// <param name="tag">The tag to add to the document</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddAcceptedTagToDocument(Document doc, Tag tag)
        {
            XElement docsXml;
            var path = doc.FilePath;
            var fileName = doc.FileName;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            var documents = from c in docsXml.Descendants("Document")
                            where (string)c.Element("Path") == path && (string)c.Element("FileName") == fileName
                            select c;

            // Only the first matching document gets the tag. The name is appended even if it is
            // already in the list, so repeated calls store duplicates.
            if (documents.Count() > 0)
            {
                XElement t = new XElement("Tag", tag.Name);
                documents.ElementAt<XElement>(0).Element("AcceptedTags").Add(t);
            }

            lock (this.m_SyncLocker)
            {
                docsXml.Save(this.r_DocumentsXMLPath);
            }
        }

        /// <summary>
        /// Add a suggested tag to a specific document
        /// </summary>
        /// <param name="doc">The document to add the tag to</param>
        /// <param name="tag">The tag to add to the document</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddSuggestedTagToDocument(Document doc, Tag tag)
        {
            XElement docsXml;
            var path = doc.FilePath;
            var fileName = doc.FileName;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            var documents = from c in docsXml.Descendants("Document")
                            where (string)c.Element("Path") == path && (string)c.Element("FileName") == fileName
                            select c;

            if (documents.Count() > 0)
            {
                XElement t = new XElement("Tag", tag.Name);
                documents.ElementAt<XElement>(0).Element("SuggestedTags").Add(t);
            }

            lock (this.m_SyncLocker)
            {
                docsXml.Save(this.r_DocumentsXMLPath);
            }
        }

        /// <summary>
        /// Add a declined tag to a specific document
        /// </summary>
        /// <param name="doc">The document to add the tag to</param>
        /// <param name="tag">The tag to add to the document</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddDeclinedTagToDocument(Document doc, Tag tag)
        {
            XElement docsXml;
            var path = doc.FilePath;
            var fileName = doc.FileName;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }
            var documents = from c in docsXml.Descendants("Document")
                            where (string)c.Element("Path") == path && (string)c.Element("FileName") == fileName
                            select c;

            if (documents.Count() > 0)
            {
                XElement t = new XElement("Tag", tag.Name);
                documents.ElementAt<XElement>(0).Element("DeclinedTags").Add(t);
            }

            lock (this.m_SyncLocker)
            {
                docsXml.Save(this.r_DocumentsXMLPath);
            }
        }

        /// <summary>
        /// Removes an accepted tag from a specific document
        /// </summary>
        /// <param name="doc">The document to remove the tag from</param>
        /// <param name="tag">The tag to remove</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveAcceptedTagFromDocument(Document doc, Tag tag)
        {
            XElement docsXml;
            var path = doc.FilePath;
            var fileName = doc.FileName;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            var documents = from c in docsXml.Descendants("Document")
                            where (string)c.Element("Path") == path
                            && (string)c.Element("FileName") == fileName
                            select c;


            // Only the first Tag with this name is removed. Further copies of the same name stay
            // in the list.
            if (documents.Count() != 0)
            {
                // Breaking right after Remove ends the loop before the enumeration moves on from
                // the detached element.
                foreach (XElement t in documents.ElementAt<XElement>(0).Element("AcceptedTags").Elements("Tag"))
                {
                    if (t.Value == tag.Name)
                    {
                        t.Remove();
                        break;
                    }
                }
            }

            lock (this.m_SyncLocker)
            {
                docsXml.Save(this.r_DocumentsXMLPath);
            }
        }

        /// <summary>
        /// Removes a declined tag from a specific document
        /// </summary>
        /// <param name="doc">The document to remove the tag from</param>
        /// <param name="tag">The tag to remove</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveDeclinedTagFromDocument(Document doc, Tag tag)
        {
            XElement docsXml;
            var path = doc.FilePath;
            var fileName = doc.FileName;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            var documents = from c in docsXml.Descendants("Document")
                            where (string)c.Element("Path") == path
                            && (string)c.Element("FileName") == fileName
                            select c;


            if (documents.Count() != 0)
            {
                foreach (XElement t in documents.ElementAt<XElement>(0).Element("DeclinedTags").Elements("Tag"))
                {
                    if (t.Value == tag.Name)
                    {
                        t.Remove();
                        break;
                    }
                }
            }

            lock (this.m_SyncLocker)
            {
                docsXml.Save(this.r_DocumentsXMLPath);
            }
        }

        /// <summary>
        /// Removes a suggested tag from a specific document
        /// </summary>
        /// <param name="doc">The document to remove the tag from</param>
        /// <param name="tag">The tag to remove</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void DeclineSuggestedTagFromDocument(Document doc, Tag tag)
        {
            // Despite the name, this only removes the tag from SuggestedTags. It does not add it
            // to DeclinedTags.
            XElement docsXml;
            var path = doc.FilePath;
            var fileName = doc.FileName;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            var documents = from c in docsXml.Descendants("Document")
                            where (string)c.Element("Path") == path
                            && (string)c.Element("FileName") == fileName
                            select c;


            if (documents.Count() != 0)
            {
                foreach (XElement t in documents.ElementAt<XElement>(0).Element("SuggestedTags").Elements("Tag"))
                {
                    if (t.Value == tag.Name)
                    {
                        t.Remove();
                        break;
                    }
                }
            }

            lock (this.m_SyncLocker)
            {
                docsXml.Save(this.r_DocumentsXMLPath);
            }
        }

        /// <summary>
        /// Gets a the declined tags from a document
        /// </summary>
        /// <param name="document">The document to get the declined tags of</param>
        /// <returns>The declined tags list</returns>
        public List<Tag> GetDocumentDeclinedTags(Document document)
        {
            List<Tag> tags = new List<Tag>();

            XElement docsXml;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            var documents = from d in docsXml.Elements("Document")
                            where d.Element("FileName").Value == document.FileName && d.Element("Path").Value == document.FilePath
                            select d;

            // Tags are returned only when exactly one document matches. If there are none or there
            // are duplicates, the list is empty.
            if (documents.Count() == 1)
            {
                XElement foundDoc = documents.First();
                foreach (XElement tag in foundDoc.Elements("DeclinedTags").Elements("Tag"))
                {
                    tags.Add(TagsFactory.GetTag(tag.Value));
                }
            }

            return tags;
        }

        /// <summary>
        /// Gets the suggested tags from a document
        /// </summary>
        /// <param name="document">The document to get the suggested tags of</param>
        /// <returns>The suggested tags list</returns>
        public List<Tag> GetDocumentSuggestedTags(Document document)
        {
            List<Tag> tags = new List<Tag>();

            XElement docsXml;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            var documents = from d in docsXml.Elements("Document")
                            where d.Element("FileName").Value == document.FileName && d.Element("Path").Value == document.FilePath
                            select d;

            if (documents.Count() == 1)
            {
                XElement foundDoc = documents.First();
                foreach (XElement tag in foundDoc.Elements("SuggestedTags").Elements("Tag"))
                {
                    tags.Add(TagsFactory.GetTag(tag.Value));
                }
            }

            return tags;
        }

        /// <summary>
        /// Gets the accepted tags from a document
        /// </summary>
        /// <param name="document">The document to get the accepted tags of</param>
        /// <returns>The accepted tags list</returns>
        public List<Tag> GetDocumentAcceptedTags(Document document)
        {
            List<Tag> tags = new List<Tag>();

            XElement docsXml;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            var documents = from d in docsXml.Elements("Document")
                            where d.Element("FileName").Value == document.FileName && d.Element("Path").Value == document.FilePath
                            select d;

            if (documents.Count() == 1)
            {
                XElement foundDoc = documents.First();
                foreach (XElement tag in foundDoc.Elements("AcceptedTags").Elements("Tag"))
                {
                    tags.Add(TagsFactory.GetTag(tag.Value));
                }
            }
            return tags;
        }

        /// <summary>
        /// Removes a suggested tag from a specific document
        /// </summary>
        /// <param name="document">The document to remove the tag from</param>
        /// <param name="tag">The tag to remove</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveSuggestedTagFromDocument(Document document, Tag tag)
        {
            XElement docsXml;
            var path = document.FilePath;
            var fileName = document.FileName;

            lock (this.m_SyncLocker)
            {
                docsXml = XElement.Load(this.r_DocumentsXMLPath);
            }

            var documents = from c in docsXml.Descendants("Document")
                            where (string)c.Element("Path") == path
                            && (string)c.Element("FileName") == fileName
                            select c;


            if (documents.Count() != 0)
            {
                foreach (XElement t in documents.ElementAt<XElement>(0).Element("SuggestedTags").Elements("Tag"))
                {
                    if (t.Value == tag.Name)
                    {
                        t.Remove();
                        break;
                    }
                }
            }

            lock (this.m_SyncLocker)
            {
                docsXml.Save(this.r_DocumentsXMLPath);
            }
        }

        //private methods
        private String GetTagsXmlPath(String appDataDir)
        {
            String tagsXmlPath = Path.Combine(appDataDir, TAG_XML_FILENAME);
            if (!File.Exists(tagsXmlPath))
            {
                this.CreateEmptyTagsXmlFile(tagsXmlPath);
            }

            return tagsXmlPath;
        }

        private String GetDocumentsXmlPath(String appDataDir)
        {
            String documentsXmlPath = Path.Combine(appDataDir, DOCUMENTS_XML_FILENAME);
            if (!File.Exists(documentsXmlPath))
            {
                this.CreateEmptyDocumentsXmlFile(documentsXmlPath);
            }

            return documentsXmlPath;
        }

        private String GetConfigurationXmlPath(String appDataDir)
        {
            String configurationXmlPath = Path.Combine(appDataDir, CONFIGURATION_XML_FILENAME);
            if (!File.Exists(configurationXmlPath))
            {
                this.CreateEmptyConfigXmlFile(configurationXmlPath);
            }

            return configurationXmlPath;
        }

        private void CreateEmptyTagsXmlFile(String filePath)
        {
            // The root element names are the ones the readers expect: Tags, Documents, and Config
            // with a ScannedDirectories child.
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("Tags"));
            lock (this.m_SyncLocker)
            {
                doc.Save(filePath);
            }
        }

        private void CreateEmptyDocumentsXmlFile(String filePath)
        {
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("Documents"));

            lock (this.m_SyncLocker)
            {
                doc.Save(filePath);
            }
        }

        private void CreateEmptyConfigXmlFile(String filePath)
        {
            // The readers call Element("ScannedDirectories") without a null check, so this child
            // must exist in the empty config.
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("Config", new XElement("ScannedDirectories")));

            lock (this.m_SyncLocker)
            {
                doc.Save(filePath);
            }
        }

        private String GetUserDataPath()
        {
            // The data lives in the roaming application-data folder of the current user, under the
            // app's own folder.
            String appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            appDataDir = Path.Combine(appDataDir, APP_FOLDER_NAME);

            // CreateDirectory also creates any missing parent folders. It does not fail if the
            // folder already exists.
            if (!Directory.Exists(appDataDir))
                Directory.CreateDirectory(appDataDir);

            return appDataDir;
        }
    }
}
