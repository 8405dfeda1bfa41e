using System.Collections.Generic;

namespace TORBENIX.AppLogic._0Basics._4Various
{
    /// <summary>
    /// The program's texts by key; a key without text is returned as it is.
    /// </summary>
    public static class lg
    {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "Legals", "Terms of use" },
            { "supportLoadStr_0", "Sending the support request" },
            { "supportLoadStr_1", "Connecting..." },
            { "supportLoadStr_2", "Sending the description..." },
            { "supportLoadStr_3", "Sending the logs..." },
            { "supportLoadStr_4", "Sending the system information..." },
            { "supportLoadStr_5", "Sending the sample..." },
            { "supportLoadStr_6", "Sending the project..." },
            { "supportLoadStr_7", "Almost done..." },
        };

        public static string DicGetString(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
