// Stand-in for Word's interop assembly (Microsoft.Office.Interop.Word): a document of the
// stand-in Word, read and written through DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public enum WdProtectionType
    {
        wdNoProtection = -1
    }

    public class _Document
    {
        /// <summary>
        /// The document protection kinds in the order of Word's WdProtectionType values 0 to 3.
        /// </summary>
        private static readonly string[] sr_ProtectionKinds = { "trackedChanges", "comments", "forms", "readOnly" };
        private readonly string r_FileName;
        private readonly bool r_ReadOnly;
        private readonly MemoryStream r_Content = new MemoryStream();
        private readonly WordprocessingDocument r_Package;
        private readonly List<_Document> r_OpenDocuments;
        private readonly DocumentProperties r_Properties;
        private readonly Window r_Window;

        internal _Document(string fileName, bool readOnly, List<_Document> openDocuments)
        {
            // The package is worked on in memory, so that a change reaches the file only when
            // it is saved.
            byte[] content = File.ReadAllBytes(fileName);
            r_Content.Write(content, 0, content.Length);
            r_Package = WordprocessingDocument.Open(r_Content, !readOnly);
            r_FileName = fileName;
            r_ReadOnly = readOnly;
            r_OpenDocuments = openDocuments;
            r_Properties = new DocumentProperties(r_Package.PackageProperties);
            r_Window = new Window(r_Package.MainDocumentPart.Document.Body);
        }

        public object BuiltInDocumentProperties
        {
            get { return r_Properties; }
        }

        public Window ActiveWindow
        {
            get { return r_Window; }
        }

        public WdProtectionType ProtectionType
        {
            get
            {
                DocumentSettingsPart settingsPart = r_Package.MainDocumentPart.DocumentSettingsPart;
                DocumentProtection protection = settingsPart == null ? null : settingsPart.Settings.GetFirstChild<DocumentProtection>();
                if (protection == null || protection.Enforcement == null || !protection.Enforcement.Value || protection.Edit == null)
                {
                    return WdProtectionType.wdNoProtection;
                }
                return (WdProtectionType)Array.IndexOf(sr_ProtectionKinds, protection.Edit.InnerText);
            }
        }

        /// <summary>
        /// Saves the changes only when SaveChanges is true and the file was not opened read-only.
        /// Left out, SaveChanges means Word asks the user, and a hidden Word has no one to answer.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            r_Package.Dispose();
            if (true.Equals(SaveChanges) && !r_ReadOnly)
            {
                File.WriteAllBytes(r_FileName, r_Content.ToArray());
            }
            r_OpenDocuments.Remove(this);
        }
    }

    /// <summary>
    /// The built-in properties, reached by late binding: Item is the indexer, and a name is one of
    /// the package's core properties, such as Keywords.
    /// </summary>
    public class DocumentProperties
    {
        private readonly IPackageProperties r_PackageProperties;

        internal DocumentProperties(IPackageProperties packageProperties)
        {
            r_PackageProperties = packageProperties;
        }

        public object this[string name]
        {
            get { return new DocumentProperty(r_PackageProperties, typeof(IPackageProperties).GetProperty(name)); }
            set { typeof(IPackageProperties).GetProperty(name).SetValue(r_PackageProperties, value); }
        }
    }

    public class DocumentProperty
    {
        private readonly IPackageProperties r_PackageProperties;
        private readonly PropertyInfo r_Property;

        internal DocumentProperty(IPackageProperties packageProperties, PropertyInfo property)
        {
            r_PackageProperties = packageProperties;
            r_Property = property;
        }

        public object Value
        {
            get { return r_Property.GetValue(r_PackageProperties); }
        }
    }

    public class Window
    {
        private readonly Selection r_Selection;

        internal Window(Body body)
        {
            r_Selection = new Selection(body);
        }

        public Selection Selection
        {
            get { return r_Selection; }
        }
    }

    public class Selection
    {
        private readonly Body r_Body;
        private IEnumerable<Paragraph> m_SelectedParagraphs = Enumerable.Empty<Paragraph>();

        internal Selection(Body body)
        {
            r_Body = body;
        }

        public void WholeStory()
        {
            m_SelectedParagraphs = r_Body.Descendants<Paragraph>();
        }

        /// <summary>
        /// Puts the selected text on the clipboard as RTF, one paragraph per \par.
        /// </summary>
        public void Copy()
        {
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi ");
            foreach (Paragraph paragraph in m_SelectedParagraphs)
            {
                foreach (char c in paragraph.InnerText)
                {
                    if (c == '\\' || c == '{' || c == '}')
                    {
                        rtf.Append('\\').Append(c);
                    }
                    else if (c > 127)
                    {
                        rtf.Append(@"\u").Append((short)c).Append('?');
                    }
                    else
                    {
                        rtf.Append(c);
                    }
                }
                rtf.Append(@"\par ");
            }
            Clipboard.SetData(DataFormats.Rtf, rtf.Append('}').ToString());
        }
    }
}
