using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using TORBENIX.Basics;
using TORBENIX.Function;
using TORBENIX.GuiBasics;
using TORBENIX.Projects;
using TORBENIX.Projects.DiskMenus;
using TORBENIX.TS.AVFormats;
using TORBENIXApp = TORBENIX.Gui.App;

namespace TORBENIX.Gui._4Menus {
  public partial class Preview : UserControl {
    private bool		_refreshDone = false;

    //--------------------------------------------------------------------------------------------------------

    public Preview () {
      InitializeComponent ();
      }

    //--------------------------------------------------------------------------------------------------------

    private void Preview_Click (object sender, RoutedEventArgs e) {
      FrameworkElement item = e.OriginalSource as FrameworkElement;
      MenuButton button = item != null ? item.DataContext as MenuButton : null;
      string selectedVideoFile = button != null && button.VideoRecord >= 0 ? TORBENIXApp.Project.ProjectPresentation.TitleList.Videos[button.VideoRecord].VideoFileIn : null;
      if (selectedVideoFile != null && File.Exists (selectedVideoFile))
        VideoPlayer.Play (selectedVideoFile);
      }

    //--------------------------------------------------------------------------------------------------------
    internal	void	RefreshMenuPreview () {
      try {
        if ((this.viewbox != null) && (TORBENIXApp.Project != null) && (TORBENIXApp.Project.ProjectMenu != null) && (TORBENIXApp.Project.ProjectMenu.CurrentMenu != null) && (TORBENIXApp.Project.ProjectMenu.CurrentMenu.MenuXaml != null)) 
          this.viewbox.Child =
 #if RELEASE
            XamlReader.Parse (new TORBENIXXamlElement (Files.GetTemplateFullFileName (Environment.Templates_UiPreview)).LoadXaml ()
            .Replace ("Source=\"Menu", "Source=\"" + TORBENIXApp.Project.ProjectMenu.CurrentMenu.OriginalFolder + "Menu")) as UIElement;
 #else
            XamlReader.Parse (new TORBENIXXamlElement (Environment.Templates_UiPreview).LoadXaml ()
            .Replace ("Source=\"Menu", "Source=\"" + TORBENIXApp.Project.ProjectMenu.CurrentMenu.OriginalFolder + "Menu")) as UIElement;
 #endif
        }
      catch (Exception ex) {
        this.viewbox.Child = new TextBlock {
          Text = Path.Combine (TORBENIXApp.Project.ProjectMenu.CurrentMenu.OriginalFolder, "Menu." + (TORBENIXApp.Environment.systemType == Environment.SystemType.PAL ? "pal" : "ntsc") + ".xaml")
                 + " has errors:\n" + ex.Message,
          TextWrapping = TextWrapping.Wrap
          };
        }
      }

    //--------------------------------------------------------------------------------------------------------
    void menuEditor_PreviewMouseUp (object sender, MouseButtonEventArgs e) {
      RefreshDetailsInThreadResult ();
      }

    //--------------------------------------------------------------------------------------------------------
    public delegate void RefreshDetailsInThreadDelegate ();

    void RefreshDetailsInThreadResult () {
      this.Dispatcher.BeginInvoke (
      new RefreshDetailsInThreadDelegate (RefreshDetailsInThread),
        System.Windows.Threading.DispatcherPriority.ApplicationIdle
        );
      }

    void RefreshDetailsInThread () {
      TORBENIXApp.Project.ProjectMenu.GetInfoFromMenuPreviewAndDetails ();
      (TORBENIXApp.Current.MainWindow as MainWindow).ucMenus.details.Refresh ();
      }

    void menuEditor_Drop (object sender, DragEventArgs e) {
      string[] files = e.Data.GetData (DataFormats.FileDrop) as string[];
      if (files != null && files.Length > 0 && ((MainWindow) TORBENIXApp.Current.MainWindow).ucMenus.IsEnabled == true)
        ((MainWindow) TORBENIXApp.Current.MainWindow).DropFileAndFolder (new string[] {files[0]});
      }
    }
  }
