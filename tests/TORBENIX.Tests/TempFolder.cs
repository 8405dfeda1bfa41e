using System;
using System.IO;

namespace TORBENIX.Tests
{
    /// <summary>A folder of its own for one test, removed afterwards.</summary>
    public class TempFolder : IDisposable
    {
        public TempFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "torbenix-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }

        public string File(string name) { return System.IO.Path.Combine(Path, name); }

        public virtual void Dispose()
        {
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }

    /// <summary>A folder of its own that holds the program's configuration file while it lives.</summary>
    public sealed class TempConfiguration : TempFolder
    {
        private readonly string before = TORBENIX.DialogData.Preferences.ConfigurationFile;

        public TempConfiguration()
        {
            TORBENIX.DialogData.Preferences.ConfigurationFile = File("TORBENIXGui.exe.config");
        }

        public override void Dispose()
        {
            TORBENIX.DialogData.Preferences.ConfigurationFile = before;
            base.Dispose();
        }
    }
}
