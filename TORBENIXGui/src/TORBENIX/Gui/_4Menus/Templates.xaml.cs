/*
 * Side panel of the menu editor with five grids (layouts, templates, backgrounds, buttons,
 * graphics); HideTemplateGrids leaves exactly one of them visible. It builds UcBackground tiles
 * from MenuStructure.menuBackgrounds and UcButton tiles from MenuStructure.menuButtons, and loads
 * more of either through file dialogs. It owns the ColorPicker that tints the button tiles and
 * that Details reads when pasting a style. A colour change, from the picker or from a click on the
 * spectrum image, recolours the tiles and rebuilds MenuStructure's buttons and backgrounds. The
 * colour is written back to Environment.menuButtonFillColor when the picker loses focus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TORBENIX.Basics;
using TORBENIX.Function;
using TORBENIX.GuiBasics;
using TORBENIX.Projects.DiskMenus;
using TORBENIX.Services;
using TORBENIX.TS.AVFormats;
using TORBENIXApp = TORBENIX.Gui.App;
using MenuStructure=TORBENIX.Projects.DiskMenus.MenuStructure;

namespace TORBENIX.Gui._4Menus {
  public partial class Templates : UserControl {

    /// <summary>
    /// The picker starts from the stored fill colour, the same value that ColorPicker_LostFocus
    /// writes back.
    /// </summary>
    public Templates () {
      InitializeComponent ();
      ColorPicker.SelectedColor = TORBENIXApp.Environment.menuButtonFillColor;
      }

    //--------------------------------------------------------------------------------------------------------

    public void InitBackgroundBar () {
      // The stack is cleared first, so a second call rebuilds the tiles instead of adding
      // duplicates. The first tile gets no bottom margin and every later one gets 5.
      PNL_BackgroundsStack.Children.Clear ();
      foreach (MenuBackground background in MenuStructure.menuBackgrounds.Backgrounds)
        PNL_BackgroundsStack.Children.Add (new UcBackground (background.Background) { Margin = new Thickness (0, 0, 0, PNL_BackgroundsStack.Children.Count == 0 ? 0 : 5), MinWidth = 190});
      }

    //--------------------------------------------------------------------------------------------------------

    public void InitButtonBar () {

      // Appends without clearing, so callers clear PNL_ButtonStack first. With ShowButtons off,
      // only a ShowInfoInfo control is added. Tiles are tinted with the picker colour when the
      // display menu shows colours or menuButtonColorize is set, and with the stored fill colour
      // otherwise. Tiles are 80 high instead of 100 when the display ratio is 16:9 but the screen
      // ratio is not.
      if (TORBENIXApp.Project.ProjectMenu.ShowInfo.ShowButtons == false)
        PNL_ButtonStack.Children.Add (new ShowInfoInfo ());
      else
        for (var i = 0; i < MenuStructure.menuButtons.Buttons.Count; i++)
          PNL_ButtonStack.Children.Add (new UcButton(
            MenuStructure.menuButtons.Buttons[i].CoverElement, MenuStructure.menuButtons.Buttons[i].Thumbnail, 
            MenuStructure.menuButtons.Buttons[i].ThumbnailMask, 
            TORBENIXApp.Project.ProjectMenu.ShowInfo.ColorsInDisplayMenu || TORBENIXApp.Environment.menuButtonColorize ? new SolidColorBrush (ColorPicker.SelectedColor) : new SolidColorBrush (TORBENIXApp.Environment.menuButtonFillColor)
            ) { Margin = new Thickness (0, 0, 0, PNL_ButtonStack.Children.Count == 0 ? 0 : 5), MinWidth = 190, MinHeight = (TORBENIXApp.Environment.screenAspectRatioMode != TVFormats.AspectRatio.R_16_9 && TORBENIXApp.Environment.displayAspectRatioMode == TVFormats.AspectRatio.R_16_9) ? 80 : 100});
      }

    //--------------------------------------------------------------------------------------------------------

    void ReColorButtonBar () {
      // Recolours existing tiles in place with the same colour rule as InitButtonBar, skipping
      // entries that are not UcButton, such as ShowInfoInfo.
      for (var i = 0; i < PNL_ButtonStack.Children.Count; i++)
        if (PNL_ButtonStack.Children[i] is UcButton)
          (PNL_ButtonStack.Children[i] as UcButton).UpdateImages (
            TORBENIXApp.Project.ProjectMenu.ShowInfo.ColorsInDisplayMenu || TORBENIXApp.Environment.menuButtonColorize ? new SolidColorBrush (ColorPicker.SelectedColor) : new SolidColorBrush (TORBENIXApp.Environment.menuButtonFillColor)
            );
      }

    //--------------------------------------------------------------------------------------------------------

    bool NoMenuInfo () {
      if (TORBENIXApp.Project.ProjectMenu.ShowInfo == null)
        return true;
      if (TORBENIXApp.Project.ProjectIsRecorded)
        return true;
      return false;
      }

    //--------------------------------------------------------------------------------------------------------

    void NewBgElement_MouseLeftButtonDown (object sender, MouseButtonEventArgs e) {
      string path;
      string[] files;
      // Only the first entry of files is used, and only when that file exists and LoadBackground
      // returns non-null.
      FilesHandling.ResetOpenFileDialog (null, Environment.Templates_Files, "", out files, out path);
      var titles = new List<string> ();
      // The titles list handed to LoadBackground is read back afterwards; each title indexes
      // menuBackgrounds and becomes a new tile.
      if (files != null && files.Length > 0 && System.IO.File.Exists (files[0]) && MenuStructure.LoadBackground (files[0], titles, "", false) != null) {
        UcBackground last = null;
        foreach (var title in titles) {
          var bg = MenuStructure.menuBackgrounds [title];
          var ucBg = last = new UcBackground (bg.Background) { Margin = new Thickness (0, 0, 0, 5), MinWidth = 190 };
          PNL_BackgroundsStack.Children.Add (ucBg);
          }
          // Focus goes to the last tile added.
          if (last != null)
            last.Focus ();
        }
      }

    //--------------------------------------------------------------------------------------------------------
    void Element_MouseLeftButtonDown (object sender, MouseButtonEventArgs e) {
      // Several files can be picked; the filter and start folder are those of the menu templates.
      FilesHandling.ResetOpenFileDialog (null, Environment.Templates_Files, "");
      var ofdImage = new Microsoft.Win32.OpenFileDialog ();
      ofdImage.FileName = "";
      ofdImage.Multiselect = true;
      ofdImage.Title = "Select files..";
      ofdImage.Filter = Environment.Templates_MenusFilter;
      ofdImage.InitialDirectory = Environment.Templates_Files;
      if (ofdImage.ShowDialog () == true && ofdImage.FileNames.Length > 0 &&
        MenuStructure.menuButtons.Load (ofdImage.FileNames, true) != null) {
        // UpdateMenuButtons gets the chosen file names before the bar is rebuilt from
        // MenuStructure.
        MenuStructure.UpdateMenuButtons (ofdImage.FileNames);
        // InitButtonBar appends without clearing, and the buttons' list holds the ones already
        // listed too, so the bar is cleared first.
        PNL_ButtonStack.Children.Clear ();
        InitButtonBar ();
        }
      }

    //--------------------------------------------------------------------------------------------------------
    void RB_Layouts_Checked (object sender, RoutedEventArgs e) {
      // Each tab handler shows only its own grid.
      HideTemplateGrids (PNL_Layouts);
      }

    //--------------------------------------------------------------------------------------------------------
    void RB_Templates_Checked (object sender, RoutedEventArgs e) {
      HideTemplateGrids (PNL_Templates);
      // DrawText is turned off before the main window's UpdateMenuList(true) runs.
      MenuStructure.menuTemplates.DrawText = false;
      ((MainWindow) TORBENIXApp.Current.MainWindow).UpdateMenuList (true);
      }

    //--------------------------------------------------------------------------------------------------------
    void RB_Backgrounds_Checked (object sender, RoutedEventArgs e) {
      HideTemplateGrids (PNL_Backgrounds);
      // Background tiles are rebuilt each time this tab is chosen, so backgrounds loaded since the
      // last build appear.
      InitBackgroundBar ();
      }

    //--------------------------------------------------------------------------------------------------------
    void RB_Buttons_Checked (object sender, RoutedEventArgs e) {
      HideTemplateGrids (PNL_Buttons);
      // The clear is needed because InitButtonBar only appends.
      PNL_ButtonStack.Children.Clear ();
      InitButtonBar ();
      }

    //--------------------------------------------------------------------------------------------------------
    void RB_Graphics_Checked (object sender, RoutedEventArgs e) {
      HideTemplateGrids (PNL_Graphics);
      }

    //--------------------------------------------------------------------------------------------------------

    void HideTemplateGrids (Grid gridNotToHide) {
      // Grids are compared by reference, so passing a grid that is none of the five hides all of
      // them.
      PNL_Layouts.Visibility = PNL_Layouts == gridNotToHide ? Visibility.Visible : Visibility.Hidden;
      PNL_Templates.Visibility = PNL_Templates == gridNotToHide ? Visibility.Visible : Visibility.Hidden;
      PNL_Backgrounds.Visibility = PNL_Backgrounds == gridNotToHide ? Visibility.Visible : Visibility.Hidden;
      PNL_Buttons.Visibility = PNL_Buttons == gridNotToHide ? Visibility.Visible : Visibility.Hidden;
      PNL_Graphics.Visibility = PNL_Graphics == gridNotToHide ? Visibility.Visible : Visibility.Hidden;
      }

    //--------------------------------------------------------------------------------------------------------

    void ColorSpectrum_MouseUp (object sender, MouseButtonEventArgs e) {
      // Only a BitmapSource can be sampled; any other source makes the click do nothing.
      BitmapSource spectrum = ColorSpectrum.Source as BitmapSource;
      if (spectrum == null)
        return;

      try {
        // The mouse position is clamped into the bitmap, e.g. X = -3 gives 0 and X = 500 on a
        // 400-pixel-wide image gives 399.
        System.Windows.Point point = new Point (
          Math.Max (Math.Min (Mouse.GetPosition (ColorSpectrum).X, spectrum.PixelWidth - 1), 0),
          Math.Max (Math.Min (Mouse.GetPosition (ColorSpectrum).Y, spectrum.PixelHeight - 1), 0)
          );

        System.Windows.Media.Color color = new System.Windows.Media.Color ();

        uint[] pixel = new uint[1];
        // Copies one pixel into a uint; the stride PixelWidth * 4 counts 4 bytes per pixel.
        spectrum.CopyPixels (new Int32Rect ((int) point.X, (int) point.Y, 1, 1), pixel, spectrum.PixelWidth * 4, 0);

        color.A = 0xFF;
        // The low byte is taken as blue, the next as green and the next as red; alpha is forced to
        // 0xFF. E.g. pixel 0x00FF8040 gives R 0xFF, G 0x80, B 0x40.
        color.B = (byte) (pixel[0] & 0xFF);
        color.G = (byte) (pixel[0] >> 8 & 0xFF);
        color.R = (byte) (pixel[0] >> 16 & 0xFF);

        ColorPicker.SelectedColor = color;
        ReColorButtonBar ();
        MenuStructure.UpdateMenuButtons ();
        MenuStructure.UpdateMenuBackgrounds ();
        ((MainWindow) TORBENIXApp.Current.MainWindow).UpdateDetails ();

        // Sets Environment.RefreshMenuList as a flag instead of rebuilding the menu list here.
        TORBENIXApp.Environment.RefreshMenuList = true;
        }

      catch (Exception) {
        // Any exception while sampling or updating ends the click quietly, and steps already done
        // stay done.
        return;
        }
      }

    //--------------------------------------------------------------------------------------------------------

    private void ScrollViewer_Scroll (object sender, ScrollEventArgs e) {
      // Scrolling runs the same recolour and rebuild as a colour change.
      ReColorButtonBar ();
      MenuStructure.UpdateMenuButtons ();
      MenuStructure.UpdateMenuBackgrounds ();
      }

    //--------------------------------------------------------------------------------------------------------

    void ColorPicker_SelectedColorChanged (object sender, RoutedPropertyChangedEventArgs <System.Windows.Media.Color> e) {
      // Recolours tiles and rebuilds buttons and backgrounds on each change; the colour reaches
      // Environment only on LostFocus.
      ReColorButtonBar ();
      MenuStructure.UpdateMenuButtons ();
      MenuStructure.UpdateMenuBackgrounds ();
      }

    //--------------------------------------------------------------------------------------------------------

    void ColorPicker_LostFocus (object sender, RoutedEventArgs e) {
      TORBENIXApp.Environment.menuButtonFillColor = ColorPicker.SelectedColor;
      }

    //--------------------------------------------------------------------------------------------------------

    }

  //==========================================================================================================
  }
