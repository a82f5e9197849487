using System;
using System.Collections.Generic;
using System.Linq;

namespace DocumentsTagger.DM
{
    /// <summary>
    /// Keeps one shared Tag per name, so tags that differ only in case resolve to the same
    /// instance.
    /// </summary>
    public static class TagsFactory
    {
        private readonly static Dictionary<string, Tag> sr_Documents = new Dictionary<string, Tag>();

        public static List<Tag> Tags
        {
            get { return sr_Documents.Values.ToList(); }
        }

        /// <summary>
        /// Search Tag and return it.
        /// if the Tag not exists, adds it to the tags collection.
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static Tag GetTag(String Name)
        {
            Tag dc = null;

            // The key is the lower-cased name, so "Work" and "work" share a record; the first
            // spelling seen becomes the Tag's name.
            if (sr_Documents.ContainsKey(Name.ToLower()))
            {
                dc = sr_Documents[Name.ToLower()];
            }
            else
            {
                dc = new Tag(Name);
                sr_Documents.Add(Name.ToLower(), dc);
            }

            return dc;
        }
    }
}
