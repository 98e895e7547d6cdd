/*
 * Writes a CpuWinLayout object as XML to a file path with XmlSerializer, the counterpart of
 * CpuWinLayoutReader; Dispose does nothing.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace CpuWin.LayoutFile
{
    public class CpuWinLayoutWriter : IDisposable
    {
        // Constructors //////////////////////////////////////////////////////////////////////////////
        public CpuWinLayoutWriter() { }
        public void write(string filepath, CpuWinLayout LayoutRoot)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CpuWinLayout));
            if (serializer == null) {
                throw new Exception("Failed to initialize XML Serializer");
            }
            // StreamWriter on a path creates the file or overwrites an existing one, so a failed
            // serialization can leave a partly written file behind.
            using (StreamWriter writer = new StreamWriter(filepath)) {
                if (writer == null) {
                    throw new Exception("Failed to initialize stream writer.");
                }
                try {
                    // Serialization errors arrive as InvalidOperationException and are rethrown
                    // with the original as inner exception.
                    serializer.Serialize(writer, LayoutRoot);
                }
                catch (InvalidOperationException e) {
                    throw new Exception("Failed to serialize cpu layout file.", e);
                }
                finally {
                    writer.Close();
                }
            }
        }

        // IDisposable ///////////////////////////////////////////////////////////////////////////////
        public void Dispose()
        {
        }
    }
}
