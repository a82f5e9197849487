// Stand-in for Word's interop assembly (Microsoft.Office.Interop.Word): Word is a host program
// that this machine lacks. Only the members that TaggerBL and DocViewer call are here; the
// .docx work is handed on to DocumentFormat.OpenXml.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public interface _Application
    {
        bool Visible { get; set; }
        Documents Documents { get; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class Application : _Application
    {
        private readonly Documents r_Documents = new Documents();

        public bool Visible { get; set; }

        public Documents Documents
        {
            get { return r_Documents; }
        }

        /// <summary>
        /// Closes every document still open, saving it only when SaveChanges is true.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (_Document document in new List<_Document>(r_Documents.r_OpenDocuments))
            {
                document.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            }
        }
    }

    public class Documents
    {
        internal readonly List<_Document> r_OpenDocuments = new List<_Document>();

        /// <summary>
        /// Opens the .docx at FileName, read-only when ReadOnly is true; the other arguments are
        /// ignored. A file that is not a .docx throws.
        /// </summary>
        public _Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            _Document document = new _Document((string)FileName, true.Equals(ReadOnly), r_OpenDocuments);
            r_OpenDocuments.Add(document);
            return document;
        }
    }
}
