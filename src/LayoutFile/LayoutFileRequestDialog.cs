/*
 * Asks the user to pick one existing layout file through the standard Win32 open-file dialog. The
 * constructor configures the dialog once, with an XML filter plus an all-files entry. FileNames
 * shows the dialog and returns the chosen path, or null when the user cancels. Dispose only drops
 * the dialog reference, so calling FileNames afterwards fails on the null field.
 */
using System;
using Microsoft.Win32;

namespace CpuWin.LayoutFile
{
    public class LayoutFileRequestDialog : IDisposable
    {
        // Constants /////////////////////////////////////////////////////////////////////////////////
        private static string DialogTitle = "Open Layout File";
        private static string FilterExtensions = "Layout Files (*.xml)|*.xml|All Files    |*.*";

        // Private Data //////////////////////////////////////////////////////////////////////////////
        private OpenFileDialog m_Dialog;

        // Constructors //////////////////////////////////////////////////////////////////////////////
        public LayoutFileRequestDialog()
        {
            m_Dialog = new OpenFileDialog();
            m_Dialog.AddExtension = true;
            // These settings make the dialog itself refuse names that do not exist, so callers
            // receive only existing paths.
            m_Dialog.CheckFileExists = true;
            m_Dialog.CheckPathExists = true;
            m_Dialog.DefaultExt = "xml";
            m_Dialog.Title = LayoutFileRequestDialog.DialogTitle;
            m_Dialog.Multiselect = false;
            m_Dialog.Filter = LayoutFileRequestDialog.FilterExtensions;
            m_Dialog.FilterIndex = 0;
        }

        // Layout File Open Dialogue /////////////////////////////////////////////////////////////////
        public string[] FileNames()
        {
            // ShowDialog returns a nullable bool, and only true means the user confirmed; false
            // and null both yield null here. With Multiselect off, the array holds a single path.
            if (true == m_Dialog.ShowDialog()) {
                return m_Dialog.FileNames;
            }
            return null;
        }

        // IDisposable ///////////////////////////////////////////////////////////////////////////////
        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue) {
                if (disposing) {
                    m_Dialog = null;
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
