using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TORBENIX.Player;
using TORBENIX.Projects;
using TORBENIX.Projects.DiskMenus;

namespace TORBENIX.Authoring
{
    /// <summary>
    /// The DVD of a project: its disc menus drawn as the menu template (Menu.pal.xaml) lays them
    /// out, made into menu videos with their buttons (ffmpeg, spumux), and the DVD-Video folder
    /// of the titles and menus (dvdauthor), in PAL.
    /// </summary>
    internal static class DvdAuthoring
    {
        internal static string Title(string folder, int index)
        {
            return Path.Combine(folder, string.Format("title{0:00}.mpg", index + 1));
        }

        private static string Menu(string folder, int index, string kind)
        {
            return Path.Combine(folder, string.Format("menu{0:00}{1}", index + 1, kind));
        }

        /// <summary>
        /// The menus that go onto the disc.
        /// </summary>
        private static List<DiskMenu> DiscMenus(Project project)
        {
            return project.ProjectMenu.Menus.Where(m => m.isDiskMenu).ToList();
        }

        /// <summary>
        /// The place of a button of the count in the template: one below the other from (80, 60), 48
        /// high, 8 apart, nine in a column, the columns side by side in the 560 wide, 8 apart.
        /// </summary>
        private static Rectangle Area(int button, int count)
        {
            int pitch = 568 / ((count + 8) / 9);
            return new Rectangle(80 + pitch * (button / 9), 60 + 56 * (button % 9), pitch - 8, 48);
        }

        /// <summary>
        /// The menu's background image: its file, or the image of its title in its XAML file.
        /// </summary>
        private static string BackgroundImage(DiskMenu menu)
        {
            string file = menu.BackgroundFile;
            if (file == null || !File.Exists(file) || !file.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                return file != null && File.Exists(file) ? file : null;
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            string source = XDocument.Load(file).Descendants()
                .Where(e => menu.Background != null && (string)e.Attribute(x + "Key") == menu.Background.Title)
                .Select(e => (string)e.Attribute("UriSource")).FirstOrDefault();
            return source == null ? null : Path.Combine(Path.GetDirectoryName(file), source);
        }

        /// <summary>
        /// Each disc menu as a picture (background, the buttons' images and texts) and the
        /// highlight of its buttons.
        /// </summary>
        internal static void DrawMenus(Project project, string folder)
        {
            Directory.CreateDirectory(folder);
            List<DiskMenu> menus = DiscMenus(project);
            for (int m = 0; m < menus.Count; m++)
            {
                using (var picture = new Bitmap(720, 576))
                using (var graphics = Graphics.FromImage(picture))
                using (var font = new Font(FontFamily.GenericSansSerif, 24, GraphicsUnit.Pixel))
                using (var oneLine = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
                {
                    graphics.Clear(Color.Black);
                    string background = BackgroundImage(menus[m]);
                    if (background != null)
                        using (var image = Image.FromFile(background))
                            graphics.DrawImage(image, 0, 0, 720, 576);
                    for (int b = 0; b < menus[m].Buttons.Count; b++)
                    {
                        MenuButton button = menus[m].Buttons[b];
                        Rectangle area = Area(b, menus[m].Buttons.Count);
                        if (button.ImageFile != null && File.Exists(button.ImageFile))
                            using (var image = Image.FromFile(button.ImageFile))
                                graphics.DrawImage(image, area.X, area.Y, image.Width * area.Height / image.Height, area.Height);
                        if (button.Text != null && MenuStructure.menuTemplates.DrawText)
                            graphics.DrawString(button.Text, font, Brushes.White, new RectangleF(area.X, area.Y + 8, area.Width, area.Height - 8), oneLine);
                    }
                    picture.Save(Menu(folder, m, ".png"), ImageFormat.Png);
                }
                using (var highlight = new Bitmap(720, 576))
                using (var graphics = Graphics.FromImage(highlight))
                using (var pen = new Pen(Color.Yellow, 4))
                {
                    for (int b = 0; b < menus[m].Buttons.Count; b++)
                        graphics.DrawRectangle(pen, Area(b, menus[m].Buttons.Count));
                    highlight.Save(Menu(folder, m, "_highlight.png"), ImageFormat.Png);
                }
            }
        }

        /// <summary>
        /// Each menu picture as a still menu video with a subpicture of its buttons.
        /// </summary>
        internal static void MakeMenus(Project project, string folder)
        {
            List<DiskMenu> menus = DiscMenus(project);
            for (int m = 0; m < menus.Count && File.Exists(Menu(folder, m, ".png")); m++)
            {
                string still = Menu(folder, m, "_still.mpg");
                Ffmpeg.Run(string.Format("-loop 1 -i \"{0}\" -f lavfi -i anullsrc=r=48000:cl=stereo -t 1 -target pal-dvd -aspect 4:3 \"{1}\"", Menu(folder, m, ".png"), still));
                if (menus[m].Buttons.Count == 0)
                {
                    File.Move(still, Menu(folder, m, ".mpg"));
                    continue;
                }
                string highlight = Path.GetFullPath(Menu(folder, m, "_highlight.png"));
                var spu = new XElement("spu", new XAttribute("start", "00:00:00.00"), new XAttribute("force", "yes"),
                    new XAttribute("highlight", highlight), new XAttribute("select", highlight),
                    menus[m].Buttons.Select((button, b) => Area(b, menus[m].Buttons.Count)).Select((area, b) => new XElement("button", new XAttribute("name", "b" + (b + 1)),
                        new XAttribute("x0", area.Left), new XAttribute("y0", area.Top), new XAttribute("x1", area.Right), new XAttribute("y1", area.Bottom))));
                string xml = Menu(folder, m, ".xml");
                new XElement("subpictures", new XAttribute("format", "PAL"), new XElement("stream", spu)).Save(xml);
                DiskUtil.Run("spumux", "-m dvd \"" + xml + "\"", still, Menu(folder, m, ".mpg"));
            }
        }

        /// <summary>
        /// The seconds the title plays, as ffprobe reads them.
        /// </summary>
        private static double Seconds(string title)
        {
            string output = title + ".duration";
            DiskUtil.Run("ffprobe", "-v error -show_entries format=duration -of csv=p=0 \"" + title + "\"", null, output);
            return double.Parse(File.ReadAllText(output).Trim(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Where the title's chapters start, in seconds: the recording's chapters that begin
        /// within the title, after one at the start when its first chapter begins later.
        /// </summary>
        private static List<double> ChapterStarts(VideoTrack track, double seconds)
        {
            List<double> starts = track.Chapters.Select(c => c.LowerLimit).Where(s => s < seconds).ToList();
            if (starts.Count == 0 || starts[0] > 0)
                starts.Insert(0, 0);
            return starts;
        }

        /// <summary>
        /// The command of a menu's button: the title, its chapter (its start when the title ends
        /// before it) or its audio stream that the button links to, or the menu.
        /// </summary>
        private static string Command(MenuButton button, Project project, ProjectPresentation presentation, List<DiskMenu> menus, double[] seconds)
        {
            if (button.LinkMenu != null && menus.Any(m => m.MenuName == button.LinkMenu.MenuName))
                return string.Format("jump menu {0};", menus.FindIndex(m => m.MenuName == button.LinkMenu.MenuName) + 1);
            if (button.VideoRecord < 0)
                return "jump menu 1;";
            string title = "jump title " + (button.VideoRecord + 1);
            VideoTrack track = project.VideoTracks[button.VideoRecord];
            int chapter = button.VideoChapter < 0 ? 0 : ChapterStarts(track, seconds[button.VideoRecord]).IndexOf(
                track.Chapters[presentation.ChapterList.Take(button.VideoChapter).Count(c => c.Video == button.VideoRecord)].LowerLimit) + 1;
            if (chapter > 0)
                return title + " chapter " + chapter + ";";
            if (button.AudioIn >= 0)
                return "audio=" + presentation.TitleList.AudioStreams.Take(button.AudioIn).Count(a => a.Video == button.VideoRecord) + "; " + title + ";";
            return title + ";";
        }

        /// <summary>
        /// The DVD-Video folder of the titles, one a recording, with the recordings' chapters, and
        /// of the menus made in the menu folder (none when it is null); the first menu starts the
        /// disc and each title returns to it, else the titles play one after another.
        /// </summary>
        internal static void Author(Project project, string titles, string menuFolder, string disc)
        {
            var presentation = new ProjectPresentation(project);
            double[] seconds = project.VideoTracks.Select((track, i) => Seconds(Title(titles, i))).ToArray();
            List<DiskMenu> menus = menuFolder == null || !File.Exists(Menu(menuFolder, 0, ".mpg")) ? new List<DiskMenu>() : DiscMenus(project);
            var titleset = new XElement("titleset");
            if (menus.Count > 0)
                titleset.Add(new XElement("menus", menus.Select((menu, i) => new XElement("pgc", i == 0 ? new XAttribute("entry", "root") : null,
                    menu.Buttons.Select((button, b) => new XElement("button", new XAttribute("name", "b" + (b + 1)), Command(button, project, presentation, menus, seconds))),
                    new XElement("vob", new XAttribute("file", Path.GetFullPath(Menu(menuFolder, i, ".mpg"))), new XAttribute("pause", "inf"))))));
            var tracks = project.VideoTracks;
            titleset.Add(new XElement("titles", tracks.Select((track, i) => new XElement("pgc",
                new XElement("vob", new XAttribute("file", Path.GetFullPath(Title(titles, i))),
                    new XAttribute("chapters", string.Join(",", ChapterStarts(track, seconds[i]).Select(s => TimeSpan.FromSeconds(s).ToString(@"h\:mm\:ss\.ff", CultureInfo.InvariantCulture))))),
                new XElement("post", menus.Count > 0 ? "call menu;" : i + 1 < tracks.Count ? "jump title " + (i + 2) + ";" : "exit;")))));
            string xml = Path.Combine(titles, "dvdauthor.xml");
            new XElement("dvdauthor", new XAttribute("dest", Path.GetFullPath(disc)), new XAttribute("format", "pal"),
                new XElement("vmgm", menus.Count > 0 ? new XElement("fpc", "jump titleset 1 menu;") : null), titleset).Save(xml);
            DiskUtil.Run("dvdauthor", "-x \"" + xml + "\"");
        }
    }
}
