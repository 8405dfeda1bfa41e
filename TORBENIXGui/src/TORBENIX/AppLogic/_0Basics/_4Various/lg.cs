/*
 * Turns text keys into display text from a fixed in-memory table. Any unknown key, or literal
 * text, comes back unchanged, so callers such as DisplayHelper.SuperMessageBox can pass a mix of
 * keys and plain sentences line by line.
 */
using System.Collections.Generic;

namespace TORBENIX.AppLogic._0Basics._4Various
{
    /// <summary>
    /// The program's texts by key; a key without text is returned as it is.
    /// </summary>
    public static class lg
    {
        /// <summary>
        /// Uses the default case-sensitive comparer, so "LicId" does not match "licId". A duplicate
        /// key would make the collection initializer throw when the type is first used.
        /// </summary>
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "Legals", "Terms of use" },
            { "d3d_licMode_notRequired", "No licence required" },
            { "licId", "Licence ID" },
            { "unavailable", "unavailable" },
            { "IL_demoMode", "Demo version, not registered" },
            { "IL_fullVersion", "Full version" },
            { "IL_partiallyDemo", "Partly demo version" },
            { "IL_fullVersionExpired", "The licence has expired" },
            { "err_invalidKey", "The request was not accepted. Please check your entries." },
            { "d3d_key_invalid", "The licence key is not valid." },
            { "inrq_pleaseCheckPnlText", "Please check:" },
            { "inrq_invalidName", "the last name (at least 3 letters, no @)" },
            { "inrq_invalidFN", "the first name (at least 3 letters, no @)" },
            { "inrq_invalidMail", "the e-mail address" },
            { "inrq_messageTooShort", "the message (at least 10 characters)" },
            { "err_noSave", "The setting could not be saved." },
            { "ex_apException", "An error occurred." },
            { "err_retry", "OK tries again." },
            { "supportLoadStr_0", "Sending the support request" },
            { "supportLoadStr_1", "Connecting..." },
            { "supportLoadStr_2", "Sending the description..." },
            { "supportLoadStr_3", "Sending the logs..." },
            { "supportLoadStr_4", "Sending the system information..." },
            { "supportLoadStr_5", "Sending the sample..." },
            { "supportLoadStr_6", "Sending the project..." },
            { "supportLoadStr_7", "Almost done..." },
            { "c72", "Metadata" },
            { "c74", "Source files" },
            { "c78", "Add" },
            { "c120", "No source file" },
        };

        /// <summary>
        /// A null key makes TryGetValue throw ArgumentNullException. An empty string is not in the
        /// table, so it comes back as an empty string.
        /// </summary>
        public static string DicGetString(string key)
        {
            string text;
            // Worked example: "licId" gives "Licence ID", while "Please retry" is not a key and is
            // returned unchanged.
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
