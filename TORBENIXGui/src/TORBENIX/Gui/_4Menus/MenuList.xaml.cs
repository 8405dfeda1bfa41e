/*
 * Lists the project's disk menus in a ListBox, one ListBoxItemMenu row per menu, and keeps the
 * project's CurrentMenu in step with the selected row. RefreshMenuList rebuilds all rows from
 * ProjectMenu. During the rebuild the selection handler is detached, and the scroll offset is
 * saved before and restored after. By default it also redraws the menu preview. Each add handler
 * asks first when menus have already been generated, calls the matching ProjectMenu add method and
 * rebuilds the list on success. Selecting a row sets CurrentMenu and rebuilds templates, buttons
 * and backgrounds before the preview and main window are refreshed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.GuiBasics;
using TORBENIX.Projects.DiskMenus;
using TORBENIXApp = TORBENIX.Gui.App;

namespace TORBENIX.Gui._4Menus {
  /// <summary>
  /// Row data for the ListBox: the caption, a hint text, an icon path and the menu itself.
  /// </summary>
  internal class ListBoxItemMenu {

    /// <summary>
    /// Icon paths are relative; ICON_ERROR is the one that RefreshMenuList sets on rows of invalid
    /// menus.
    /// </summary>
    public static readonly string ICON_CUT         = "Images/Menus/Icn_Cut.png";
    public static readonly string ICON_CHAPTER_AUTO;
    public static readonly string ICON_CHAPTER_MAN;
    public static readonly string ICON_ERROR       = "Images/Menus/ErrorMenu.png";

    private string recName;
    private string desc;
    private string iconSource;

    public string RecName {
      get { return recName; }
      set { recName = value; }
      }

    public string Description {
      get { return desc; }
      set { desc = value; }
      }

    public string IconSource {
      get { return iconSource; }
      set { iconSource = value; }
      }

    /// <summary>
    /// The menu of the row, which its delete button removes.
    /// </summary>
    public DiskMenu Menu { get; set; }
    }

  public partial class MenuList : UserControl {

    /// <summary>
    /// Vertical offset of the list's ScrollViewer, kept from SaveMenuListScrollPos to
    /// RestoreMenuListScrollPos so a rebuild can put the list back where it was.
    /// </summary>
    private double scrollPos;

    public MenuList () {
      InitializeComponent ();
      // Fills the list at once; RefreshMenuList returns early while no project is open.
      RefreshMenuList ();
      }

    //--------------------------------------------------------------------------------------------------------

    void Delete_Click (object sender, RoutedEventArgs e) {
      // The row's delete button carries its DiskMenu in Tag; the list is rebuilt afterwards so the
      // deleted row goes away.
      TORBENIXApp.Project.ProjectMenu.DeleteMenu ((sender as Button).Tag as DiskMenu);
      RefreshMenuList ();
      }

    //--------------------------------------------------------------------------------------------------------

    void RestoreMenuListScrollPos () {
      // The ScrollViewer is reached as the Child of the Decorator that is the ListBox's first
      // visual child. Before the template is applied there is no child, and nothing is restored.
      var border = VisualTreeHelper.GetChildrenCount (ListBox) > 0 ? VisualTreeHelper.GetChild (ListBox, 0) as Decorator : null;
      if (border != null && border.Child is ScrollViewer)
        (border.Child as ScrollViewer).ScrollToVerticalOffset (scrollPos);
      }

    //--------------------------------------------------------------------------------------------------------

    void SaveMenuListScrollPos () {
      // Same lookup as in RestoreMenuListScrollPos; without a ScrollViewer the previous scrollPos
      // is kept.
      var border = VisualTreeHelper.GetChildrenCount (ListBox) > 0 ? VisualTreeHelper.GetChild (ListBox, 0) as Decorator : null;
      if (border != null && border.Child is ScrollViewer)
        scrollPos = (border.Child as ScrollViewer).VerticalOffset;
      }

    //--------------------------------------------------------------------------------------------------------

    public void RefreshMenuList () {
      // Default overload: rebuilds the list and also redraws the preview.
      RefreshMenuList (false);
      }

    //--------------------------------------------------------------------------------------------------------

    public void RefreshMenuList (bool suppressPreviewRefresh) {
      if (TORBENIXApp.Project == null)
        return;
      // The old index is read before Items.Clear, which drops the selection.
      int oldSelectedIndex = ListBox.SelectedIndex;
      SaveMenuListScrollPos ();
      ListBox.BeginInit ();
      // The handler is detached so that clearing, refilling and setting the index below do not run
      // the template and preview updates. It is attached again after EndInit.
      ListBox.SelectionChanged -= ListBox_SelectionChanged;
      ListBox.Items.Clear ();

      // While IsNotRecorded is true every menu gets a row; otherwise only FirstMenu is listed.
      foreach (DiskMenu menu in TORBENIXApp.Project.ProjectMenu.IsNotRecorded ()
        ? TORBENIXApp.Project.ProjectMenu.Menus
        : (IEnumerable<DiskMenu>) new List<DiskMenu> () { TORBENIXApp.Project.ProjectMenu.FirstMenu }) {

        // A menu with a DefaultLink is captioned "VMGM menu: " plus its name. Otherwise FirstMenu
        // gets " (first start)" appended and other menus show the bare name, e.g. FirstMenu "Main"
        // without a link reads "Main (first start)". Invalid menus get the error icon and a hint
        // chosen by ButtonCount being zero.
        ListBox.Items.Add (new ListBoxItemMenu {
          Menu = menu,
          RecName = menu.DefaultLink == null ? TORBENIXApp.Project.ProjectMenu.FirstMenu == menu ? menu.MenuName + " (first start)" : menu.MenuName : "VMGM menu: " + menu.MenuName,
          Description = !IsMenuValid (menu) ? (menu.ButtonCount == 0 ? "-no selectable buttons-" : "-no button assigned-") : "",
          IconSource = !IsMenuValid (menu) ? ListBoxItemMenu.ICON_ERROR : ""
          });
        }

      // The old selection is kept only when its index is above 0 and still in range. Anything
      // else, including 0 or -1, falls back to row 0; e.g. old index 4 with 3 rows gives row 0.
      // Because the handler is detached, CurrentMenu is then set to FirstMenu directly.
      if (oldSelectedIndex > 0 && ListBox.Items.Count > oldSelectedIndex)
        ListBox.SelectedIndex = oldSelectedIndex;
      else {
        ListBox.SelectedIndex = 0;
        TORBENIXApp.Project.ProjectMenu.CurrentMenu = TORBENIXApp.Project.ProjectMenu.FirstMenu;
        }

      // EndInit closes the BeginInit batch before the handler is reattached and the scroll offset
      // restored.
      ListBox.EndInit ();
      ListBox.SelectionChanged += ListBox_SelectionChanged;
      RestoreMenuListScrollPos ();

      // Passing true skips redrawing the menu preview.
      if (!suppressPreviewRefresh)
        ((MainWindow) TORBENIXApp.Current.MainWindow).ucMenus.preview.RefreshMenuPreview ();
      }

    //--------------------------------------------------------------------------------------------------------
    public void AddMenuProject_Click (object sender, RoutedEventArgs e) {
      // Once menus have been generated, the user must answer Yes to the MenusAlreadyCreated
      // question; while none are generated, no question is asked.
      if (TORBENIXApp.Project.ProjectMenu.AreMenuGenerated == false || UserMsg.ShowError (ErrorHandling.MenusAlreadyCreated, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
        string path;
        string[] projFiles;
        // Resets the file dialog with the Projects folder and the same pattern that AddMenuProject
        // receives.
        FilesHandling.ResetOpenFileDialog (null, Environment.Projects, "Title_(*_{Menu[01]}).mpeg", out projFiles, out path);

        // The list is rebuilt only when the add succeeded; otherwise MenuNotAdded is shown and the
        // list stays as it is.
        if (TORBENIXApp.Project.ProjectMenu.AddMenuProject (100, "Title_(*_{Menu[01]}).mpeg", true, true))
          RefreshMenuList ();
        else
          UserMsg.ShowError (ErrorHandling.MenuNotAdded);
        }
      }

    //--------------------------------------------------------------------------------------------------------
    public void AddMenuRecord_Click (object sender, RoutedEventArgs e) {
      if (TORBENIXApp.Project.ProjectMenu.AreMenuGenerated == false || UserMsg.ShowError (ErrorHandling.MenusAlreadyCreated, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
        // Same confirm, add, and rebuild-or-error sequence as AddMenuProject_Click, here with
        // AddMenuRecord.
        if (TORBENIXApp.Project.ProjectMenu.AddMenuRecord ())
          RefreshMenuList ();
        else
          UserMsg.ShowError (ErrorHandling.MenuNotAdded);
        }
      }

    //--------------------------------------------------------------------------------------------------------
    public void AddMenuChapter_Click (object sender, RoutedEventArgs e) {
      if (TORBENIXApp.Project.ProjectMenu.AreMenuGenerated == false || UserMsg.ShowError (ErrorHandling.MenusAlreadyCreated, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
        if (TORBENIXApp.Project.ProjectMenu.AddMenuChapters ())
          RefreshMenuList ();
        else
          UserMsg.ShowError (ErrorHandling.MenuNotAdded);
        }
      }

    //--------------------------------------------------------------------------------------------------------
    public void AddMenuAudio_Click (object sender, RoutedEventArgs e) {
      if (TORBENIXApp.Project.ProjectMenu.AreMenuGenerated == false || UserMsg.ShowError (ErrorHandling.MenusAlreadyCreated, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
        if (TORBENIXApp.Project.ProjectMenu.AddMenuAudio ())
          RefreshMenuList ();
        else
          UserMsg.ShowError (ErrorHandling.MenuNotAdded);
        }
      }

    //--------------------------------------------------------------------------------------------------------
    public void AddMenuEmpty_Click (object sender, RoutedEventArgs e) {
      if (TORBENIXApp.Project.ProjectMenu.AreMenuGenerated == false || UserMsg.ShowError (ErrorHandling.MenusAlreadyCreated, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
        if (TORBENIXApp.Project.ProjectMenu.AddMenuEmptyMenu ())
          RefreshMenuList ();
        else
          UserMsg.ShowError (ErrorHandling.MenuNotAdded);
        }
      }

    //--------------------------------------------------------------------------------------------------------

    void ListBox_SelectionChanged (object sender, SelectionChangedEventArgs e) {
      // An empty list has no row to map, so CurrentMenu is left unchanged.
      if (ListBox.Items.Count > 0) {
        // Rows map onto the menus as RefreshMenuList lists them: all menus, or only the first
        // once the project has been recorded.
        TORBENIXApp.Project.ProjectMenu.CurrentMenu = TORBENIXApp.Project.ProjectMenu.IsNotRecorded ()
          ? TORBENIXApp.Project.ProjectMenu.Menus[ListBox.SelectedIndex]
          : TORBENIXApp.Project.ProjectMenu.FirstMenu;

        // Templates, buttons and backgrounds are rebuilt for the new CurrentMenu before anything
        // is redrawn, so the preview and main window show that menu's parts.
        MenuStructure.UpdateMenuTemplates();
        MenuStructure.UpdateMenuButtons ();
        MenuStructure.UpdateMenuBackgrounds ();

        ((MainWindow) TORBENIXApp.Current.MainWindow).ucMenus.preview.RefreshMenuPreview ();
        ((MainWindow) TORBENIXApp.Current.MainWindow).UpdateAllAndRefreshPreview ();
        }
      }

    //--------------------------------------------------------------------------------------------------------
    public bool IsMenuValid (DiskMenu menu) {
      // A menu is valid when its VideoFile differs from Consts.newMenuProject and it plays all or
      // has a DefaultIn other than -1. A disk menu must also have a DefaultOut other than -1 and
      // be FirstMenu, be of MenuType 0 or have at least one button. E.g. a disk menu with
      // DefaultIn 2, DefaultOut 0, MenuType 1 and no buttons is invalid unless it is FirstMenu.
      return menu.VideoFile != Consts.newMenuProject && (menu.PlayAll || menu.DefaultIn != -1) && (!menu.isDiskMenu || menu.DefaultOut != -1 && (menu == TORBENIXApp.Project.ProjectMenu.FirstMenu || menu.MenuType == 0 || !menu.isDiskMenu || menu.Buttons.Count > 0));
      }

    //--------------------------------------------------------------------------------------------------------
    private void UserControl_KeyUp (object sender, KeyEventArgs e) {
      // Closes the visible bubble on a key release but not on auto-repeated keys, and marks the
      // key handled so it goes no further.
      if ((TORBENIXApp.Current.MainWindow as MainWindow).ucMenus.bubble.IsVisible == true && e.IsRepeat == false) {
        (TORBENIXApp.Current.MainWindow as MainWindow).ucMenus.hideBubble ();
        e.Handled = true;
        }
      }
    }

  //==========================================================================================================
  }
