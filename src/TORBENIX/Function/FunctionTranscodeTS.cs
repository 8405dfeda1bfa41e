using System.IO;
using TORBENIX.Projects;
using TORBENIX.Conversion;
using TORBENIX.Basics;
using TORBENIX.ControlLogic;
using TORBENIX.Player;
using System.Runtime.CompilerServices;

namespace TORBENIX.Function
{
    /// <summary>
    /// A Simple Converstion from all filetypes from Project to TS
    /// </summary>
    public class FunctionTranscodeTS : FunctionBase
    {
        /// <summary>
        /// Path of the TS file that is written.
        /// </summary>
        private string _outputFilename;

        /// <summary>
        /// A recording that is not a TS file is copied by ffmpeg, its video and audio streams as
        /// they are, into a TS file beside it; the track then uses the TS file. TS recordings are
        /// left alone.
        /// </summary>
        protected override bool TrackRun(VideoTrack track)
        {
            string source = track.FileSegments[track.Index];
            if (track.FileExtension.ToLower() == ".ts")
                return true;

            this._outputFilename = FileEx.GetOutputFilename(track, Path.GetDirectoryName(source), null, null, ".ts", null);
            Ffmpeg.Run(string.Format("-i \"{0}\" -map 0:v? -map 0:a? -c copy -f mpegts \"{1}\"", source, this._outputFilename));

            track.FileSegments[track.Index] = this._outputFilename;
            track.VideoFilename = this._outputFilename;
            track.FileSize = new FileInfo(this._outputFilename).Length;
            return true;
        }
    }
}
