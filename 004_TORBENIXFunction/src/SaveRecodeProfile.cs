using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace TORBENIX.Function
{
    /// <summary>
    /// Represents all Informations about Recode Profiles
    /// </summary>
    public class SaveRecodeProfile
    {
        /// <summary>
        /// Static cache shared by all callers; thisLock guards it.
        /// </summary>
        private static RecodeProfileSettingList _list = null;
        private static Object thisLock = new Object();
    }
}
