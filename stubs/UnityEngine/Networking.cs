// Stand-in for Unity's UnityWebRequest, so that the scripts build and run on .NET; it is not Unity. It reads
// local files only: a path, a file:// address, or jar:file://PACKAGE!/ENTRY, an entry of a zip package, which
// is where an Android build's streaming assets are.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequest
    {
        readonly string m_Uri;

        UnityWebRequest(string uri)
        {
            m_Uri = uri;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public bool isDone { get; private set; }

        /// <summary>
        /// Reads the whole file at once.
        /// </summary>
        public void SendWebRequest()
        {
            if (m_Uri.StartsWith("jar:"))
            {
                int entryStart = m_Uri.IndexOf("!/");
                using (ZipArchive package = ZipFile.OpenRead(new Uri(m_Uri.Substring(4, entryStart - 4)).LocalPath))
                using (Stream entry = package.GetEntry(m_Uri.Substring(entryStart + 2)).Open())
                using (MemoryStream data = new MemoryStream())
                {
                    entry.CopyTo(data);
                    downloadHandler.data = data.ToArray();
                }
            }
            else
            {
                downloadHandler.data = File.ReadAllBytes(m_Uri.StartsWith("file:") ? new Uri(m_Uri).LocalPath : m_Uri);
            }
            isDone = true;
        }
    }
}
