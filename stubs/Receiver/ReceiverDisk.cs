// Stand-in for the hard disk of a Technisat receiver as the program writes to it when the
// receiver's disk is connected: a folder, in which the recordings are stored under the name the
// receiver shows.
using System.IO;

namespace StandIns.Receiver
{
    public sealed class ReceiverDisk
    {
        public ReceiverDisk(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; private set; }

        /// <summary>
        /// Copies the recording onto the disk; returns where it is stored.
        /// </summary>
        public string Store(string recording, string name)
        {
            Directory.CreateDirectory(Folder);
            string target = Path.Combine(Folder, name);
            File.Copy(recording, target, true);
            return target;
        }
    }
}
