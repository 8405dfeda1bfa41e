using System;

namespace TORBENIX.AppLogic._0Basics._4Various
{
    public static class BoolText
    {
        /// <summary>
        /// Whether the text says true, in any case.
        /// </summary>
        public static bool TrueIgnCase(string text)
        {
            return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
