/*
 * Tests ProjectManager's project files. Save writes one folder per project under the projects
 * folder, and Load and LoadAutosave rebuild ProjectManager.Current from such a folder.
 * GetProjectList reads the saved projects and cleans the folder, and DoAutosave writes a separate
 * copy while leaving the open project as it was. ProjectManager.Current is static shared state, so
 * each test runs New, Save, Close and Load in the order it needs, inside a ProjectFolder that
 * holds its recordings and projects until disposed.
 */
using System;
using System.IO;
using System.Linq;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Projects
{
    public class ProjectManagerTests
    {
        [Fact]
        public void SavedProjectLoadsBackWithItsRecordingsAndMenus()
        {
            using (var folder = new ProjectFolder())
            {
                string a = folder.Recording("a.ts"), b = folder.Recording("b.ts");
                // This file project has two recordings and one recordings menu, whose background
                // is saved with it.
                ProjectManager.New("Holiday", Project.ProjectType.File);
                ProjectManager.AddVideoTracks(new[] { a, b });
                ProjectManager.Current.ProjectMenu.AddMenuRecord();
                ProjectManager.Current.DiskMenus[0].BackgroundFile = "bg.png";
                ProjectManager.Save();

                string dir = Path.Combine(folder.Projects, "Holiday");
                Assert.True(File.Exists(Path.Combine(dir, "Project.xml")));
                // Save writes Project.xml among four files for this project and leaves
                // Context.SelectedRecordings null.
                Assert.Equal(4, Directory.GetFiles(dir).Length);
                Assert.Null(Context.SelectedRecordings);

                ProjectManager.Close();
                ProjectManager.Load("Holiday");
                // Each track's path is FileSegments[Index], so a and b come back in their saved
                // order, and the aspect string and menu background come back too.
                Assert.Equal(new[] { a, b }, ProjectManager.Current.VideoTracks.Select(t => t.FileSegments[t.Index]));
                Assert.Equal("169", ProjectManager.Current.VideoTracks[0].DvdHeaderAR);
                Assert.Equal("bg.png", ProjectManager.Current.DiskMenus.Single().BackgroundFile);

                // without its first recording, whose file is damaged, the menu links to the one loaded
                File.WriteAllText(Path.Combine(dir, "Track0.vtr"), "damaged");
                ProjectManager.Load("Holiday");
                Assert.Equal(new[] { b }, ProjectManager.Current.VideoTracks.Select(t => t.FileSegments[t.Index]));
                // The button that pointed at b (index 1) now has VideoRecord 0, b's index in the
                // shorter list, and a's button is gone.
                Assert.Equal(new[] { 0 }, ProjectManager.Current.DiskMenus.Single().Buttons.Select(x => x.VideoRecord));
            }
        }

        [Fact]
        public void ProjectListShowsSavedProjectsSortedByNameAndCleanUpRemovesBackupsAndStrayFiles()
        {
            using (var folder = new ProjectFolder())
            {
                // Four projects are saved in turn, one of them a disc project; each Save runs
                // before the next New, so all of them reach the disk.
                ProjectManager.New("Zoo", Project.ProjectType.File);
                ProjectManager.AddVideoTracks(folder.Recording("z.ts"));
                ProjectManager.Save();
                ProjectManager.New("Alps", Project.ProjectType.File);
                ProjectManager.Save();
                ProjectManager.New("Disc", Project.ProjectType.Disc);
                ProjectManager.Save();
                ProjectManager.New("Zoo2", Project.ProjectType.File);
                ProjectManager.Save();
                // Beside them lie a folder without Project.xml, a .tmp file and a Zoo_backup
                // folder holding a copy of Zoo's Project.xml.
                Directory.CreateDirectory(Path.Combine(folder.Projects, "NoProject"));
                File.WriteAllText(Path.Combine(folder.Projects, "stray.tmp"), "");
                Directory.CreateDirectory(Path.Combine(folder.Projects, "Zoo_backup"));
                File.Copy(Path.Combine(folder.Projects, "Zoo", "Project.xml"), Path.Combine(folder.Projects, "Zoo_backup", "Project.xml"));

                // Passing true also cleans the projects folder, as the asserts below show.
                var list = ProjectManager.GetProjectList(true);

                // Names come from the project files, sorted. The backup copy shows up as a second
                // Zoo, and the Disc project doesn't appear in this list.
                Assert.Equal(new[] { "Alps", "Zoo", "Zoo", "Zoo2" }, list.Select(p => p.GuiName));
                // Index 2 is the second of the two Zoo entries.
                var zoo = list[2];
                Assert.Equal("Zoo", zoo.ListInfo.DisplayName);
                Assert.Equal(Project.ProjectType.File, zoo.ListInfo.Type);
                Assert.EndsWith(" Mb", zoo.GuiSizeMb);
                Assert.True(zoo.ProjectFileSize > 0);
                // Cleaning removes the backup folder and the .tmp file, but keeps a folder that
                // has no project file as well as the real projects.
                Assert.False(Directory.Exists(Path.Combine(folder.Projects, "Zoo_backup")));
                Assert.False(File.Exists(Path.Combine(folder.Projects, "stray.tmp")));
                Assert.True(Directory.Exists(Path.Combine(folder.Projects, "NoProject")));
                Assert.True(File.Exists(Path.Combine(folder.Projects, "Zoo2", "Project.xml")));

                File.WriteAllText(Path.Combine(folder.Projects, "again.tmp"), "");
                // CleanUpProjectFolder called on its own removes a new .tmp file as well.
                ProjectManager.CleanUpProjectFolder();
                Assert.False(File.Exists(Path.Combine(folder.Projects, "again.tmp")));
            }
        }

        [Fact]
        public void AnAutosaveWritesACopyAndTheNextSaveKeepsTheChange()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("Work", Project.ProjectType.File);
                var tracks = ProjectManager.AddVideoTracks(new[] { folder.Recording("a.ts"), folder.Recording("b.ts") });
                ProjectManager.Save();
                var project = ProjectManager.Current;
                var menus = project.DiskMenus;
                // This is an unsaved change: a leaves the list but stays the Recording being
                // edited.
                project.VideoTracks.Remove(tracks[0]);
                project.Recording = tracks[0];

                ProjectManager.DoAutosave();
                // The autosave goes to its own folder named AutosaveName, where b.ts is found.
                Assert.True(File.Exists(Path.Combine(folder.Projects, ProjectManager.AutosaveName, "b.ts")));
                // The autosave leaves the open project unchanged: same name, and the same
                // Recording, track and menu objects.
                Assert.Equal("Work", project.Name);
                Assert.Same(tracks[0], project.Recording);
                Assert.Same(tracks[1], project.VideoTracks.Single());
                Assert.Same(menus, project.DiskMenus);
                // a write that fails
                var metadata = tracks[1].RecordingMetadata;
                tracks[1].RecordingMetadata = null;
                // With RecordingMetadata null the autosave throws NullReferenceException, and the
                // project still has its name and its track.
                Assert.Throws<NullReferenceException>(() => ProjectManager.DoAutosave());
                Assert.Equal("Work", project.Name);
                Assert.Same(tracks[1], project.VideoTracks.Single());
                tracks[1].RecordingMetadata = metadata;

                // The next Save keeps the change, so the reloaded project holds only b.
                ProjectManager.Save();
                ProjectManager.Load("Work");
                Assert.Equal(new[] { tracks[1].VideoFilename }, ProjectManager.Current.VideoTracks.Select(t => t.VideoFilename));
            }
        }

        [Fact]
        public void AutosaveIsFoundRestoredShownAsUnsavedAndDeleted()
        {
            using (var folder = new ProjectFolder())
            {
                // No autosave exists before DoAutosave runs.
                Assert.False(ProjectManager.CheckForAutosave());
                ProjectManager.New("Work", Project.ProjectType.File);
                ProjectManager.AddVideoTracks(folder.Recording("w.ts"));
                ProjectManager.Save();
                ProjectManager.DoAutosave();
                string autosave = Path.Combine(folder.Projects, ProjectManager.AutosaveName);

                Assert.True(ProjectManager.CheckForAutosave());
                // LoadAutosave makes the copy the current project, and its RealName reads "
                // -unsaved state-".
                ProjectManager.LoadAutosave();
                Assert.Single(ProjectManager.Current.VideoTracks);
                Assert.Equal(" -unsaved state-", ProjectManager.Current.RealName);

                // DeleteAutosave removes the whole autosave folder, so CheckForAutosave returns
                // false again.
                ProjectManager.DeleteAutosave();
                Assert.False(ProjectManager.CheckForAutosave());
                Assert.False(Directory.Exists(autosave));
            }
        }
    }
}
