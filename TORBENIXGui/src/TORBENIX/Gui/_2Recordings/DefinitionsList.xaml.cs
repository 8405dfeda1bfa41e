/*
 * Lists the areas of the open project (all, cuts, chapters or unconverted errors) and offers
 * buttons to delete them, add chapters by hand or automatically, preview cuts and convert errors.
 * The filter radio buttons store the chosen area in the project through WorkOn, which rebinds the
 * list through RefreshDefinitions; ButtonBarRefresh then enables buttons from the project, the
 * playback position and the selection. SwitchGuiPartsByCutMode shows or hides controls for
 * AL.Init.CutMode and is needed whenever that mode changes. Handlers share
 * AL.Init.ProjectGettingWorkedOn, reach other panels through Current, and end by refreshing the
 * list so it shows the changed areas. Plus, minus and Delete keys map to scrolling, adding a
 * chapter and deleting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TORBENIX.AppLogic;
using TORBENIX.Projects;
using System.Windows.Input;

namespace TORBENIX.Gui._2Recordings
{
    public partial class DefinitionsList : UserControl
    {
        /// <summary>
        /// Row indexes that ListBox_MouseDown applies as the selection on the next click; they are
        /// used once and reset, and while null a click leaves the selection alone.
        /// </summary>
        List<int> selectionIdxs = null;
        /// <summary>
        /// Vertical offset of the list's ScrollViewer, stored by SaveDefListScrollPos and reapplied
        /// when the chapter filter is checked and when IsEnabled of this control changes.
        /// </summary>
        double scrollPos = 0;

        public DefinitionsList()
        {
            InitializeComponent();

            // Should this raise DefinitionRadioAll_Checked, WorkOn stops it early while no project
            // is open.
            DefinitionRadioAll.IsChecked = true;
        }

        /// <summary>
        /// Avisplit mode drops the context menu, hides cut preview, error conversion and the error
        /// filter and shows the chapter filter; frst mode does the reverse and adds a context menu.
        /// Other modes keep the current visibility, but ButtonBarRefresh runs in every case to
        /// reset the enabled states.
        /// </summary>
        public void SwitchGuiPartsByCutMode()
        {
            switch (AL.Init.CutMode)
            {
                case AL.Init.CutModes.avisplit:
                    ListBox.ContextMenu = null;
                    BtnDelete.Visibility = Visibility.Visible;
                    BtnAddChapterMan.Visibility = Visibility.Visible;
                    BtnAddChapterAuto.Visibility = Visibility.Visible;
                    BtnCutPreview.Visibility = Visibility.Collapsed;
                    BtnConvertError.Visibility = Visibility.Collapsed;
                    DefinitionRadioChapter.Visibility = Visibility.Visible;
                    DefinitionRadioError.Visibility = Visibility.Collapsed;
                    break;
                case AL.Init.CutModes.frst:
                    ContextMenu cm = new ContextMenu();
                    MenuItem item = new MenuItem();
                    item.Header = "test";
                    cm.Items.Add(item);
                    ListBox.ContextMenu = cm;
                    BtnDelete.Visibility = Visibility.Visible;
                    BtnAddChapterMan.Visibility = Visibility.Visible;
                    BtnAddChapterAuto.Visibility = Visibility.Visible;
                    BtnCutPreview.Visibility = Visibility.Visible;
                    BtnConvertError.Visibility = Visibility.Visible;
                    DefinitionRadioChapter.Visibility = Visibility.Collapsed;
                    DefinitionRadioError.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
            ButtonBarRefresh();
        }


        /// <summary>
        /// Forwards the click only when it lands on an empty TextBlock placed directly in a Canvas;
        /// clicks on other parts of the image are ignored.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if
            (
                e.OriginalSource is TextBlock &&
                (e.OriginalSource as TextBlock).Text == "" &&
                (e.OriginalSource as TextBlock).Parent is Canvas
            )
                ListBox_MouseDown(sender, e);
        }

        /// <summary>
        /// Clicks on an Image are left to Image_MouseLeftButtonUp, so each click reaches
        /// ListBox_MouseDown through one handler only.
        /// </summary>
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(e.OriginalSource is Image))
                ListBox_MouseDown(sender, e);
        }

        /// <summary>
        /// Does nothing without an open project. Otherwise the list is rebound to the collection
        /// matching the project's AreaWorkingOn, a row is selected or scrolled to, and the filter
        /// buttons are marked to match.
        /// </summary>
        public void RefreshDefinitions()
        {
            if (AL.Init.ProjectGettingWorkedOn == null)
                return;
            
            // WPF allows Items.Clear only while no ItemsSource is bound, so the source is dropped
            // first.
            ListBox.ItemsSource = null;
            ListBox.Items.Clear();

            switch (AL.Init.CutMode)
            {
                case AL.Init.CutModes.avisplit:
                    Current.Gui.Recordings.Cuts.BtnCut.IsEnabled = true;
                    // Avisplit knows only All and Chapter; any other area, such as Errors, shows
                    // All.
                    switch (AL.Init.ProjectGettingWorkedOn.Areas.AreaWorkingOn)
                    {
                        case AreaWorkingOn.All: ListBox.ItemsSource = AL.Init.ProjectGettingWorkedOn.Areas.All; break;
                        case AreaWorkingOn.Chapter: ListBox.ItemsSource = AL.Init.ProjectGettingWorkedOn.Areas.Chapter; break;
                        default: ListBox.ItemsSource = AL.Init.ProjectGettingWorkedOn.Areas.All; break;
                    }
                    break;
                case AL.Init.CutModes.frst:
                    Current.Gui.Recordings.Cuts.BtnCut.IsEnabled = true;
                    // Frst knows All, Cut and Errors; Chapter shows All.
                    switch (AL.Init.ProjectGettingWorkedOn.Areas.AreaWorkingOn)
                    {
                        case AreaWorkingOn.All: ListBox.ItemsSource = AL.Init.ProjectGettingWorkedOn.Areas.All; break;
                        case AreaWorkingOn.Cut: ListBox.ItemsSource = AL.Init.ProjectGettingWorkedOn.Areas.Cut; break;
                        // Errors already converted are filtered out, so after
                        // BtnConvertError_Click and a refresh they leave this view.
                        case AreaWorkingOn.Errors: ListBox.ItemsSource = AL.Init.ProjectGettingWorkedOn.Areas.Errors.Where(er => !er.IsConverted); break;
                        default: ListBox.ItemsSource = AL.Init.ProjectGettingWorkedOn.Areas.All; break;
                    }
                    break;
                default:
                    // Any other cut mode leaves the list empty and disables the Cut button.
                    Current.Gui.Recordings.Cuts.BtnCut.IsEnabled = false;
                    break;
            }
            // With no selection after rebinding the first row is selected; an existing selection
            // is scrolled into view instead.
            if (ListBox.SelectedItem == null)
            {
                ListBox.SelectedIndex = 0;
            }
            else
            {
                ListBox.ScrollIntoView(ListBox.SelectedItem);
            }
            
            // Each filter button gets whether it matches AreaWorkingOn, so the marked filter
            // follows the project state rather than the last click.
            DefinitionRadioAll.MarkIfTrue
            (
                AL.Init.ProjectGettingWorkedOn.Areas.AreaWorkingOn == AreaWorkingOn.All
            );
            DefinitionRadioCut.MarkIfTrue
            (
                AL.Init.ProjectGettingWorkedOn.Areas.AreaWorkingOn == AreaWorkingOn.Cut
            );
            DefinitionRadioChapter.MarkIfTrue
            (
                AL.Init.ProjectGettingWorkedOn.Areas.AreaWorkingOn == AreaWorkingOn.Chapter
            );
            DefinitionRadioError.MarkIfTrue
            (
                AL.Init.ProjectGettingWorkedOn.Areas.AreaWorkingOn == AreaWorkingOn.Errors
            );
        }

        /// <summary>
        /// Empties the list without looking at the project, in the same order as
        /// RefreshDefinitions.
        /// </summary>
        public void ClearDefinitionsList()
        {
            ListBox.ItemsSource = null;
            ListBox.Items.Clear();
        }

        void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ButtonBarRefresh();
        }

        /// <summary>
        /// Returns a new list of the selected rows, empty when nothing is selected, so callers can
        /// test Count; Cast throws if a selected item is not a BaseArea.
        /// </summary>
        List<BaseArea> GetSelectedBaseAreas()
        {
            if (ListBox.SelectedItems.Count > 0)
                return ListBox.SelectedItems.Cast<BaseArea>().ToList();
            else
                return new List<BaseArea>();
        }

        /// <summary>
        /// With no project all five buttons are disabled. Otherwise the chapter buttons depend on
        /// the filter and playback position, and Delete on the selection.
        /// </summary>
        public void ButtonBarRefresh()
        {
            if (AL.Init.ProjectGettingWorkedOn == null)
            {
                BtnDelete.IsEnabled = BtnAddChapterMan.IsEnabled = BtnAddChapterAuto.IsEnabled = BtnConvertError.IsEnabled = BtnCutPreview.IsEnabled = false;
                return;
            }
            BtnConvertError.IsEnabled = BtnCutPreview.IsEnabled = true;

            double? pos = AL.Init.ProjectGettingWorkedOn.PlaybackPosition;
            switch (AL.Init.ProjectGettingWorkedOn.Areas.AreaWorkingOn)
            {
                case AreaWorkingOn.All: 
                    // In the All view automatic chapters are blocked once the project has cuts,
                    // unless the mode is avisplit.
                    if(AL.Init.ProjectGettingWorkedOn.Cuts.Count > 0 && AL.Init.CutMode!=AL.Init.CutModes.avisplit)
                        BtnAddChapterAuto.IsEnabled = false;
                    else
                        BtnAddChapterAuto.IsEnabled = true;
                    // Manual chapters need a playback position outside every chapter, limits
                    // included. With a chapter 10..20 and position 20 the button is disabled here,
                    // while the strict test of the Chapter view below enables it.
                    if (pos != null && AL.Init.ProjectGettingWorkedOn.Chapters.FirstOrDefault
                        (ch => ch.LowerLimit <= pos && ch.UpperLimit >= pos) == null)
                        BtnAddChapterMan.IsEnabled = true;
                    else
                        BtnAddChapterMan.IsEnabled = false;
                    break;
                case AreaWorkingOn.Chapter: 
                    BtnAddChapterAuto.IsEnabled = false;
                    if (pos != null && AL.Init.ProjectGettingWorkedOn.Chapters.FirstOrDefault
                        (ch => ch.LowerLimit < pos && ch.UpperLimit > pos) == null)
                        BtnAddChapterMan.IsEnabled = true;
                    else
                        BtnAddChapterMan.IsEnabled = false;
                    break;
                case AreaWorkingOn.Cut: BtnAddChapterMan.IsEnabled = false; BtnAddChapterAuto.IsEnabled = false; break;
                case AreaWorkingOn.Errors: BtnAddChapterMan.IsEnabled = false; BtnAddChapterAuto.IsEnabled = false; break;
            }
            // Delete needs at least one selected row.
            BtnDelete.IsEnabled = GetSelectedBaseAreas().Count > 0;
            // The info row takes the remaining space only in frst mode and collapses to height 0
            // otherwise.
            RowInfoBox.Height = AL.Init.ProjectGettingWorkedOn != null && AL.Init.CutModes.frst == AL.Init.CutMode ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
        }


        /// <summary>
        /// Only the All and Cut filters start a preview; with any other filter checked the click
        /// does nothing.
        /// </summary>
        void BtnCutPreview_Click(object sender, RoutedEventArgs e)
        {
            if (DefinitionRadioAll.IsChecked == true)
                Current.Main.SwitchToVideoPreview(AreaWorkingOn.All);
            else if (DefinitionRadioCut.IsChecked == true)
                Current.Main.SwitchToVideoPreview(AreaWorkingOn.Cut);
        }

        /// <summary>
        /// Shows the progress image and disables the list while the errors are converted on this
        /// thread, then rebinds so the converted errors drop out of the Errors view.
        /// </summary>
        void BtnConvertError_Click(object sender, RoutedEventArgs e)
        {
            Current.Gui.Recordings.Convert.ConvertImageVisibilityWithRefresh = Visibility.Visible;
            Current.Gui.Recordings.List.IsEnabled = false;

            AL.Init.ProjectGettingWorkedOn.Errors.Convert();
            RefreshDefinitions();

            Current.Gui.Recordings.Convert.ConvertImageVisibilityWithRefresh = Visibility.Hidden;

            Current.Gui.Recordings.List.IsEnabled = true;
        }

        /// <summary>
        /// Adds a chapter around the player position with the selected category, renumbers the
        /// chapters and sets the preview marks to the new chapter's limits.
        /// </summary>
        public void BtnAddChapterMan_Click(object sender, RoutedEventArgs e)
        {
            bool edited = false;

            // Both marks first collapse onto the slider value before the chapter is built.
            Current.Main.VideoPreviewer.MarkIn = Current.Main.VideoPreviewer.Slider.Value;
            Current.Main.VideoPreviewer.MarkOut = Current.Main.VideoPreviewer.Slider.Value;

            // The chapter is centred on the player position, in seconds like the chapters. With
            // 10 s and a position of 60 the chapter spans 55..65.
            double delta = AppSettings.ChapterSeekDurationSec;
            double mpos = Current.Main.VideoPreviewer.MediaPlayer.Position;

            Chapter ch = new Chapter
                (mpos - (edited ? 0 : delta / 2), mpos + (edited ? 0 : delta / 2));
            
            // The selected category must be a string or null, or the cast throws; with nothing
            // selected the chapter keeps its default category.
            string categoryName = (string)Current.Main.CategoriesManagement.Categories.SelectedItem;
            if (categoryName != null)
                ch.CategoryName = categoryName;

            AL.Init.ProjectGettingWorkedOn.AddChapterAccordingToDefaults(ch, !edited);

            AL.Init.ProjectGettingWorkedOn.RenumberChapters();

            // The limits are read after AddChapterAccordingToDefaults and renumbering, so the
            // marks follow the chapter as added.
            Current.Main.VideoPreviewer.MarkIn = ch.LowerLimit;
            Current.Main.VideoPreviewer.MarkOut = ch.UpperLimit;

            Current.Gui.Recordings.Player.BtnPlayAreaMin.IsChecked = true;

            RefreshDefinitions();
        }

        /// <summary>
        /// Gets the index of the newly inserted chapter's in collection.
        /// </summary>
        /// <param name="chapter">The chapter.</param>
        /// <returns>Index of the newly inserted chapter</returns>
        int GetIndexForChapterToBeInserted(Chapter chapter)
        {
            // Asking for the index also assigns the current category to the chapter.
            chapter.Category = AL.Init.CurrentCategory;
            // FindIndex gives the first chapter starting at or after the new one: chapters
            // starting at 0, 30 and 60 with a new one at 45 give 2; a new one at 70 gives -1.
            return AL.Init.ProjectGettingWorkedOn.Chapters.FindIndex
                (ch => ch.LowerLimit >= chapter.LowerLimit);
        }

        /// <summary>
        /// Handles the Click event of the BtnAddChapterAuto control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        void BtnAddChapterAuto_Click(object sender, RoutedEventArgs e)
        {
            AL.Init.ProjectGettingWorkedOn.DialogNewChapterAutoConfirm();

            // After creation the chapter filter is marked and the chapters renumbered before the
            // list is rebound, so the rows show the new numbers; the main toolbar is refreshed
            // last.
            AL.Init.ProjectGettingWorkedOn.CreateChaptersAutomatically();

            Current.Gui.Recordings.List.DefinitionRadioChapter.MarkIfTrue();

            AL.Init.ProjectGettingWorkedOn.RenumberChapters();

            RefreshDefinitions();

            Current.Main.Tb_AfterOperationCommandRefresh();
        }

        /// <summary>
        /// Stops the current operation, clears the preview mark and pauses playback, then deletes
        /// the selected areas with the list disabled.
        /// </summary>
        void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            Current.OpenRecDef.OperationState = OperationState.IsNotOperating;
            Current.Main.VideoPreviewer.MarkPreviewMark = VideoContent.Nopreview;

            Current.Main.PauseVideo();
            Current.Gui.Recordings.List.IsEnabled = false;

            // The selection must be read before ClearDefinitionsList below, which empties the list
            // and with it the selection.
            AL.Init.ProjectGettingWorkedOn.DeleteAreas(GetSelectedBaseAreas());

            AL.Init.ProjectGettingWorkedOn.RenumberChapters();

            Current.Init.RequestRefreshBorderInfos();

            // The list is emptied and then rebound by RefreshDefinitions so no row refers to a
            // deleted area.
            Current.Main.Recordings.List.ClearDefinitionsList();
            Current.Main.Recordings.Convert.DummyConvert();
            Current.Main.Recordings.Check.CheckImageVisibility = Visibility.Hidden;

            RefreshDefinitions();

            Current.Gui.Recordings.List.IsEnabled = true;
        }

        /// <summary>
        /// Resets any horizontal scroll to the left edge and reapplies the saved vertical offset;
        /// does nothing while the list has no ScrollViewer.
        /// </summary>
        void RestoreDefListScrollPos()
        {
            ScrollViewer scrViewer = ListBox.GetFirstVisualChild<ScrollViewer>();

            if (scrViewer == null)
                return;

            if (scrViewer.ScrollableWidth > 0)
                scrViewer.ScrollToHorizontalOffset(0);

            scrViewer.ScrollToVerticalOffset(scrollPos);
        }

        /// <summary>
        /// Stores 0 when no ScrollViewer exists, so a later restore scrolls to the top.
        /// </summary>
        void SaveDefListScrollPos()
        {
            ScrollViewer scrViewer = ListBox.GetFirstVisualChild<ScrollViewer>();

            if (scrViewer == null)
                scrollPos = 0;
            else
                scrollPos = scrViewer.VerticalOffset;
        }

        /// <summary>
        /// The list shows the areas of the filter checked; false while no recording is selected.
        /// </summary>
        bool WorkOn(AreaWorkingOn area)
        {
            // Stores the area in the project before refreshing, because RefreshDefinitions picks
            // the rows from it; the filter handlers then adjust their images.
            if (AL.Init.ProjectGettingWorkedOn == null)
                return false;
            AL.Init.ProjectGettingWorkedOn.Areas.AreaWorkingOn = area;
            RefreshDefinitions();
            return true;
        }

        void DefinitionRadioAll_Checked(object sender, RoutedEventArgs e)
        {
            if (!WorkOn(AreaWorkingOn.All))
                return;
            DefAllImg.Opacity = 1;
            // The cut image is dimmed to 0.6 while the project has no cuts and fully opaque
            // otherwise.
            DefCutImg.Opacity = AL.Init.ProjectGettingWorkedOn.Cuts.Count == 0 ? 0.6 : 1;
            ButtonBarRefresh();
        }

        void DefinitionRadioCut_Checked(object sender, RoutedEventArgs e)
        {
            if (!WorkOn(AreaWorkingOn.Cut))
                return;
            // In the Cut view it is the All image that is dimmed while no cuts exist.
            DefAllImg.Opacity = AL.Init.ProjectGettingWorkedOn.Cuts.Count == 0 ? 0.6 : 1;
            DefCutImg.Opacity = 1;
            ButtonBarRefresh();
        }

        void DefinitionRadioChapter_Checked(object sender, RoutedEventArgs e)
        {
            if (!WorkOn(AreaWorkingOn.Chapter))
                return;
            // Avisplit builds the rule code once when none exists, enables the cut controls and
            // shows either the code or the script depending on ShowScript; frst resets the check
            // texts and settles a category and the skip length.
            switch (AL.Init.CutMode)
            {
                case AL.Init.CutModes.avisplit:
                    if (Current.Main.Recordings.Cuts.Code == null)
                    {
                        Current.Main.Recordings.Cuts.CodeGen();
                        AL.Init.RuleList = Current.Main.Recordings.Cuts.Code;
                    }
                    Current.Main.Recordings.Cuts.TabControlLeft.IsEnabled = true;
                    Current.Main.Recordings.Cuts.BtnCut.IsEnabled = true;
                    if (Current.Main.Recordings.Cuts.ShowScript)
                    {
                        Current.Main.Recordings.Cuts.Code.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Current.Main.Recordings.Cuts.Script.Visibility = Visibility.Visible;
                    }
                    break;
                case AL.Init.CutModes.frst:
                    Check.IsConvertedBool = AlTexts.Uncheck;
                    Check.IsConverted = AlTexts.No;
                    Check.Warnings = AlTexts.Uncheck;
                    Check.HasErrorIcons = AlTexts.Uncheck;

                    // Index -1 means no category is selected; selecting the first one gives
                    // BtnAddChapterMan_Click a category name to read.
                    if (Current.Main.CategoriesManagement.Categories.SelectedIndex == -1)
                        Current.Main.CategoriesManagement.Categories.SelectedIndex = 0;

                    int lastskip;
                    // LastSkip is stored as text. A value that does not parse as an integer, or
                    // parses to a number other than ChapterSeekDurationSec, is replaced by that
                    // setting: with "5" stored and a setting of 10 it becomes "10".
                    if (Int32.TryParse(AL.Init.ProjectGettingWorkedOn.General.LastSkip, out lastskip))
                    {
                        if (lastskip != AppSettings.ChapterSeekDurationSec)
                        {
                            AL.Init.ProjectGettingWorkedOn.General.LastSkip = AppSettings.ChapterSeekDurationSec.ToString();
                        }
                    }
                    else
                    {
                        AL.Init.ProjectGettingWorkedOn.General.LastSkip = AppSettings.ChapterSeekDurationSec.ToString();
                    }
                    break;
                default:
                    break;
            }
            DefCutImg.Opacity = AL.Init.ProjectGettingWorkedOn.Cuts.Count == 0 ? 0.6 : 1;
            ButtonBarRefresh();
            // The saved scroll offset is reapplied after the list was rebound.
            RestoreDefListScrollPos();
        }

        void DefinitionRadioError_Checked(object sender, RoutedEventArgs e)
        {
            if (!WorkOn(AreaWorkingOn.Errors))
                return;
            DefCutImg.Opacity = AL.Init.ProjectGettingWorkedOn.Cuts.Count == 0 ? 0.6 : 1;
            ButtonBarRefresh();
        }

        /// <summary>
        /// Selects exactly the rows whose indexes are in selectionIdxs and deselects all others,
        /// then drops the indexes. With indexes 1 and 3 on five rows, rows 1 and 3 end up selected
        /// and 0, 2 and 4 not; indexes past the last row have no effect.
        /// </summary>
        public void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (selectionIdxs == null)
                return;

            for (int i = 0; i < ListBox.Items.Count; i++)
                if (selectionIdxs.Contains(i))
                    ListBox.SelectedItems.Add(ListBox.Items[i]);
                else
                    ListBox.SelectedItems.Remove(ListBox.Items[i]);

            selectionIdxs = null;
        }

        /// <summary>
        /// Runs on every enable and disable of this control itself, reaching the list through
        /// Current, and scrolls it to the saved offset.
        /// </summary>
        void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == this)
                Current.Gui.Recordings.List.ListBox.GetFirstVisualChild<ScrollViewer>().ScrollToVerticalOffset(scrollPos);
        }

        /// <summary>
        /// Plus and minus only scroll to the neighbouring row and leave the selection as it is.
        /// With row 2 of five selected, plus scrolls to row 3 and minus to row 1; on row 4 plus
        /// stays on row 4, on row 0 minus stays on row 0.
        /// </summary>
        void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.OemPlus:
                    // Plus and minus move through the list only while the chapter filter is
                    // visible; otherwise plus adds a manual chapter inside the exception viewer.
                    // The row after the last is the last; an empty list has none.
                    if (DefinitionRadioChapter != null && DefinitionRadioChapter.Visibility==Visibility.Visible)
                        if (ListBox.Items.Count > 0 && GetSelectedBaseAreas().Count > 0)
                            ListBox.ScrollIntoView(ListBox.Items[Math.Min(ListBox.Items.IndexOf(GetSelectedBaseAreas()[0]) + 1, ListBox.Items.Count - 1)]);
                        else
                        {
                            if (ListBox.Items.Count == 0)
                                break;
                            // Without a selection plus selects the first row and scrolls to the
                            // second, or to the first when it is the only one.
                            ListBox.SelectedIndex = 0;
                            ListBox.ScrollIntoView(ListBox.Items[Math.Min(ListBox.Items.IndexOf(GetSelectedBaseAreas()[0]) + 1, ListBox.Items.Count - 1)]);
                        }
                    else
                        this.ExceptionViewer((e1) =>
                        {
                            BtnAddChapterMan_Click(sender, new RoutedEventArgs());
                        });
                    break;
                case Key.Delete:
                    // Delete follows the button's state, so it needs an open project and a
                    // selected row.
                    if (BtnDelete.IsEnabled == true)
                        BtnDelete_Click(sender, new RoutedEventArgs());
                    break;
                case Key.OemMinus:
                    if (DefinitionRadioChapter != null && DefinitionRadioChapter.Visibility == Visibility.Visible)
                        if (ListBox.Items.Count > 0 && GetSelectedBaseAreas().Count > 0)
                            ListBox.ScrollIntoView(ListBox.Items[Math.Max(ListBox.Items.IndexOf(GetSelectedBaseAreas()[0]) - 1, 0)]);
                        else
                        {
                            // Without a selection minus selects the last row and scrolls to the
                            // row above it (the first row above none).
                            if (ListBox.Items.Count == 0)
                                break;
                            // The last row becomes selected; with one row it scrolls to that row.
                            ListBox.SelectedIndex = ListBox.Items.Count - 1;
                            ListBox.ScrollIntoView(ListBox.Items[Math.Max(ListBox.SelectedIndex - 1, 0)]);
                        }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the same keys as UserControl_KeyUp for keys released inside the list, with the
        /// same results.
        /// </summary>
        void ListBox_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.OemPlus:
                    if (DefinitionRadioChapter != null && DefinitionRadioChapter.Visibility == Visibility.Visible)
                        if (ListBox.Items.Count > 0 && GetSelectedBaseAreas().Count > 0)
                        {
                            ListBox.ScrollIntoView(ListBox.Items[Math.Min(ListBox.Items.IndexOf(GetSelectedBaseAreas()[0]) + 1, ListBox.Items.Count - 1)]);
                        }
                        else
                        {
                            if (ListBox.Items.Count == 0)
                                break;
                            ListBox.SelectedIndex = 0;
                            // After selecting row 0 the next row is taken from SelectedIndex
                            // rather than by looking up the selection, which gives the same row.
                            ListBox.ScrollIntoView(ListBox.Items[Math.Min(ListBox.SelectedIndex + 1, ListBox.Items.Count - 1)]);
                        }
                    else
                        this.ExceptionViewer((e1) =>
                        {
                            BtnAddChapterMan_Click(sender, new RoutedEventArgs());
                        });
                    break;
                case Key.Delete:
                    // As in UserControl_KeyUp, Delete runs only while the Delete button is
                    // enabled.
                    if (BtnDelete.IsEnabled == true)
                        BtnDelete_Click(sender, new RoutedEventArgs());
                    break;
                case Key.OemMinus:
                    if (DefinitionRadioChapter != null && DefinitionRadioChapter.Visibility == Visibility.Visible)
                        if (ListBox.Items.Count > 0 && GetSelectedBaseAreas().Count > 0)
                            ListBox.ScrollIntoView(ListBox.Items[Math.Max(ListBox.Items.IndexOf(GetSelectedBaseAreas()[0]) - 1, 0)]);
                        else
                        {
                            if (ListBox.Items.Count == 0)
                                break;
                            // Without a selection minus selects the last row and scrolls to the
                            // row above it, or to the first row when only one exists.
                            ListBox.SelectedIndex = ListBox.Items.Count - 1;
                            ListBox.ScrollIntoView(ListBox.Items[Math.Max(ListBox.SelectedIndex - 1, 0)]);
                        }
                    break;
                default:
                    break;
            }
        }
    }
}
