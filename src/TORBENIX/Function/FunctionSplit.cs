using System;

namespace TORBENIX.Function
{
    /// <summary>
    /// A split of the recordings into a number of parts that the user asked for; while it is
    /// active, the cuts that can't split return at once.
    /// </summary>
    public static class FunctionSplit
    {
        public static bool Active;
        public static int Parts = 1;

        public static void Reset()
        {
            Active = false;
            Parts = 1;
        }

        /// <summary>
        /// The size of each part in bytes: the file shared by the parts (at least count of
        /// them), and no more than limit megabytes.
        /// </summary>
        public static long TrySetSplitMax(long limit, long count, long fileSize)
        {
            long parts = Math.Max(Parts, Math.Max(count, 1));
            long part = (fileSize + parts - 1) / parts;
            return limit > 0 ? Math.Min(limit * 1024 * 1024, part) : part;
        }
    }
}
