// Stands in for WPFMediaKit's DirectShow media element (MediaUriElement) and the DirectShow
// player behind it (its DShowNET), with the decoder graph, which no package here serves: they
// take a file and keep its position, the play state and the deinterlace mode; the position runs
// on with the clock while playing, and the end is told when it reaches the file's duration,
// which Debian's ffprobe reads. Nothing is decoded or rendered.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace WPFMediaKit.DirectShow.MediaPlayers
{
    public enum DeinterlaceMode { AdaptiveVertIVTC }

    public class MediaUriPlayer
    {
        private TimeSpan position;
        private DateTime playedSince;
        private Timer endTimer;
        private SynchronizationContext context;
        private DeinterlaceMode? deinterlaceMode;

        public Uri Source { get; private set; }
        public TimeSpan Duration { get; private set; }
        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Raised on the thread that started the playing, when it reaches the end.
        /// </summary>
        public event EventHandler MediaEnded;

        /// <summary>
        /// Opens the file (none when null) at its start, paused.
        /// </summary>
        public void Open(Uri source)
        {
            Pause();
            Source = source;
            position = TimeSpan.Zero;
            Duration = source == null ? TimeSpan.Zero : Probe(source.LocalPath);
        }

        public TimeSpan Position
        {
            get
            {
                TimeSpan now = IsPlaying ? position + (DateTime.Now - playedSince) : position;
                return now < Duration ? now : Duration;
            }
            set
            {
                bool playing = IsPlaying;
                Pause();
                position = value;
                if (playing)
                    Play();
            }
        }

        public void Play()
        {
            if (Source == null)
                return;
            Pause();
            playedSince = DateTime.Now;
            IsPlaying = true;
            context = SynchronizationContext.Current;
            TimeSpan left = Duration - Position;
            endTimer = new Timer(state => Post(End), null, left > TimeSpan.Zero ? left : TimeSpan.Zero, Timeout.InfiniteTimeSpan);
        }

        public void Pause()
        {
            position = Position;
            IsPlaying = false;
            if (endTimer != null)
                endTimer.Dispose();
            endTimer = null;
        }

        public void SetDeinterlaceMode(DeinterlaceMode mode)
        {
            deinterlaceMode = mode;
        }

        public string DeinterlaceModeInfo()
        {
            return "Deinterlace mode: " + (deinterlaceMode == null ? "none" : deinterlaceMode.ToString());
        }

        private void Post(Action action)
        {
            if (context == null)
                action();
            else
                context.Post(state => action(), null);
        }

        private void End()
        {
            if (IsPlaying && Position < Duration)
                endTimer.Change(Duration - Position, Timeout.InfiniteTimeSpan); // early: it waits for the rest
            if (!IsPlaying || Position < Duration)
                return;
            Pause();
            if (MediaEnded != null)
                MediaEnded(this, EventArgs.Empty);
        }

        /// <summary>
        /// The duration ffprobe reads from the file; none when it reads none.
        /// </summary>
        private static TimeSpan Probe(string file)
        {
            var info = new ProcessStartInfo("ffprobe", "-v error -show_entries format=duration -of csv=p=0 \"" + file + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            try
            {
                using (var process = Process.Start(info))
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    double seconds;
                    return double.TryParse(output.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? TimeSpan.FromSeconds(seconds) : TimeSpan.Zero;
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return TimeSpan.Zero;
            }
        }
    }
}

namespace WPFMediaKit.DirectShow.Controls
{
    /// <summary>
    /// The element that shows the player's picture; here it shows nothing.
    /// </summary>
    public class MediaUriElement : FrameworkElement
    {
        public static readonly RoutedEvent MediaEndedEvent = EventManager.RegisterRoutedEvent("MediaEnded", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(MediaUriElement));

        public MediaUriElement()
        {
            DShowNET.MediaEnded += (sender, e) => RaiseEvent(new RoutedEventArgs(MediaEndedEvent, this));
        }

        public MediaUriPlayer DShowNET { get; } = new MediaUriPlayer();

        /// <summary>
        /// Play: a file plays as soon as it is set; Manual: only once Play is called.
        /// </summary>
        public MediaState LoadedBehavior { get; set; } = MediaState.Play;

        public event RoutedEventHandler MediaEnded
        {
            add { AddHandler(MediaEndedEvent, value); }
            remove { RemoveHandler(MediaEndedEvent, value); }
        }

        public Uri Source
        {
            get { return DShowNET.Source; }
            set
            {
                DShowNET.Open(value);
                if (LoadedBehavior == MediaState.Play)
                    DShowNET.Play();
            }
        }

        public TimeSpan Position
        {
            get { return DShowNET.Position; }
            set { DShowNET.Position = value; }
        }

        public void Play()
        {
            DShowNET.Play();
        }
    }
}
