/*
 * Represents a named tag with two lists of lowercased, non-repeating words and a settable document
 * count. Equality and hashing depend only on the name, so tags with the same name but different
 * word lists count as equal.
 */
using System;
using System.Collections.Generic;

namespace DocumentsTagger.DM
{
    public class Tag
    {
        public int DocumentsLearnt { get; set; }
        private readonly string r_TagName;
        private readonly List<string> r_GoodWords = new List<string>();
        private readonly List<string> r_BadWords = new List<string>();

        /// <summary>
        /// Returns the live list, so words added through it skip the lowercasing and duplicate
        /// check.
        /// </summary>
        public List<string> GoodWords
        {
            get { return r_GoodWords; }
        }

        public List<string> BadWords
        {
            get { return r_BadWords; }
        }

        public string Name
        {
            get { return r_TagName; }
        }

        public Tag(string tagName)
        {
            r_TagName = tagName;
        }

        public override bool Equals(object obj)
        {
            // The exact type match means a subclass instance never equals a plain Tag, and the
            // name comparison is case-sensitive.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            return (r_TagName.Equals(((Tag)obj).Name));
        }

        public override int GetHashCode()
        {
            return r_TagName.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        public void AddGoodWord(string word)
        {
            // For example, adding "Apple" then "apple" stores only "apple".
            word = word.ToLower();
            if (!r_GoodWords.Contains(word))
            {
                r_GoodWords.Add(word);
            }
        }

        public void AddBadWord(string word)
        {
            word = word.ToLower();
            if (!r_BadWords.Contains(word))
            {
                r_BadWords.Add(word);
            }
        }
    }
}
