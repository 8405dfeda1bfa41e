using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using TORBENIX.Conversion;

namespace TORBENIX.Projects.DiskMenus
{
    /// <summary>
    /// A button of a disc menu: what it links to (indices into the project's presentation, -1 for
    /// none, or a menu) and how it looks (an image, or a text over an image). The pictures are
    /// made from the cover element and not stored.
    /// </summary>
    [Serializable]
    public class MenuButton
    {
        // WPF's types are kept as objects, here and in CoverElement, so the stored part loads
        // where WPF is missing.
        private object thumbnail, thumbnailMask, thumbnailBackground;

        public int VideoRecord { get; set; } = -1;
        public int VideoChapter { get; set; } = -1;
        public int AudioIn { get; set; } = -1;
        public int SubtitleIn { get; set; } = -1;
        public int TeletextIn { get; set; } = -1;
        public MenuLink LinkMenu { get; set; }

        /// <summary>
        /// The button's text; null for a button that is only an image.
        /// </summary>
        public string Text { get; set; }

        public string ImageFile { get; set; }

        /// <summary>
        /// Set by the menu preview when the button is chosen there.
        /// </summary>
        [XmlIgnore]
        public bool IsSelected { get; set; }

        [XmlIgnore]
        public CoverElement CoverElement { get; set; }

        [XmlIgnore]
        public BitmapSource Thumbnail
        {
            get { return (BitmapSource)thumbnail; }
            set { thumbnail = value; }
        }

        [XmlIgnore]
        public BitmapImage ThumbnailMask
        {
            get { return (BitmapImage)thumbnailMask; }
            set { thumbnailMask = value; }
        }

        [XmlIgnore]
        public Brush ThumbnailBackground
        {
            get { return (Brush)thumbnailBackground; }
            set { thumbnailBackground = value; }
        }

        /// <summary>
        /// Takes the look of the other button; its text and links stay.
        /// </summary>
        public void CopyFrom(MenuButton style)
        {
            ImageFile = style.ImageFile;
            if (CoverElement != null && style.CoverElement != null)
                CoverElement.CopyStyle(style.CoverElement);
        }

        /// <summary>
        /// Makes the cover element from the stored look, when the button has none yet, and its pictures.
        /// </summary>
        internal void UpdateGraphics()
        {
            if (CoverElement == null)
                CoverElement = Text == null ? new DiskMenuOverlayImage() : new DiskMenuOverlayText { Text = Text };
            CoverElement.ImageFile = ImageFile;
            UpdateControlsForCoverElement(CoverElement);
        }

        /// <summary>
        /// The pictures of the button from the element: its image, on its fill colour.
        /// </summary>
        public void UpdateControlsForCoverElement(CoverElement element)
        {
            BitmapImage image = element.ImageFile != null && File.Exists(element.ImageFile) ? new BitmapImage(new Uri(Path.GetFullPath(element.ImageFile))) : null;
            Thumbnail = image;
            ThumbnailMask = image;
            ThumbnailBackground = new SolidColorBrush(element.Fill == Consts.colorRGBNull ? Colors.Transparent : element.Fill);
        }

        /// <summary>
        /// After the element's image was replaced: the button keeps it and shows it.
        /// </summary>
        public void UpdateImageForCoverElement()
        {
            ImageFile = CoverElement.ImageFile;
            UpdateControlsForCoverElement(CoverElement);
        }
    }

    /// <summary>
    /// The look of a menu button: its image and the colours it is filled and outlined with
    /// (Consts.colorRGBNull: not set).
    /// </summary>
    public class CoverElement
    {
        private object fill = Colors.White, stroke = Consts.colorRGBNull;

        public Color Fill
        {
            get { return (Color)fill; }
            set { fill = value; }
        }

        public Color Stroke
        {
            get { return (Color)stroke; }
            set { stroke = value; }
        }

        public string ImageFile { get; set; }

        public void UpdateImage(string file)
        {
            ImageFile = file;
        }

        internal void CopyStyle(CoverElement style)
        {
            fill = style.fill;
            stroke = style.stroke;
            ImageFile = style.ImageFile;
        }
    }

    public class DiskMenuOverlayImage : CoverElement
    {
    }

    /// <summary>
    /// A text drawn over the element's image.
    /// </summary>
    public class DiskMenuOverlayText : CoverElement
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// The clipboard of the menu editor: the button whose style was copied.
    /// </summary>
    public static class Paste
    {
        public static MenuButton MenuButtonStyle;
    }
}
