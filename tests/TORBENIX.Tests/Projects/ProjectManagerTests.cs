using System.IO;
using System.Linq;
using TORBENIX.Projects;
using TORBENIX.Projects.DiskMenus;
using Xunit;

namespace TORBENIX.Tests.Projects
{
    public class ProjectManagerTests
    {
        [Fact]
        public void NewMakesTheCurrentProjectWithAnEmptyMenu()
        {
            ProjectManager.New("Holiday", Project.ProjectType.File);
            Assert.Equal("Holiday", ProjectManager.Current.Name);
            Assert.Equal(Project.ProjectType.File, ProjectManager.Current.Type);
            Assert.NotNull(ProjectManager.Current.Menu);
            Assert.Empty(ProjectManager.Current.DiskMenus);
            Assert.Same(ProjectManager.Current, Context.Project);
            Assert.Same(ProjectManager.Current.Menu, Context.Menu);
        }

        [Fact]
        public void SavedProjectLoadsBackWithItsRecordingsAndMenus()
        {
            using (var folder = new ProjectFolder())
            {
                string a = folder.Recording("a.ts"), b = folder.Recording("b.ts");
                ProjectManager.New("Holiday", Project.ProjectType.File);
                ProjectManager.AddVideoTracks(new[] { a, b });
                ProjectManager.Current.DiskMenus.Add(new DiskMenu { BackgroundFile = "bg.png" });
                ProjectManager.Save();

                string dir = Path.Combine(folder.Projects, "Holiday");
                Assert.True(File.Exists(Path.Combine(dir, "Project.xml")));
                Assert.Equal(4, Directory.GetFiles(dir).Length);
                Assert.Null(Context.SelectedRecordings);

                ProjectManager.Close();
                ProjectManager.Load("Holiday");
                Assert.Equal(new[] { a, b }, ProjectManager.Current.VideoTracks.Select(t => t.FileSegments[t.Index]));
                Assert.Equal("169", ProjectManager.Current.VideoTracks[0].DvdHeaderAR);
                Assert.Equal("bg.png", ProjectManager.Current.DiskMenus.Single().BackgroundFile);

                ProjectManager.SaveAs("Copy");
                Assert.True(File.Exists(Path.Combine(folder.Projects, "Copy", "Track1.vtr")));
            }
        }

        [Fact]
        public void ProjectListShowsSavedProjectsSortedByNameAndCleanUpRemovesBackupsAndStrayFiles()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("Zoo", Project.ProjectType.File);
                ProjectManager.AddVideoTracks(folder.Recording("z.ts"));
                ProjectManager.Save();
                ProjectManager.New("Alps", Project.ProjectType.File);
                ProjectManager.Save();
                ProjectManager.New("Disc", Project.ProjectType.Disc);
                ProjectManager.Save();
                ProjectManager.New("Zoo2", Project.ProjectType.File);
                ProjectManager.Save();
                Directory.CreateDirectory(Path.Combine(folder.Projects, "NoProject"));
                File.WriteAllText(Path.Combine(folder.Projects, "stray.tmp"), "");
                Directory.CreateDirectory(Path.Combine(folder.Projects, "Zoo_backup"));
                File.Copy(Path.Combine(folder.Projects, "Zoo", "Project.xml"), Path.Combine(folder.Projects, "Zoo_backup", "Project.xml"));

                var list = ProjectManager.GetProjectList(true);

                Assert.Equal(new[] { "Alps", "Zoo", "Zoo", "Zoo2" }, list.Select(p => p.GuiName));
                var zoo = list[2];
                Assert.Equal("Zoo", zoo.ListInfo.DisplayName);
                Assert.Equal(Project.ProjectType.File, zoo.ListInfo.Type);
                Assert.EndsWith(" Mb", zoo.GuiSizeMb);
                Assert.True(zoo.ProjectFileSize > 0);
                Assert.False(Directory.Exists(Path.Combine(folder.Projects, "Zoo_backup")));
                Assert.False(File.Exists(Path.Combine(folder.Projects, "stray.tmp")));
                Assert.True(Directory.Exists(Path.Combine(folder.Projects, "NoProject")));
                Assert.True(File.Exists(Path.Combine(folder.Projects, "Zoo2", "Project.xml")));

                File.WriteAllText(Path.Combine(folder.Projects, "again.tmp"), "");
                ProjectManager.CleanUpProjectFolder();
                Assert.False(File.Exists(Path.Combine(folder.Projects, "again.tmp")));
            }
        }

        [Fact]
        public void AutosaveIsFoundRestoredShownAsUnsavedAndDeleted()
        {
            using (var folder = new ProjectFolder())
            {
                Assert.False(ProjectManager.CheckForAutosave());
                ProjectManager.New("Work", Project.ProjectType.File);
                ProjectManager.AddVideoTracks(folder.Recording("w.ts"));
                ProjectManager.Save();
                // what DoAutosave leaves (it names WPF's MessageBox, so it does not run under Mono)
                string autosave = Directory.CreateDirectory(Path.Combine(folder.Projects, ProjectManager.AutosaveName)).FullName;
                foreach (var file in Directory.GetFiles(Path.Combine(folder.Projects, "Work")))
                    File.Copy(file, Path.Combine(autosave, Path.GetFileName(file)));

                Assert.True(ProjectManager.CheckForAutosave());
                ProjectManager.LoadAutosave();
                Assert.Single(ProjectManager.Current.VideoTracks);
                ProjectManager.Current.Name = ProjectManager.AutosaveName;
                Assert.Equal(" -unsaved state-", ProjectManager.Current.RealName);

                ProjectManager.DeleteAutosave();
                Assert.False(ProjectManager.CheckForAutosave());
                Assert.False(Directory.Exists(autosave));
            }
        }
    }
}
