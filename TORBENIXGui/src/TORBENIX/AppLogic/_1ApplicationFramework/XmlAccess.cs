using System;
using System.Windows;
using TORBENIX.AppLogic._0Basics._4Various;

namespace TORBENIX.AppLogic._1ApplicationFramework
{
    /// <summary>
    /// One of the program's XML settings files, named by its id (TMStorage).
    /// </summary>
    public class XmlAccess
    {
        private readonly string path;

        public XmlAccess(string id)
        {
            path = TMStorage.TorleraProxyConfigPath + "/" + id + FileNameParts.FileExtSep + TMStorage.TorleraProxyFileExt;
        }

        /// <summary>
        /// The object of that type that the file holds, or null when it holds none; showError
        /// tells the owner so.
        /// </summary>
        public object GetData(Type type, Window owner, bool showError)
        {
            try
            {
                return XmlDeserializer.XmlContentToObject(type, Service.RetrieveFileContentByFileName(path));
            }
            catch (ApplicationException exAp)
            {
                tlr.Log(exAp.ToString(), 5);
                if (showError)
                    MessageBox.Show(owner, exAp.Message);
                return null;
            }
        }
    }
}
