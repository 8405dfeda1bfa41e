/*
 * Tests the disc menus of a project. The ProjectMenu Add methods build menus from the current
 * project's recordings, chapters and audio streams, and ProjectManager saves and reloads them.
 * DiskMenu.UpdateMenuLinks and the project's track moves keep the buttons in step with the
 * recordings, and MenuStructure.menuButtons edits the buttons of whichever menu is
 * ProjectMenu.CurrentMenu. All of it runs on static state (ProjectManager.Current,
 * MenuStructure.menuButtons, Paste.MenuButtonStyle), so each test sets CurrentMenu or
 * CurrentButton before the call that acts on it. Each test keeps its files inside a ProjectFolder
 * that its using block disposes.
 */
using System.IO;
using System.Linq;
using TORBENIX.Conversion;
using TORBENIX.Projects;
using TORBENIX.Projects.DiskMenus;
using TORBENIX.Tests.Function;
using Xunit;

namespace TORBENIX.Tests.Projects
{
    public class DiskMenuTests
    {
        /// <summary>A project with the recordings a (two chapters, one audio stream) and b; a is selected.</summary>
        private static ProjectMenu WithRecordings(ProjectFolder folder)
        {
            // Every later call reads ProjectManager.Current, which this new disc project becomes,
            // replacing whatever project the test opened before.
            ProjectManager.New("P", Project.ProjectType.Disc);
            ProjectManager.AddVideoTracks(new[] { folder.Recording("a.ts"), folder.Recording("b.ts") });
            // The recordings are appended in the given order, so a is index 0 and b index 1, the
            // VideoRecord values the recordings menu later shows.
            VideoTrack a = ProjectManager.Current.VideoTracks[0];
            // The first chapter has no name, so its title falls back to the file name and a number
            // ("a.ts 1"), while the second keeps "End".
            a.Chapters.Add(new Chapter(0, 5));
            a.Chapters.Add(new Chapter(5, 10) { Name = "End" });
            // The audio menu later names this stream "a.ts: German", the file name followed by the
            // description.
            a.Tracks.AudioTracks.Add(new AudioTrack { Position = 0x101, Description = "German" });
            return ProjectManager.Current.ProjectMenu;
        }

        [Fact]
        public void MenusAreMadeFromTheRecordingsAndChaptersAndLoadAgainWithTheProject()
        {
            using (var folder = new ProjectFolder())
            {
                // With no recordings, no recordings menu can be built: AddMenuRecord returns false
                // and DiskMenus stays empty.
                ProjectManager.New("Empty", Project.ProjectType.Disc);
                Assert.False(ProjectManager.Current.ProjectMenu.AddMenuRecord());
                Assert.Empty(ProjectManager.Current.DiskMenus);

                ProjectMenu menus = WithRecordings(folder);
                // Each Add appends one menu, and a second recordings menu gets the name
                // "Recordings 2" rather than a repeated name.
                Assert.True(menus.AddMenuRecord());
                Assert.True(menus.AddMenuChapters());
                Assert.True(menus.AddMenuAudio());
                Assert.True(menus.AddMenuEmptyMenu());
                Assert.True(menus.AddMenuRecord());
                // The project menu comes last, and after the reload its buttons link to the menus
                // added before it.
                Assert.True(menus.AddMenuProject(100, "Title_(*_{Menu[01]}).mpeg", true, true));

                // This is a Save, Close and Load round trip, and menus is fetched again from the
                // loaded project rather than kept from before Save.
                ProjectManager.Save();
                ProjectManager.Close();
                ProjectManager.Load("P");
                menus = ProjectManager.Current.ProjectMenu;

                Assert.Equal(new[] { "Recordings", "Chapters a", "Audio a", "Menu", "Recordings 2", "Project" }, menus.Menus.Select(m => m.MenuName));
                Assert.Same(menus.Menus[0], menus.FirstMenu);
                Assert.Equal(new[] { "a", "b" }, menus.Menus[0].Buttons.Select(b => b.Text));
                Assert.Equal(new[] { 0, 1 }, menus.Menus[0].Buttons.Select(b => b.VideoRecord));
                // VideoChapter and AudioIn index the presentation's chapter list and audio stream
                // list, not the recording's own lists.
                Assert.Equal(new[] { "a.ts 1", "End" }, menus.Menus[1].Buttons.Select(b => ProjectManager.Current.ProjectPresentation.ChapterList[b.VideoChapter].Chapter.Title));
                Assert.Equal("a.ts: German", ProjectManager.Current.ProjectPresentation.TitleList.AudioStreams[menus.Menus[2].Buttons.Single().AudioIn].Source);
                Assert.Equal(Consts.newMenuProject, menus.Menus[3].VideoFile);
                // The empty menu gets the default video file, no buttons, and -1 as DefaultIn.
                Assert.Equal(0, menus.Menus[3].ButtonCount);
                Assert.Equal(-1, menus.Menus[3].DefaultIn);
                DiskMenu project = menus.Menus[5];
                // The project menu's default link is the first menu, and its second button links
                // to the Chapters menu object itself.
                Assert.Equal("Recordings", project.DefaultLink.MenuName);
                Assert.Same(menus.Menus[1], project.Buttons[1].LinkMenu.Menu);
                Assert.True(project.PlayAll && project.isDiskMenu);
            }
        }

        [Fact]
        public void AnAudioMenuHasAButtonForEachAudioStreamOfTheAddedRecording()
        {
            using (var folder = new ProjectFolder())
            {
                CutTests.Encoded(folder, "-map 0 -map 1 -map 1 -c:v mpeg2video -c:a mp2 -metadata:s:a:0 language=ger");
                Assert.True(ProjectManager.Current.ProjectMenu.AddMenuAudio());
                Assert.Equal(new[] { "show.ts: ger", "show.ts: PID 258" }, ProjectManager.Current.DiskMenus[0].Buttons.Select(b => ProjectManager.Current.ProjectPresentation.TitleList.AudioStreams[b.AudioIn].Source));
            }
        }

        [Fact]
        public void DeletedMenusAndRecordingsLeaveNoLinks()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectMenu menus = WithRecordings(folder);
                menus.AddMenuRecord();
                menus.AddMenuChapters();
                // Menus 0, 1 and 2 are now Recordings, Chapters a and the project menu.
                menus.AddMenuProject(100, "", false, true);
                DiskMenu recordings = menus.CurrentMenu = menus.Menus[0];
                recordings.Buttons[1].ImageFile = "b.png";
                // Deleting a button goes through menuButtons, which acts on CurrentButton. Here it
                // removes a's button and leaves b's with its image.
                MenuStructure.menuButtons.CurrentButton = recordings.Buttons[0];
                MenuStructure.menuButtons.DeleteCurrentButton();
                menus.CurrentMenu = menus.Menus[1];

                // Deleting the current menu makes FirstMenu current and removes the project menu's
                // button that linked to it. DeleteMenu(null) leaves the list as it is.
                menus.DeleteMenu(menus.Menus[1]);
                menus.DeleteMenu(null);

                Assert.Same(menus.FirstMenu, menus.CurrentMenu);
                Assert.Equal(new[] { "b.png" }, recordings.Buttons.Select(b => b.ImageFile));
                Assert.Equal(new[] { "Recordings" }, menus.Menus[1].Buttons.Select(b => b.LinkMenu.MenuName));

                // A new Chapters menu takes index 2. Then c.ts is added without any menu call, so
                // the recordings menu only catches up in UpdateMenuLinks.
                menus.AddMenuChapters();
                ProjectManager.AddVideoTracks(folder.Recording("c.ts"));
                DiskMenu.UpdateMenuLinks();
                // UpdateMenuLinks gives the recordings menu one button per recording again: a's
                // comes back without an image, b's keeps b.png and c's is new.
                Assert.Equal(new[] { null, "b.png", null }, recordings.Buttons.Select(b => b.ImageFile));
                // Removing a drops its button, and the move swaps c and b. The asserts show the
                // buttons follow the move without another UpdateMenuLinks call: VideoRecord is
                // renumbered 0 and 1, and each image stays on its button.
                ProjectManager.Current.VideoTracks.RemoveAt(0);
                DiskMenu.UpdateMenuLinks();
                ProjectManager.Current.MoveVideoTrackInVideoTrackList(0, Project.MoveDirection.DOWN);

                Assert.Equal(new[] { "c", "b" }, menus.Menus[0].Buttons.Select(b => b.Text));
                Assert.Equal(new[] { 0, 1 }, menus.Menus[0].Buttons.Select(b => b.VideoRecord));
                Assert.Equal(new[] { null, "b.png" }, menus.Menus[0].Buttons.Select(b => b.ImageFile));
                // The chapters menu lost its recording, so it has no buttons and DefaultOut is -1.
                Assert.Empty(menus.Menus[2].Buttons);
                Assert.Equal(-1, menus.Menus[2].DefaultOut);
                // Deleting the menu that a default link points to clears that link.
                menus.DeleteMenu(recordings);
                Assert.Null(menus.Menus[0].DefaultLink);

                // buttons of one text (two recordings named b, two German streams, an own menu's image buttons): each look goes to one button
                Directory.CreateDirectory(Path.Combine(folder.Recordings, "other"));
                // A second b.ts in another folder, with two streams both described "German", gives
                // buttons that share a text in the recordings and audio menus.
                VideoTrack twin = ProjectManager.AddVideoTracks(folder.Recording(Path.Combine("other", "b.ts"))).Single();
                twin.Tracks.AudioTracks.AddRange(new[] { new AudioTrack { Position = 0x101, Description = "German" }, new AudioTrack { Position = 0x102, Description = "German" } });
                menus.AddMenuRecord();
                menus.AddMenuAudio();
                menus.AddMenuEmptyMenu();
                menus.CurrentMenu = menus.Menus.Last();
                // Loading two images into the empty menu, made current first, adds two image
                // buttons that also share a text.
                MenuStructure.menuButtons.Load(new[] { folder.Recording("x.png"), folder.Recording("y.png") }, true);
                // Skipping the project menu and the emptied chapters menu, the buttons are
                // numbered 0.png upwards across the new recordings, audio and image menus,
                // starting with c's recordings button.
                var looks = menus.Menus.Skip(2).SelectMany(m => m.Buttons).ToList();
                for (int i = 0; i < looks.Count; i++)
                    looks[i].ImageFile = i + ".png";
                ProjectManager.Current.VideoTracks.RemoveAt(0);
                DiskMenu.UpdateMenuLinks();
                // Only 0.png, c's button, is gone; 1.png to 6.png stay in order, so no button took
                // the image of another button with the same text.
                Assert.Equal(new[] { "1.png", "2.png", "3.png", "4.png", "5.png", "6.png" }, menus.Menus.Skip(2).SelectMany(m => m.Buttons).Select(b => b.ImageFile));
            }
        }

        [Fact]
        public void ButtonChosenInThePreviewTakesACopiedStyleAndIsDeleted()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectMenu menus = WithRecordings(folder);
                menus.AddMenuRecord();
                DiskMenu menu = menus.CurrentMenu = menus.Menus[0];
                string image = folder.Recording("button.png");

                // Load returns null for a file that doesn't exist. For an existing image it
                // returns a single new button, appended after a's and b's buttons at index 2.
                Assert.Null(MenuStructure.menuButtons.Load(new[] { Path.Combine(folder.Recordings, "gone.png") }, true));
                Assert.Single(MenuStructure.menuButtons.Load(new[] { image }, true));
                Assert.Equal(image, menu.Buttons[2].ImageFile);

                menu.Buttons[1].IsSelected = true;
                // GetInfoFromMenuPreviewAndDetails reads the selection back from the buttons and
                // makes the selected one CurrentButton.
                menus.GetInfoFromMenuPreviewAndDetails();
                Assert.Same(menu.Buttons[1], MenuStructure.menuButtons.CurrentButton);

                Paste.MenuButtonStyle = menu.Buttons[2];
                // CopyFrom takes the style, image included, from the pasted button, while the
                // button keeps its own VideoRecord 1.
                MenuStructure.menuButtons.CurrentButton.CopyFrom(Paste.MenuButtonStyle);
                Assert.Equal(image, menu.Buttons[1].ImageFile);
                Assert.Equal(1, menu.Buttons[1].VideoRecord);

                // Deleting b's button leaves a's (VideoRecord 0) and the image button (VideoRecord
                // -1), and clears CurrentButton.
                MenuStructure.menuButtons.DeleteCurrentButton();
                Assert.Equal(new[] { 0, -1 }, menu.Buttons.Select(b => b.VideoRecord));
                Assert.Null(MenuStructure.menuButtons.CurrentButton);
            }
        }
    }
}
