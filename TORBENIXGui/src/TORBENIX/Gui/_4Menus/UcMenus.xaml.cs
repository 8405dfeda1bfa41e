/*
 * Hosts the menu editor: the preview, details, templates and menu list parts, plus a message
 * bubble. RefreshMenuEditor ensures the current menu's background is loaded in MenuStructure, then
 * redraws the preview and rebuilds the list. It runs at construction and each time the control
 * becomes visible. Hiding the control hides its parts and selects component 0 in the side button
 * panel.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using TORBENIX.Basics;
using TORBENIX.Function;
using TORBENIX.GuiBasics;
using TORBENIX.Projects.DiskMenus;
using TORBENIXApp = TORBENIX.Gui.App;

namespace TORBENIX.Gui._4Menus {
  public partial class UcMenus : UserControl {

    //--------------------------------------------------------------------------------------------------------

    public UcMenus () {
      InitializeComponent ();
      RefreshMenuEditor ();
      menusList.RefreshMenuList ();
      }

    //--------------------------------------------------------------------------------------------------------

    public void VisibilityChanged (Visibility v) {
      preview.Visibility = v;
      details.Visibility = v;
      templates.Visibility = v;
      this.Visibility = v;
      }

    //--------------------------------------------------------------------------------------------------------

    void RefreshMenuEditor () {
      if (TORBENIXApp.Project == null)
        return;
      DiskMenu menu = TORBENIXApp.Project.ProjectMenu.CurrentMenu;
      // With no current menu a new DiskMenu(null) is checked instead, so the background test below
      // still has a menu.
      if (menu == null) menu = new DiskMenu (null);

      // The background is loaded again from the title template file when the menu has none, its
      // image or title is null, or no loaded background carries that title. The title passed is
      // the menu's own, or "BG1" when it has no background.
      if (menu.Background == null || 
          menu.Background.Background==null  ||
          menu.Background.Title == null ||
          (from mb in MenuStructure.menuBackgrounds.Backgrounds where mb.Title == menu.Background.Title select mb).ToArray ().Length == 0)
        MenuStructure.LoadBackground (Path.Combine (Environment.Templates_XamlBackgrounds, Environment.Templates_XamlBackground_Title), menu.Background == null?"BG1":menu.Background.Title);
 
      preview.RefreshMenuPreview ();
      menusList.RefreshMenuList ();
      }

    //--------------------------------------------------------------------------------------------------------

    #region input

    private void UserControl_IsVisibleChanged (object sender, DependencyPropertyChangedEventArgs e) {
      // NewValue arrives boxed as object, so it is type-checked before being unboxed.
      if (e.NewValue is bool && (bool) e.NewValue == false) {
        (TORBENIXApp.Current.MainWindow as MainWindow).ucMenus.VisibilityChanged (Visibility.Hidden);
        ((MainWindow) TORBENIXApp.Current.MainWindow).sideButtonPanel.SelectComponent (0);
        }
      // When shown, its parts are shown again with the menus of the open project.
      else {
        VisibilityChanged (Visibility.Visible);
        RefreshMenuEditor ();
        ((MainWindow) TORBENIXApp.Current.MainWindow).UpdateAllAndRefreshPreview ();
        }
      }
    #endregion

    /// <summary>
    /// Only the icon matching typ is shown; for info neither icon is visible.
    /// </summary>
    public void showBubble (bubbleTyp typ, string txt, System.Windows.Point point) {
      bubble.Visibility = Visibility.Visible;
      bubbleIcnErr.Visibility = typ == bubbleTyp.err ? Visibility.Visible : Visibility.Hidden;
      bubbleIcnWarn.Visibility = typ == bubbleTyp.warn ? Visibility.Visible : Visibility.Hidden;
      bubbleTxt.Text = txt;
      }

    public void hideBubble () {
      bubble.Visibility = Visibility.Hidden;
      }

    private void bubbleIcnWarn_IsVisibleChanged (object sender, DependencyPropertyChangedEventArgs e) {
      }

    private void bubbleIcnErr_IsVisibleChanged (object sender, DependencyPropertyChangedEventArgs e) {
      }

    public enum bubbleTyp {
      info =0,
      warn =1,
      err  =2
      }
    }
  }
