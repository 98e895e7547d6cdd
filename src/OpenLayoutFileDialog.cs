/*
 * Wraps the WPF Microsoft.Win32 open-file dialog, set up to pick one existing .xml layout file,
 * and returns the chosen path.
 */
using System;
using Microsoft.Win32;

namespace CpuWin
{
    public class OpenLayoutFileDialog : IDisposable
    {
        private OpenFileDialog m_Dialog;
        
        private static string DialogTitle = "Open Layout File";
        private static string FilterExtensions = "Layout Files (*.xml)|*.xml";

        public OpenLayoutFileDialog()
        {
            m_Dialog = new OpenFileDialog();
            m_Dialog.AddExtension = true;
            m_Dialog.CheckFileExists = true;
            m_Dialog.CheckPathExists = true;
            m_Dialog.DefaultExt = "xml";
            m_Dialog.Title = DialogTitle;
            m_Dialog.Multiselect = false;
            m_Dialog.Filter = FilterExtensions;
            m_Dialog.FilterIndex = 0;
        }

        public string FileName()
        {
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as no selection and returns null.
            if (true == m_Dialog.ShowDialog())
            { 
                return m_Dialog.FileName;
            }
            else
            {
                return null;
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Disposing only drops the dialog reference, and disposedValue makes every later call
            // do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    m_Dialog = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
