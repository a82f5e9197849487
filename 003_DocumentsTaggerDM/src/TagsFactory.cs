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
        private readonly static Dictionary<string, Tag> sr_Tags = new Dictionary<string, Tag>();

        public static List<Tag> Tags
        {
            get { return sr_Tags.Values.ToList(); }
        }

        /// <summary>
        /// Search Tag and return it.
        /// if the Tag not exists, adds it to the tags collection.
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static Tag GetTag(String Name)
        {
            Tag tag = null;

            // The key is the lower-cased name, so "Work" and "work" share a record; the first
            // spelling seen becomes the Tag's name.
            if (sr_Tags.ContainsKey(Name.ToLower()))
            {
                tag = sr_Tags[Name.ToLower()];
            }
            else
            {
                tag = new Tag(Name);
                sr_Tags.Add(Name.ToLower(), tag);
            }

            return tag;
        }
    }
}
