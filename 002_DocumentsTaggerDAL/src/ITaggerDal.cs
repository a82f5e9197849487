/*
 * Declares the contract for a tagging store covering scanned directory paths, documents and tags,
 * where each document relates to tags through separate accepted, suggested and declined lists.
 */
using System;
using System.Collections.Generic;
using DocumentsTagger.DM;

namespace DocumentsTagger.DAL
{
    public interface ITaggerDal
    {
        void CreateEmptyDB();
        List<String> GetScannedDirectories();
        void AddScannedDirectory(String path);
        void RemoveScannedDirectory(String path);
        bool DocumentExists(String PathToFile);
        void AddDocument(Document document);
        /// <summary>
        /// Overload that takes a document together with all three of its tag lists in one call,
        /// instead of adding the document alone and attaching tags one at a time.
        /// </summary>
        void AddDocument(Document document, List<Tag> acceptedTagsList, List<Tag> suggestedTagsList, List<Tag> declinedTagsList);
        void RemoveDocument(Document document);
        List<Document> GetDocuments();
        List<Document> GetDocumentsByTag(Tag tag);
        List<Document> GetDocumentsByAcceptedTag(Tag tag);
        List<Document> GetDocumentsByDeclinedTag(Tag tag);
        void AddTag(Tag tag);
        bool HasTag(String tagValue);
        /// <summary>
        /// Same lookup as the single-argument overload, but also hands back the matching tag
        /// through the out parameter; read that tag only when the result is true.
        /// </summary>
        bool HasTag(String tagValue, out Tag tag);
        List<Tag> GetTags();
        List<Tag> GetDocumentDeclinedTags(Document document);
        List<Tag> GetDocumentSuggestedTags(Document document);
        List<Tag> GetDocumentAcceptedTags(Document document);
        void RemoveAcceptedTagFromDocument(Document document, Tag tag);
        void RemoveDeclinedTagFromDocument(Document document, Tag tag);
        void DeclineSuggestedTagFromDocument(Document document, Tag tag);
        void AddAcceptedTagToDocument(Document document, Tag tag);
        void AddSuggestedTagToDocument(Document document, Tag tag);
        void AddDeclinedTagToDocument(Document document, Tag tag);
        void RemoveSuggestedTagFromDocument(Document document, Tag tag);
    }
}
