/*
 * Builds a temporary configuration with projects and recordings folders, then saves the project
 * base folder and the program output folder into the preferences. Recording writes test transport
 * stream files into the recordings folder. Dispose clears the current project before removing the
 * temporary configuration.
 */
using System;
using System.IO;
using TORBENIX.Basics;

namespace TORBENIX.Tests
{
    /// <summary>
    /// A temporary configuration whose project folder is a temporary one, with a folder beside it
    /// for recordings.
    /// </summary>
    public sealed class ProjectFolder : IDisposable
    {
        /// <summary>
        /// Initialized before the constructor runs, so temp.File is ready for the folder paths.
        /// </summary>
        private readonly TempConfiguration temp = new TempConfiguration();

        public ProjectFolder()
        {
            Projects = Directory.CreateDirectory(temp.File("projects")).FullName;
            Recordings = Directory.CreateDirectory(temp.File("recordings")).FullName;
            var prefs = new ProjectPreferences();
            prefs.BaseFolder = Projects;
            prefs.Save();
            // The output path is only stored in the preferences; no folder is created for it.
            Output = temp.File("output");
            var program = new ProgramPreferences();
            program.OutputFolder = Output;
            program.Save();
        }

        /// <summary>The output folder of the preferences.</summary>
        public string Output { get; private set; }

        public string Projects { get; private set; }
        public string Recordings { get; private set; }

        public string Recording(string name, double seconds = 10, int aspectCode = 3)
        {
            string path = Path.Combine(Recordings, name);
            // The length and aspect code go into the written file, and the tests read them back as
            // duration and aspect ratio.
            TsFile.Write(path, seconds, aspectCode);
            return path;
        }

        public void Dispose()
        {
            // Clearing the static current project keeps the next test from starting with a project
            // whose folders are deleted.
            TORBENIX.Projects.ProjectManager.Current = null;
            temp.Dispose();
        }
    }
}
