using System;
using System.Media;

namespace TORBENIX.Basics
{
    /// <summary>
    /// A WAV sound, played through the framework's SoundPlayer.
    /// </summary>
    public class Sound
    {
        private readonly string path;
        private SoundPlayer player;

        public Sound(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Starts the sound, once or looping, and returns at once; false when the file cannot be
        /// loaded or played.
        /// </summary>
        public bool PlayAsync(bool loop)
        {
            try
            {
                if (player == null)
                {
                    player = new SoundPlayer(path);
                    player.Load();
                }
                if (loop)
                    player.PlayLooping();
                else
                    player.Play();
                return true;
            }
            catch (Exception)
            {
                ClearMemory();
                return false;
            }
        }

        public void StopPlaying()
        {
            if (player != null)
                player.Stop();
        }

        public void ClearMemory()
        {
            if (player != null)
                player.Dispose();
            player = null;
        }
    }
}
