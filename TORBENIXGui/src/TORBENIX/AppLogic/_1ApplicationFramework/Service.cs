using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using TORBENIX.AppLogic._0Basics._4Various;

namespace TORBENIX.AppLogic._1ApplicationFramework
{
    /// <summary>
    /// The program's files, the system's proxy and new processes.
    /// </summary>
    public static class Service
    {
        public static string RetrieveFileContentByFileName(string path)
        {
            return File.ReadAllText(path);
        }

        public static void OverwriteFileContent(string path, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// Writes the object as XML into the file: 0 when it is written, 1 when the file cannot
        /// be written.
        /// </summary>
        public static uint OverwriteObjectInFileByFileName(string path, object value)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(path))
                    new XmlSerializer(value.GetType()).Serialize(writer, value);
                return 0;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                tlr.Log(ex.ToString(), 5);
                return 1;
            }
        }

        /// <summary>
        /// The host of the proxy that the system sets for the web, or "" when it sets none.
        /// </summary>
        public static string ReadSystemProxy()
        {
            Uri web = new Uri("http://www.vendor-site.example/");
            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            return proxy.IsBypassed(web) ? "" : proxy.GetProxy(web).Host;
        }

        public static void StartNewProcess(string fileName, string arguments)
        {
            Process.Start(fileName, arguments);
        }
    }
}
