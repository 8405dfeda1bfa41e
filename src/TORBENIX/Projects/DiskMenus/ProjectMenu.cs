using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TORBENIX.Projects.DiskMenus
{
    /// <summary>
    /// The disc menus of a project (its DiskMenus, stored as Menu{0}.xml), the one being edited
    /// (its Menu) and what makes a menu from its recordings, chapters and audio streams.
    /// </summary>
    public class ProjectMenu
    {
        private readonly Project project;

        public ProjectMenu(Project project)
        {
            this.project = project;
        }

        public MenuList Menus
        {
            get { return project.DiskMenus; }
        }

        /// <summary>
        /// The menu that starts first: the first of the list.
        /// </summary>
        public DiskMenu FirstMenu
        {
            get { return Menus.FirstOrDefault(); }
        }

        public DiskMenu CurrentMenu
        {
            get { return project.Menu; }
            set { project.Menu = value; }
        }

        /// <summary>
        /// Set once the menus were made into videos; a menu added after that needs them made again.
        /// </summary>
        public bool AreMenuGenerated { get; set; }

        public ShowInfo ShowInfo { get; } = new ShowInfo();

        public bool IsNotRecorded()
        {
            return !project.ProjectIsRecorded;
        }

        /// <summary>
        /// The recording whose chapters or audio streams a menu shows: the selected one, else the first.
        /// </summary>
        private VideoTrack CurrentRecording
        {
            get { return Context.Recording != null && project.VideoTracks.Contains(Context.Recording) ? Context.Recording : project.VideoTracks.FirstOrDefault(); }
        }

        /// <summary>
        /// A menu with a button for each menu of the project (at most maxButtons), which starts
        /// the first of them; its videos are named by the pattern.
        /// </summary>
        public bool AddMenuProject(int maxButtons, string videoPattern, bool playAll, bool isDiskMenu)
        {
            return AddMenu(new DiskMenu("Project") { MenuType = DiskMenuType.Project, VideoFile = videoPattern, PlayAll = playAll, isDiskMenu = isDiskMenu }, maxButtons);
        }

        public bool AddMenuRecord()
        {
            return AddMenu(new DiskMenu("Recordings") { MenuType = DiskMenuType.Recordings, isDiskMenu = true }, int.MaxValue);
        }

        public bool AddMenuChapters()
        {
            return CurrentRecording != null && CurrentRecording.Chapters.Count > 0
                && AddMenu(new DiskMenu("Chapters " + CurrentRecording.FileNameWithoutExtension) { MenuType = DiskMenuType.Chapters, VideoFile = CurrentRecording.VideoFilename, isDiskMenu = true }, int.MaxValue);
        }

        public bool AddMenuAudio()
        {
            return CurrentRecording != null && CurrentRecording.Tracks.AudioTracks.Count > 0
                && AddMenu(new DiskMenu("Audio " + CurrentRecording.FileNameWithoutExtension) { MenuType = DiskMenuType.Audio, VideoFile = CurrentRecording.VideoFilename, isDiskMenu = true }, int.MaxValue);
        }

        public bool AddMenuEmptyMenu()
        {
            return AddMenu(new DiskMenu("Menu") { isDiskMenu = true }, 0);
        }

        /// <summary>
        /// Adds the menu, under a name no other menu has, with its buttons and the first background
        /// loaded; a project without recordings gets no menu.
        /// </summary>
        private bool AddMenu(DiskMenu menu, int maxButtons)
        {
            if (project.VideoTracks.Count == 0)
                return false;
            string name = menu.MenuName;
            for (int n = 2; Menus.Any(m => m.MenuName == menu.MenuName); n++)
                menu.MenuName = name + " " + n;
            menu.SetButtons(CreateButtons(menu, new ProjectPresentation(project)).Take(maxButtons).ToList());
            menu.Background = MenuStructure.menuBackgrounds.Backgrounds.FirstOrDefault();
            Menus.Add(menu);
            return true;
        }

        /// <summary>
        /// The buttons of the menu, from its kind and the recordings: one for each recording, each
        /// chapter or audio stream of its recording, or each other menu.
        /// </summary>
        private List<MenuButton> CreateButtons(DiskMenu menu, ProjectPresentation presentation)
        {
            int video = presentation.TitleList.Videos.FindIndex(v => v.VideoFileIn == menu.VideoFile);
            switch (menu.MenuType)
            {
                case DiskMenuType.Recordings:
                    if (presentation.TitleList.Videos.Count > 0)
                        menu.VideoFile = presentation.TitleList.Videos[0].VideoFileIn;
                    return presentation.TitleList.Videos.Select((v, i) => new MenuButton { VideoRecord = i, Text = Path.GetFileNameWithoutExtension(v.VideoFileIn) }).ToList();
                case DiskMenuType.Chapters:
                    return presentation.ChapterList.Select((c, i) => new { c, i }).Where(x => x.c.Video == video)
                        .Select(x => new MenuButton { VideoRecord = video, VideoChapter = x.i, Text = x.c.Chapter.Title }).ToList();
                case DiskMenuType.Audio:
                    return presentation.TitleList.AudioStreams.Select((a, i) => new { a, i }).Where(x => x.a.Video == video)
                        .Select(x => new MenuButton { VideoRecord = video, AudioIn = x.i, Text = x.a.Source }).ToList();
                case DiskMenuType.Project:
                    menu.DefaultLink = new MenuLink { MenuName = Menus.Where(m => m != menu).Select(m => m.MenuName).FirstOrDefault() };
                    return Menus.Where(m => m != menu).Select(m => new MenuButton { LinkMenu = new MenuLink { MenuName = m.MenuName }, Text = m.MenuName }).ToList();
                default:
                    return menu.Buttons;
            }
        }

        /// <summary>
        /// After the recordings changed: each menu's buttons link to the recordings as they are
        /// now; a button keeps the look of the button that showed the same (by its text, which is
        /// made from what it shows), each old button's look going to one new button at most.
        /// </summary>
        public void UpdateLinks()
        {
            var presentation = new ProjectPresentation(project);
            foreach (DiskMenu menu in Menus)
            {
                List<MenuButton> buttons = CreateButtons(menu, presentation).ToList();
                List<MenuButton> unused = menu.Buttons.ToList();
                foreach (MenuButton button in buttons)
                {
                    MenuButton before = unused.FirstOrDefault(b => b.Text == button.Text);
                    if (before != null)
                    {
                        button.CopyFrom(before);
                        unused.Remove(before);
                    }
                }
                menu.SetButtons(buttons);
            }
        }

        /// <summary>
        /// Removes the menu and the links to it; the other buttons stay as they are.
        /// </summary>
        public void DeleteMenu(DiskMenu menu)
        {
            if (!Menus.Remove(menu))
                return;
            foreach (DiskMenu other in Menus)
            {
                if (other.Buttons.RemoveAll(b => b.LinkMenu != null && b.LinkMenu.MenuName == menu.MenuName) > 0)
                    other.SetButtons(other.Buttons);
                if (other.DefaultLink != null && other.DefaultLink.MenuName == menu.MenuName)
                    other.DefaultLink = null;
            }
            if (CurrentMenu == menu)
                CurrentMenu = FirstMenu;
        }

        /// <summary>
        /// Takes the button of the edited menu chosen in the menu preview as the one the details show.
        /// </summary>
        public void GetInfoFromMenuPreviewAndDetails()
        {
            MenuButton chosen = CurrentMenu == null ? null : CurrentMenu.Buttons.FirstOrDefault(b => b.IsSelected);
            if (chosen != null)
                MenuStructure.menuButtons.CurrentButton = chosen;
        }
    }

    /// <summary>
    /// What the menu editor shows: the buttons, and the menus in the colours of the palette.
    /// </summary>
    public class ShowInfo
    {
        public bool ShowButtons { get; set; } = true;
        public bool ColorsInDisplayMenu { get; set; }
    }
}
