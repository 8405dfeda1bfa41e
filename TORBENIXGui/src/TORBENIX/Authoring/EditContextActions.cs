using System;
using TORBENIX.AppLogic;
using TORBENIX.Projects;

namespace TORBENIX.Authoring
{
    /// <summary>
    /// The edits of the project that the undo of the larger program takes back; here an edit
    /// runs and marks the project changed.
    /// </summary>
    public static class EditContextActions
    {
        public enum BrickCreationType { MergeOrSplitt }

        public static void CustomAction(Action edit, BrickCreationType type)
        {
            edit();
            UndoController.Dirty = true;
        }
    }

    public static class VideoTrackComparer
    {
        /// <summary>
        /// Tracks in the order of the project.
        /// </summary>
        public static int TRACK_ID_ORDER(VideoTrack track)
        {
            return ProjectManager.Current.VideoTracks.IndexOf(track);
        }
    }
}
