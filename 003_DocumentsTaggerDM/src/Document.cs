/*
 * Models one file as a document holding three separate tag lists (accepted, suggested and
 * declined), with identity defined by its folder path and file name. Each Add method skips a tag
 * the list already holds, and only adding a new suggested tag raises the Changed event. The lists
 * are independent, so adding a tag to one list does not remove it from another. Size and
 * CreationDate read the file system every time they are accessed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace DocumentsTagger.DM
{
    public delegate void ChangeHandler();

    public class Histogram
    {
        public Histogram()
        {
        }
    }

    public class Document
    {
        /// <summary>
        /// Raised only by AddSuggestedTag, and only when the tag was not already suggested.
        /// </summary>
        public event ChangeHandler Changed;

        /// <summary>
        /// Joins folder and name, e.g. "C:\docs" and "a.txt" give "C:\docs\a.txt".
        /// </summary>
        public string FullPath
        {
            get { return Path.Combine(FilePath, FileName); }
        }

        private readonly String r_DocumentFileName;
        private readonly String r_DocumentPath;
        private readonly List<Tag> r_AcceptedTagsList = new List<Tag>();
        private readonly List<Tag> r_SuggestedTagsList = new List<Tag>();
        private readonly List<Tag> r_DeclinedTagsList = new List<Tag>();

        public String FileName
        {
            get { return r_DocumentFileName; }
        }

        public String FilePath
        {
            get { return r_DocumentPath; }
        }

        /// <summary>
        /// Returns the last segment of the folder path, e.g. "C:\docs\work" gives "work".
        /// </summary>
        public String FolderName
        {
            get { return Path.GetFileName(r_DocumentPath); }
        }

        public Document(String DocumentFileName, String DocumentPath)
        {            
            r_DocumentFileName = DocumentFileName;            
            r_DocumentPath = DocumentPath;
        }

        /// <summary>
        /// AsReadOnly wraps the live list, so later additions and removals show through an earlier
        /// returned view.
        /// </summary>
        public ReadOnlyCollection<Tag> AcceptedTags
        {
            get { return r_AcceptedTagsList.AsReadOnly(); }
        }

        public ReadOnlyCollection<Tag> SuggestedTags
        {
            get { return r_SuggestedTagsList.AsReadOnly(); }
        }        

        public ReadOnlyCollection<Tag> DeclinedTags
        {
            get { return r_DeclinedTagsList.AsReadOnly(); }
        }

        /// <summary>
        /// Duplicates are detected through Tag's Equals, and no Changed event is raised here.
        /// </summary>
        public void AddAcceptedTag(Tag tag)
        {
            if (!r_AcceptedTagsList.Contains(tag))
            {
                r_AcceptedTagsList.Add(tag);
            }
        }

        /// <summary>
        /// Changed fires only after a genuinely new tag is appended.
        /// </summary>
        public void AddSuggestedTag(Tag tag)
        {
            if (!r_SuggestedTagsList.Contains(tag))
            {
                r_SuggestedTagsList.Add(tag);
                OnChange();
            }
        }

        public void AddDeclinedTag(Tag tag)
        {
            if (!r_DeclinedTagsList.Contains(tag))
            {
                r_DeclinedTagsList.Add(tag);
            }            
        }

        /// <summary>
        /// Compares between 2 documents.
        /// One document is equal to another when
        /// their FilePath and FileName are the same
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            Boolean isEqual = false;
            Document doc = obj as Document;
            Boolean AreEqual;

            // A null or non-Document argument yields false, and the name and path strings are
            // compared exactly, with case significant.
            if (doc != null)
            {
                // check if name and path are the same
                AreEqual = doc.FileName == this.FileName && doc.FilePath == this.FilePath;

                if (AreEqual)
                {
                    isEqual = true;
                }
            }

            return isEqual;
        }

        public override string ToString()
        {
            return String.Format("{0} {1}", FilePath, FileName);
        }

        /// <summary>
        /// Hashes the FileName and FilePath that Equals compares, so equal documents hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // Both strings must be non-null, because the constructor does not check them. The
            // product overflows by wrapping in the default unchecked context.
            return r_DocumentFileName.GetHashCode() * 2 * 
                   r_DocumentPath.GetHashCode() * 3;
        }

        /// <summary>
        /// This queries the file system on each access rather than caching the value.
        /// </summary>
        public DateTime CreationDate
        {
            get { return File.GetCreationTime(FullPath); }
        }

        public Int64 Size
        {
            get { return getSize(FullPath); }
        }

        /// <summary>
        /// Any exception, such as a missing file, makes the size 0.
        /// </summary>
        private Int64 getSize(string FullPath)
        {
            long lenght = 0;
            try
            {
                FileInfo file = new System.IO.FileInfo(FullPath);
                lenght = file.Length;
                file = null;
            }
            catch (Exception) { }
            return lenght;
        }

        /// <summary>
        /// Removes the first equal occurrence, does nothing if the tag is absent, and raises no
        /// event.
        /// </summary>
        public void RemoveAcceptedTags(Tag tag)
        {
            r_AcceptedTagsList.Remove(tag);
        }

        public void RemoveDeclinedTags(Tag tag)
        {
            r_DeclinedTagsList.Remove(tag);
        }

        public void RemoveSuggestedTags(Tag tag)
        {
            r_SuggestedTagsList.Remove(tag);
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread before AddSuggestedTag returns.
        /// </summary>
        private void OnChange()
        {
            if (Changed != null)
            {
                Changed.Invoke();
            }
        }
    }      
}
