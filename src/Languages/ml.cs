/*
 * Groups the program's user-facing texts by area in nested static classes: fixed messages are
 * constants, and texts that embed a value are methods that concatenate the value into the
 * sentence.
 */
namespace Languages
{
    /// <summary>
    /// The program's string table.
    /// </summary>
    public static class ml
    {
        public static class errProject
        {
            public const string TrackLoadFail = "A recording of the project could not be loaded.";
            public const string MenuLoadFail = "A disc menu of the project could not be loaded.";
            public const string DeleteAutosave = "The autosave could not be deleted.";
            public const string CopyRecording = "The recording could not be copied.";
            public const string CopyTrack = "A recording could not be copied.";
            public const string CopyMenuTemplate = "A menu background could not be copied.";
            public const string SaveFailed = "Save failed";
            public const string CreateFolder = "The folder could not be created.";
            public const string JoinChunks = "Import";

            /// <summary>
            /// dir is inserted as given, with no quoting; a null dir leaves an empty gap, since
            /// string concatenation treats null as empty.
            /// </summary>
            public static string SaveFailedBody(string dir)
            {
                return "The project could not be saved to " + dir + ". Try again?";
            }

            /// <summary>
            /// For file "a.ts" and reason "disk full", the text ends "...joined into a.ts, so it is
            /// not imported: disk full".
            /// </summary>
            public static string JoinChunksBody(string file, string reason)
            {
                return "The chunks of the recording could not be joined into " + file + ", so it is not imported: " + reason;
            }
        }

        public static class VideoTrack
        {
            public const string Header16_9 = "169";
        }

        public static class MenuMainWindow
        {
            public const string MergeDialog_Match = "Merge recordings";
            /// <summary>
            /// TheRecording, CantBeMerged and MergeOneFileTypeOnly carry their own spaces and
            /// colon, so they join around a file name into one sentence: "The recording x.ts can't
            /// be merged with the others: only recordings of one file type can be merged."
            /// </summary>
            public const string TheRecording = "The recording ";
            public const string CantBeMerged = " can't be merged with the others";
            public const string MergeOneFileTypeOnly = ": only recordings of one file type can be merged.";
            public const string TitleMerge = "Merge";

            /// <summary>
            /// count is written in decimal: 4 gives "These 4 camcorder recordings belong together.
            /// Merge them into one?"
            /// </summary>
            public static string MergeDialog_CamcorderRecordings(int count)
            {
                return "These " + count + " camcorder recordings belong together. Merge them into one?";
            }

            public static string MergeDialog_Chapter(int count)
            {
                return "These " + count + " chapters belong to one recording. Merge them into one?";
            }
        }
    }
}
