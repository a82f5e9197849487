/*
 * Shows a Word document as rich text in a WinForms control. LoadData starts a background STA
 * thread that opens the file read-only through Word interop, copies its whole content to the
 * clipboard and reads it back as RTF into m_LoadedData. That thread then hands over to the UI
 * thread, which puts the RTF into the text box and raises ControlLoaded. Failures at each step are
 * swallowed, so callers learn that loading finished, not whether it worked.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using System.Reflection;
namespace DocumentsTagger.UI
{
    public partial class DocViewer : UserControl, IViewer
    {
        /// <summary>
        /// Raised on the UI thread after each load attempt, whether or not any text was shown.
        /// </summary>
        public event ControlLoadedHandler ControlLoaded;

        /// <summary>
        /// Written by the loader thread and read on the UI thread only after Invoke hands control
        /// over.
        /// </summary>
        string m_LoadedData = string.Empty;

        public DocViewer()
        {
            InitializeComponent();
        }

        public void LoadData(string fileName)
        {
            System.Threading.Thread bg = new System.Threading.Thread(bg_DoWork);
            bg.Name = "DocViewerThread";
            // STA is required for the clipboard calls and the COM interop in GetDocData; on an MTA
            // thread the clipboard access throws.
            bg.SetApartmentState(System.Threading.ApartmentState.STA);
            bg.Start(fileName);
        }

        /// <summary>
        /// Shows the loaded data on the UI thread and raises ControlLoaded
        /// </summary>
        private void bg_RunWorkerCompleted()
        {
            if (this.InvokeRequired == true)
            {
               // Called from the loader thread, so it re-enters itself through Invoke, which
               // blocks that thread until the UI thread has finished.
               Action bg_RunWorkerCompletedDelegate = () => bg_RunWorkerCompleted();
                this.Invoke(bg_RunWorkerCompletedDelegate,null);
            }
            else
            {
                try
                {
                    // Any exception from setting the RTF is ignored, leaving the box unchanged,
                    // and ControlLoaded is still raised below.
                    richTextBox1.Rtf = m_LoadedData;
                }
                catch
                { 
                
                }
                onControlLoaded();
            }
        }

        private void onControlLoaded()
        {
            if (ControlLoaded != null)
            {
                this.ControlLoaded();
            }
        }
       
        /// <summary>
        /// bg doWork to load file
        /// </summary>
        /// <param name="param"></param>
        private void bg_DoWork(object param)
        {
            string fileName = (string)param;
            m_LoadedData = this.GetDocData(fileName);
            bg_RunWorkerCompleted();
        }

        /// <summary>
        /// This is the main method to get the content of the doc file
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        private string GetDocData(string FileName)
        {
            string str = string.Empty;
            // check for the wordfile
            try
            {
                Microsoft.Office.Interop.Word._Application oWord = null;
                Microsoft.Office.Interop.Word._Document oDoc = null;

                object fileName = FileName;
                object readOnly1 = true;
                object isVisible1 = false;
                object missing1 = Missing.Value;
                object saveChanges = false;
                object noValue = null;

                try
                {
                    try
                    {
                        oWord = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(System.Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                        oWord.Visible = false;

                        object arg1 = Missing.Value;
                        object arg2 = Missing.Value;
                        object b1 = Missing.Value;
                        object b2 = Missing.Value;
                        oDoc = oWord.Documents.Open(ref fileName, ref missing1, ref readOnly1, ref missing1, ref missing1, ref missing1, ref missing1, ref missing1, ref missing1, ref missing1, ref missing1, ref isVisible1, ref arg1, ref arg2, ref b1, ref b2);
                    
                        // Protected documents are skipped, so str stays empty for them.
                        if (oDoc.ProtectionType == WdProtectionType.wdNoProtection)
                        {
                            // Content travels through the clipboard: the whole story is selected
                            // and copied in Word, then read back in RTF format, replacing whatever
                            // the clipboard held before.
                            oDoc.ActiveWindow.Selection.WholeStory();
                            oDoc.ActiveWindow.Selection.Copy();
                            IDataObject data = Clipboard.GetDataObject();
                            str = data.GetData(DataFormats.Rtf).ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        oDoc.Close(ref saveChanges, ref noValue, ref noValue);
                        oWord.Quit(ref saveChanges, ref noValue, ref noValue);
                    }
                }
                catch (Exception)
                {
                    oWord.Quit(ref saveChanges, ref noValue, ref noValue);
                }

                return str;
            }

            catch
            { 
            
            }
            // Reached only when an exception escapes the inner handlers; str then holds whatever
            // was set before it, empty unless the RTF read succeeded.
            return str;
        }

        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
