/*
 * Tests the projects step's commands in ProjectActions against a temporary project folder or
 * configuration. It covers creating, listing and ordering projects, opening and deleting them,
 * saving and saving under a new name, and closing. It also covers the project mode switch and the
 * about box's licence data and pages. Several tests change static state, such as FormatConfig, the
 * AskProjectName hook and the ProjectChanged event. They restore it in finally blocks, so the next
 * test starts from the defaults.
 */
using System;
using System.IO;
using System.Linq;
using TORBENIX.Basics;
using TORBENIX.Gui;
using TORBENIX.GuiBasics;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Gui
{
    /// <summary>
    /// The projects step's commands, as its views call them.
    /// </summary>
    public class ProjectActionsTests
    {
        [Fact]
        public void TheListHoldsTheSavedProjectsWithTheirDatesAndKeepsItsOrder()
        {
            using (var folder = new ProjectFolder())
            {
                // With the default order 0, Alps, which was created second, is listed before Zoo,
                // and its dates must not be older than Zoo's.
                Assert.Equal(0, ProjectActions.ListOrder);
                ProjectActions.createProject("HD1080x50i", "Zoo");
                ProjectActions.createProject("HD1080x50i", "Alps");

                var list = ProjectActions.getProjects();

                Assert.Equal(new[] { "Alps", "Zoo" }, list.Select(p => p.ToString()));
                Assert.Equal(new[] { "Alps", "Zoo" }, list.Select(p => p.Session.ProjectName));
                Assert.True(list[0].ModifyDate >= list[1].ModifyDate);
                Assert.True(list[0].CreateDate >= list[1].CreateDate);
                // Both dates must come from this run, within the last minute.
                Assert.True(list[1].CreateDate > DateTime.Now.AddMinutes(-1));
                Assert.True(list[1].ModifyDate > DateTime.Now.AddMinutes(-1));
                Assert.Equal(new[] { "", "" }, list.Select(p => p.Description));

                // The chosen order is kept in the project preferences, where order 2 is stored
                // under the name CreateDateDown.
                ProjectActions.ListOrder = 2;
                Assert.Equal(2, ProjectActions.ListOrder);
                Assert.Equal("CreateDateDown", new ProjectPreferences().ListOrder);
            }
        }

        [Fact]
        public void NewProjectIsAListedFileProjectWithTheFrameRateOfItsType()
        {
            using (var folder = new ProjectFolder())
            {
                // FormatConfig.Instance is shared by all tests, so the finally block sets its
                // proposed format back to PAL whatever happens.
                try
                {
                    ProjectActions.createProject("HD1080x50i", "Krimi");
                    Assert.Equal("Krimi", ProjectManager.Current.Name);
                    Assert.Equal(Project.ProjectType.File, ProjectManager.Current.Type);
                    Assert.Equal("Krimi", new ProjectPreferences().LastProject);
                    // A project of type HD1080x50i proposes the PAL frame rate for recordings
                    // added to it.
                    Assert.Equal(FramesPerSecond.FPS_PAL, ProjectManager.AddVideoTracks(folder.Recording("k.ts")).Single().ProposedFormat);

                    ProjectActions.createProject("HD1080x60i", "Show");
                    Assert.Equal(FramesPerSecond.FPS_NTSC, FormatConfig.Instance.ProposedFormat);
                    Assert.Equal(new[] { "Krimi", "Show" }, ProjectActions.getProjects().Select(p => p.Name));
                    // Entering a project applies its type again, so Krimi switches the shared
                    // format from NTSC back to PAL.
                    Assert.True(ProjectActions.enterProject("Krimi"));
                    Assert.Equal(FramesPerSecond.FPS_PAL, FormatConfig.Instance.ProposedFormat);
                }
                finally { FormatConfig.Instance.ProposedFormat = FramesPerSecond.FPS_PAL; }
            }
        }

        [Fact]
        public void OpeningLoadsTheProjectAndOneThatDoesNotLoadIsNotOpened()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectActions.createProject("HD1080x50i", "Holiday");
                ProjectManager.AddVideoTracks(folder.Recording("h.ts"));
                // The project is saved with one recording, so reopening it must bring back exactly
                // one title.
                ProjectManager.Save();
                ProjectActions.createProject("HD1080x50i", "Other");

                Assert.True(ProjectActions.enterProject("Holiday"));
                Assert.Equal("Holiday", GlobalPublics.activeProject.Session.ProjectName);
                Assert.Single(GlobalPublics.activeProject.Session.Titles);
                Assert.Equal("Holiday", new ProjectPreferences().LastProject);

                // A Project.xml that cannot be read still leaves the project listed under its
                // folder name. Entering it fails, and LastProject keeps the project entered
                // before.
                File.WriteAllText(Path.Combine(folder.Projects, "Other", "Project.xml"), "not a project");
                Assert.Equal(new[] { "Holiday", "Other" }, ProjectActions.getProjects().Select(p => p.Name));
                Assert.False(ProjectActions.enterProject("Other"));
                Assert.Equal("Holiday", new ProjectPreferences().LastProject);
            }
        }

        [Fact]
        public void DeletingTheSelectedProjectLeavesTheOthers()
        {
            using (var folder = new ProjectFolder())
            {
                foreach (string name in new[] { "Alps", "Holiday", "Zoo" })
                    ProjectActions.createProject("HD1080x50i", name);
                // The entry at index 1 is the one deleted; the remaining Alps and Zoo show that it
                // is Holiday.
                object selected = ProjectActions.getProjects()[1];

                // The entry's string form is passed as the name, with the text
                // TORBENIX.Projects.Project removed if present. The empty and null names that
                // follow must delete nothing.
                ProjectActions.deleteProject(selected.ToString().Replace("TORBENIX.Projects.Project", ""));
                ProjectActions.deleteProject("");
                ProjectActions.deleteProject(null);

                Assert.Equal(new[] { "Alps", "Zoo" }, ProjectActions.getProjects().Select(p => p.Name));
                // Deleting removes the project's folder as well as its list entry.
                Assert.Equal(new[] { "Alps", "Zoo" }, Directory.GetDirectories(folder.Projects).Select(Path.GetFileName).OrderBy(n => n));
            }
        }

        [Fact]
        public void TheOpenProjectIsSavedSavedUnderANewNameAndClosed()
        {
            // AskProjectName is a static hook that stands for the name dialog; its value is saved
            // here so the finally block can restore it.
            var ask = ProjectActions.AskProjectName;
            int changes = 0;
            Action changed = () => changes++;
            // Every ProjectChanged event raised during the test is counted; the handler is removed
            // in finally because the event is static.
            ProjectActions.ProjectChanged += changed;
            using (var folder = new ProjectFolder())
            {
                try
                {
                    ProjectActions.createProject("HD1080x50i", "Work");
                    ProjectManager.AddVideoTracks(folder.Recording("w.ts"));
                    ProjectActions.setDescription(ProjectActions.currentAuthor, "Summer");
                    // Saving writes exactly one .vtr file into the project's folder.
                    ProjectActions.saveProject(ProjectActions.currentAuthor);
                    Assert.Single(Directory.GetFiles(Path.Combine(folder.Projects, "Work"), "*.vtr"));

                    // A hook that answers null cancels the save under a new name, so the open
                    // project keeps the name Work.
                    ProjectActions.AskProjectName = name => null;
                    ProjectActions.saveProjectAs(ProjectActions.currentAuthor);
                    Assert.Equal("Work", ProjectManager.Current.Name);

                    // The hook receives the current name, so the copy is named Copy of Work and
                    // becomes the last project.
                    ProjectActions.AskProjectName = name => "Copy of " + name;
                    ProjectActions.saveProjectAs(ProjectActions.currentAuthor);
                    Assert.Equal("Copy of Work", new ProjectPreferences().LastProject);

                    ProjectManager.Current.Description = "Winter";
                    // Closing with true saves the copy first. The copy gets Winter, while Work
                    // keeps Summer from its earlier save.
                    ProjectActions.closeProject(ProjectActions.currentAuthor, true);
                    Assert.Null(GlobalPublics.activeProject);
                    // The commands above are expected to raise ProjectChanged three times in all.
                    Assert.Equal(3, changes);

                    Assert.True(ProjectActions.enterProject("Work"));
                    Assert.Equal("Summer", ProjectManager.Current.Description);
                    Assert.True(ProjectActions.enterProject("Copy of Work"));
                    Assert.Equal("Winter", ProjectManager.Current.Description);
                    // The copy keeps the recording of the project it was saved from.
                    Assert.Single(ProjectManager.Current.VideoTracks);
                }
                finally
                {
                    ProjectActions.AskProjectName = ask;
                    ProjectActions.ProjectChanged -= changed;
                }
            }
        }

        [Fact]
        public void ProjectModeOffAndOnIsKeptInThePreferences()
        {
            using (var temp = new TempConfiguration())
            {
                Assert.False(GlobalPublics.DontShowMainOnProject);
                // DontShowMainOnProject is stored inverted, as EnableProjectMode in the project
                // preferences.
                GlobalPublics.DontShowMainOnProject = true;
                Assert.False(new ProjectPreferences().EnableProjectMode);
                Assert.True(GlobalPublics.DontShowMainOnProject);
                GlobalPublics.DontShowMainOnProject = false;
                Assert.True(new ProjectPreferences().EnableProjectMode);
            }
        }

        [Fact]
        public void AboutBoxShowsDemoUnregisteredAndFindsItsPagesBesideTheProgram()
        {
            // Without a licence the program runs in demo mode, unregistered, with the registration
            // id 00000.
            Assert.Equal(GlobalPublics.modus.DVDIT_DEMO_MODE, GlobalPublics.licenceType);
            Assert.False(GlobalPublics.isFullVersion);
            Assert.Equal("00000", GlobalPublics.RegID);
            // The about box's pages and images are expected in a Gui folder under the program's
            // base directory.
            string gui = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Gui");
            Assert.Equal(Path.Combine(gui, "oemBrowser.html"), GlobalPublics.currentProduct.infoWebsite);
            Assert.True(File.Exists(GlobalPublics.currentProduct.infoWebsite));
            Assert.True(File.Exists(Path.Combine(gui, "wbStyle.css")));
            Assert.True(File.Exists(Path.Combine(gui, "Resources", "aboutbox-bg-bright-border.png")));
        }
    }
}
