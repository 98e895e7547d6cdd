/*
 * Turns a layout XML document into a CpuWinLayout object with XmlSerializer. The source can be a
 * file path, an embedded resource of the running assembly, or an already open stream. The file and
 * resource readers open their stream and hand it to read(Stream), which wraps it in a StreamReader
 * and passes it to read(StreamReader), where deserialization happens. The name passed along with
 * each source appears only in error messages, and Dispose does nothing.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;

namespace CpuWin.LayoutFile
{
    public class CpuWinLayoutReader : IDisposable
    {
        // Constructors //////////////////////////////////////////////////////////////////////////////
        public CpuWinLayoutReader() { }

        // Reader ////////////////////////////////////////////////////////////////////////////////////
        public CpuWinLayout read_file(string FilePath)
        {
            // FileMode.Open throws if the file is missing rather than creating it.
            using (FileStream stream = File.Open(FilePath, FileMode.Open, FileAccess.Read)) {
                return read(stream, FilePath);
            }
        }
        public CpuWinLayout read_resource(string ResourceName)
        {
            // GetManifestResourceStream returns null for an unknown resource name, and
            // read(Stream) turns that into an exception naming the resource.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceName)) {
                return read(stream, ResourceName);
            }
        }
        public CpuWinLayout read(Stream XMLStream, string XMLName)
        {
            if (XMLStream == null || !XMLStream.CanRead) {
                throw new Exception("Failed to initialize stream from \"" + XMLName + "\"");
            }
            using (StreamReader reader = new StreamReader(XMLStream)) {
                return read(reader, XMLName);
            }
        }
        public CpuWinLayout read(StreamReader XMLStreamReader, string XMLName)
        {
            if (XMLStreamReader == null) {
                throw new Exception("Failed to initialize stream reader from stream \"" + XMLName + "\"");
            }
            XmlSerializer layoutSerializer = new XmlSerializer(typeof(CpuWinLayout));
            if (layoutSerializer == null) {
                throw new Exception("Failed to initialize XML serializer");
            }
            try {
                // XmlSerializer reports malformed or mismatched XML as InvalidOperationException,
                // which is rethrown with the source name and the original as inner exception;
                // other exception types pass through unchanged.
                CpuWinLayout layoutObject = (CpuWinLayout)layoutSerializer.Deserialize(XMLStreamReader);
                XMLStreamReader.Close();
                return layoutObject;
            }
            catch (InvalidOperationException e) {
                throw new Exception("Failed to deserialize cpu layout \"" + XMLName + "\"", e);
            }
            finally {
                if (XMLStreamReader != null) {
                    XMLStreamReader.Close();
                }
            }
        }

        // IDisposable ///////////////////////////////////////////////////////////////////////////////
        public void Dispose()
        {
        }
    }
}
