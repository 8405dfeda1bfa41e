using System.Collections.Generic;

namespace TORBENIX.Basics
{
    /// <summary>
    /// Values the user chose for the functions, by tag; a tag never set gives its default.
    /// </summary>
    public static class SettingsFunction
    {
        public enum SaveTags
        {
            FORMAT_CHANCHEGDETECTIONNOTIGNORE
        }

        private static readonly Dictionary<SaveTags, object> values = new Dictionary<SaveTags, object>();

        public static object LoadValue(SaveTags tag, object defaultValue)
        {
            lock (values)
            {
                object value;
                return values.TryGetValue(tag, out value) ? value : defaultValue;
            }
        }

        public static void SaveValue(SaveTags tag, object value)
        {
            lock (values)
                values[tag] = value;
        }
    }
}
