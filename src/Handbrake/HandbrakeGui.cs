// Stands in for Handbrake's preview (in the library, as it takes the project's types): the
// frames of the crop preview are taken by Debian's ffmpeg from the project's first recording,
// cropped and scaled as the recode profile says.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TORBENIX.Player;
using TORBENIX.Projects;

namespace Handbrake
{
    /// <summary>
    /// A frame of the preview: its picture file and where in the recording it is.
    /// </summary>
    public class StaticPreview
    {
        public string File { get; set; }
        public TimeSpan Position { get; set; }
    }

    /// <summary>
    /// How many frames the preview shows.
    /// </summary>
    public class PreviewSettings
    {
        public PreviewSettings(int frames)
        {
            Frames = frames;
        }

        public int Frames { get; private set; }
    }
}

namespace TORBENIX.Function
{
    public static class HandbrakeGui
    {
        /// <summary>
        /// The frames, one second apart from the position on, as PNG files in the temp folder.
        /// </summary>
        public static List<Handbrake.StaticPreview> GetPreviewFrames(TimeSpan position, RecodeProfileSetting profile, Project project, Handbrake.PreviewSettings settings)
        {
            string source = project.VideoTracks[0].FileSegments[project.VideoTracks[0].Index];
            if (!System.IO.File.Exists(source))
                throw new FileNotFoundException("The recording is missing.", source);
            string filters = string.Format("crop=iw-{0}:ih-{1}:{2}:{3}", profile.CropLeft + profile.CropRight, profile.CropTop + profile.CropBottom, profile.CropLeft, profile.CropTop);
            if (!profile.KeepResolution && profile.ResolutionX > 0)
                filters += string.Format(",scale={0}:{1}", profile.ResolutionX, profile.KeepRatio ? -2 : profile.ResolutionY);
            var frames = new List<Handbrake.StaticPreview>();
            for (int i = 0; i < settings.Frames; i++)
            {
                var frame = new Handbrake.StaticPreview
                {
                    File = Path.Combine(TORBENIX.Conversion.Settings.WorkFolder(new TORBENIX.Basics.ProgramPreferences().TempFolder), "TORBENIX-preview-" + Guid.NewGuid().ToString("N") + ".png"),
                    Position = position + TimeSpan.FromSeconds(i)
                };
                Ffmpeg.Run(string.Format(CultureInfo.InvariantCulture, "-ss {0} -i \"{1}\" -frames:v 1 -vf {2} \"{3}\"", frame.Position.TotalSeconds, source, filters, frame.File));
                if (System.IO.File.Exists(frame.File))
                    frames.Add(frame);
            }
            return frames;
        }
    }
}
