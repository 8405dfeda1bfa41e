/*
 * Shows and edits the menu button that MenuStructure.menuButtons marks as current: its thumbnail,
 * what it links to (recording, chapter, audio, subtitle, teletext, menu) and its cover style.
 * Refresh rebuilds the whole panel from that current button. It runs on construction and whenever
 * the control's IsEnabled flips. The click handlers change the button and then pass the change
 * back through UpdateControlsForCoverElement, UpdateImageForCoverElement or the main window's
 * UpdateAllAndRefreshPreview. Copy and paste share the static Paste.MenuButtonStyle, so a style
 * copied from one button can later be pasted onto whichever button is current then.
 */
using System.Windows;
using System.Windows.Controls;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.GuiBasics;
using TORBENIX.GuiWinForms;
using TORBENIX.Projects.DiskMenus;
using TORBENIXApp = TORBENIX.Gui.App;

namespace TORBENIX.Gui._4Menus {

  public partial class Details : UserControl {

    /// <summary>
    /// Refresh runs right after InitializeComponent because it sets the named panels and text
    /// blocks that the XAML creates.
    /// </summary>
    public Details () {
      InitializeComponent ();
      Refresh ();
      }

    //--------------------------------------------------------------------------------------------------------

    void StyleCopy_Click (object sender, RoutedEventArgs e) {
      // Stores a copy of the current button's style, so later edits to that button do not show up
      // in what gets pasted.
      MenuButton current = MenuStructure.menuButtons.CurrentButton;
      // A new CoverElement is made only when the current button has one, so the stored copy has or
      // lacks a cover element just like its source before CopyFrom is called.
      Paste.MenuButtonStyle = new MenuButton { CoverElement = current.CoverElement == null ? null : new CoverElement () };
      Paste.MenuButtonStyle.CopyFrom (current);
      }

    //--------------------------------------------------------------------------------------------------------

    void StylePaste_Click (object sender, RoutedEventArgs e) {
      MenuStructure.menuButtons.CurrentButton.CopyFrom (Paste.MenuButtonStyle);

      // When the display menu shows colours, a pasted fill or stroke takes the colour picked in
      // the Templates panel instead of the copied one. A value equal to Consts.colorRGBNull stays
      // unchanged, so a part that had no colour keeps none.
      if (TORBENIXApp.Project.ProjectMenu.ShowInfo.ColorsInDisplayMenu) {
        MenuStructure.menuButtons.CurrentButton.CoverElement.Fill = MenuStructure.menuButtons.CurrentButton.CoverElement.Fill == Consts.colorRGBNull ? Consts.colorRGBNull : ((MainWindow) TORBENIXApp.Current.MainWindow).ucMenus.templates.ColorPicker.SelectedColor;
        MenuStructure.menuButtons.CurrentButton.CoverElement.Stroke = MenuStructure.menuButtons.CurrentButton.CoverElement.Stroke == Consts.colorRGBNull ? Consts.colorRGBNull : ((MainWindow) TORBENIXApp.Current.MainWindow).ucMenus.templates.ColorPicker.SelectedColor;
        }

      // Runs after the recolouring so that the update sees the final Fill and Stroke.
      MenuStructure.menuButtons.CurrentButton.UpdateControlsForCoverElement (MenuStructure.menuButtons.CurrentButton.CoverElement);
      }

    //--------------------------------------------------------------------------------------------------------

    void AddImage_Click (object sender, RoutedEventArgs e) {
      string path;
      string[] files;
      // Resets the file dialog state for the templates folder before a new OpenFileDialog is
      // shown.
      FilesHandling.ResetOpenFileDialog (null, Environment.Templates_Files, "", out files, out path);
      var ofdImage = new Microsoft.Win32.OpenFileDialog () {
        FileName = "",
        Multiselect = false,
        Title = "Select file..",
        Filter = Environment.Templates_GraphicsFilter
        };
      // ShowDialog returns a nullable bool, so comparing with true treats both Cancel (false) and
      // null as no choice made.
      if (ofdImage.ShowDialog () == true) {
        // The cover element takes the file first; UpdateImageForCoverElement gets no argument and
        // is called afterwards so it works on the updated cover element.
        MenuStructure.menuButtons.CurrentButton.CoverElement.UpdateImage (ofdImage.FileName);
        MenuStructure.menuButtons.CurrentButton.UpdateImageForCoverElement ();
        }
      }

    //--------------------------------------------------------------------------------------------------------

    void AddText_Click (object sender, RoutedEventArgs e) {
      string path;
      string[] files;
      FilesHandling.ResetOpenFileDialog (null, Environment.Templates_Files, "", out files, out path);
      var ofdImage = new Microsoft.Win32.OpenFileDialog () {
        FileName = "",
        Multiselect = false,
        Title = "Select file..",
        Filter = Environment.Templates_GraphicsFilter
        };
      // Despite the method name, this uses the graphics filter.
      if (ofdImage.ShowDialog () == true) {
        // Same steps as AddImage_Click: the chosen file replaces the cover element's image.
        MenuStructure.menuButtons.CurrentButton.CoverElement.UpdateImage (ofdImage.FileName);
        MenuStructure.menuButtons.CurrentButton.UpdateImageForCoverElement ();
        }
      }

    //--------------------------------------------------------------------------------------------------------

    void Delete_Click (object sender, RoutedEventArgs e) {
      // After the delete, the whole main window is updated and its preview redrawn, so no view
      // keeps showing the removed button.
      MenuStructure.menuButtons.DeleteCurrentButton ();
      ((MainWindow) TORBENIXApp.Current.MainWindow).UpdateAllAndRefreshPreview ();
      }

    //--------------------------------------------------------------------------------------------------------

    void Button_Click (object sender, RoutedEventArgs e) {
      // Only hides this panel; the current button and its data stay as they are.
      Visibility = Visibility.Hidden;
      }

    //--------------------------------------------------------------------------------------------------------

    internal void Refresh () {
      // With no current button the content panel is hidden, and the steps below still run, leaving
      // every link field cleared and hidden.
      PNL_DetailsContent.Visibility = MenuStructure.menuButtons.CurrentButton == null ? Visibility.Hidden : Visibility.Visible;

      if (MenuStructure.menuButtons.CurrentButton != null) {
        // The preview image and its background are replaced only when there is a button.
        IMG_DetailPreview.Source = MenuStructure.menuButtons.CurrentButton.Thumbnail;
        BorderImage.Background = MenuStructure.menuButtons.CurrentButton.ThumbnailBackground;
        }

      // A missing button or cover element hides the title and template and disables the template
      // stack. TB_LinkedTitle is hidden again below in any case and only comes back once a link is
      // found.
      TB_LinkedTitle.Visibility = PNL_Template.Visibility = (MenuStructure.menuButtons.CurrentButton == null || MenuStructure.menuButtons.CurrentButton.CoverElement == null) ? Visibility.Hidden : Visibility.Visible;
      SP_Template.IsEnabled = (MenuStructure.menuButtons.CurrentButton == null || MenuStructure.menuButtons.CurrentButton.CoverElement == null) ? false : true;

      // All six link fields are reset before filling, so a link from the button shown before never
      // lingers when the new button lacks it.
      TB_LinkedRecording.Text = "";
      TB_LinkedChapter.Text = "";
      TB_LinkedAudio.Text = "";
      TB_LinkedSubtitle.Text = "";
      TB_LinkedTeletext.Text = "";
      TB_LinkedMenu.Text = "";
      PNL_LinkedRec.Visibility = PNL_LinkedChp.Visibility = PNL_LinkedMenu.Visibility =
        PNL_LinkedAudio.Visibility = PNL_LinkedSub.Visibility = PNL_LinkedTele.Visibility = TB_LinkedTitle.Visibility = Visibility.Hidden;

      if (MenuStructure.menuButtons.CurrentButton != null && MenuStructure.menuButtons.CurrentButton.CoverElement != null) {
        // Every link lookup, the menu link included, needs the title list and its video list to
        // exist.
        if (TORBENIXApp.Project.ProjectPresentation.TitleList != null && TORBENIXApp.Project.ProjectPresentation.TitleList.Videos != null) {
          // Each index is checked against its own list, so -1 or an index past the end just leaves
          // that row hidden; e.g. VideoRecord 3 with 3 videos shows no recording.
          if (MenuStructure.menuButtons.CurrentButton.VideoRecord >= 0 && MenuStructure.menuButtons.CurrentButton.VideoRecord < TORBENIXApp.Project.ProjectPresentation.TitleList.Videos.Count) {
            TB_LinkedRecording.Text = TORBENIXApp.Project.ProjectPresentation.TitleList.Videos[MenuStructure.menuButtons.CurrentButton.VideoRecord].VideoFileIn;
            PNL_LinkedRec.Visibility = Visibility.Visible;
            }
          // The chapter index is checked against ProjectPresentation.ChapterList, not against the
          // title list.
          if (MenuStructure.menuButtons.CurrentButton.VideoChapter >= 0 && MenuStructure.menuButtons.CurrentButton.VideoChapter < TORBENIXApp.Project.ProjectPresentation.ChapterList.Count) {
            TB_LinkedChapter.Text = TORBENIXApp.Project.ProjectPresentation.ChapterList[MenuStructure.menuButtons.CurrentButton.VideoChapter].Chapter.Title;
            PNL_LinkedChp.Visibility = Visibility.Visible;
            }
          if (MenuStructure.menuButtons.CurrentButton.AudioIn >= 0 && MenuStructure.menuButtons.CurrentButton.AudioIn < TORBENIXApp.Project.ProjectPresentation.TitleList.AudioStreams.Count) {
            TB_LinkedAudio.Text = TORBENIXApp.Project.ProjectPresentation.TitleList.AudioStreams[MenuStructure.menuButtons.CurrentButton.AudioIn].Source;
            PNL_LinkedAudio.Visibility = Visibility.Visible;
            }
          if (MenuStructure.menuButtons.CurrentButton.SubtitleIn >= 0 && MenuStructure.menuButtons.CurrentButton.SubtitleIn < TORBENIXApp.Project.ProjectPresentation.TitleList.SubtitleStreams.Count) {
            TB_LinkedSubtitle.Text = TORBENIXApp.Project.ProjectPresentation.TitleList.SubtitleStreams[MenuStructure.menuButtons.CurrentButton.SubtitleIn].Source;
            PNL_LinkedSub.Visibility = Visibility.Visible;
            }
          if (MenuStructure.menuButtons.CurrentButton.TeletextIn >= 0 && MenuStructure.menuButtons.CurrentButton.TeletextIn < TORBENIXApp.Project.ProjectPresentation.TitleList.TeletextStreams.Count) {
            TB_LinkedTeletext.Text = TORBENIXApp.Project.ProjectPresentation.TitleList.TeletextStreams[MenuStructure.menuButtons.CurrentButton.TeletextIn].Source;
            PNL_LinkedTele.Visibility = Visibility.Visible;
            }
          // A linked menu is shown by the MenuName of its Menu.
          if (MenuStructure.menuButtons.CurrentButton.LinkMenu != null) {
            TB_LinkedMenu.Text = MenuStructure.menuButtons.CurrentButton.LinkMenu.Menu.MenuName;
            PNL_LinkedMenu.Visibility = Visibility.Visible;
            }
          }

        // TB_LinkedTitle and PNL_Template come back only when at least one link row ended up
        // visible; a cover element with no links leaves both hidden.
        if (PNL_LinkedRec.Visibility != Visibility.Hidden || PNL_LinkedChp.Visibility != Visibility.Hidden || PNL_LinkedMenu.Visibility != Visibility.Hidden ||
            PNL_LinkedAudio.Visibility != Visibility.Hidden || PNL_LinkedSub.Visibility != Visibility.Hidden || PNL_LinkedTele.Visibility != Visibility.Hidden)
          TB_LinkedTitle.Visibility = PNL_Template.Visibility = Visibility.Visible;

        // The cover element controls are brought in line with this button on every Refresh, not
        // only after an edit.
        MenuStructure.menuButtons.CurrentButton.UpdateControlsForCoverElement (MenuStructure.menuButtons.CurrentButton.CoverElement);
        }
      }

    //--------------------------------------------------------------------------------------------------------

    void UserControl_IsEnabledChanged (object sender, DependencyPropertyChangedEventArgs e) {
      // Refresh runs on both enabling and disabling, so re-enabling the panel shows the button
      // that is current at that moment.
      Refresh ();
      }
    }
  }
