using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.GuiBasics;
using TORBENIX.Gui._2Recordings;
using TORBENIX.Projects;
using TORBENIX.Services;
using TORBENIX.TS;
using TORBENIX.Gui.GuiTemplates;

namespace TORBENIX.Gui._3Metadata
{
	public partial class MetadataBox
	{
		/// <summary>
		/// One candidate metadata set for a recording: where it came from, an internal name, the
		/// label shown as export name, and the metadata itself.
		/// </summary>
		private class MetaAlternative
		{
			public enum MetaDataSource { Default, TheMovieDb };
			public MetaDataSource _dataType = MetaDataSource.Default;
			public string _name = "default";
			public string _exportName = "Default (read only)";
		    public RecordingMetadata _recordingMetadata;
        }
		
        /// <summary>
        /// The recording the box shows (Context.Recording when it was loaded); none before.
        /// </summary>
        private VideoTrack mRecording;
        private List<MetaAlternative> metaAlternatives;

        public ListBoxData genreListBoxData = new ListBoxData();
        public ListBoxData actorsListBoxData = new ListBoxData();
        public ListBoxData directorsListBoxData = new ListBoxData();
        public string recName;
		public VideoTrack Recording
		{
			get { return mRecording; }
		}

		/// <summary>
		/// The metadata of the recording shown; a set of its own while none is, so that the
		/// constructor's placeholders are written into no recording.
		/// </summary>
		private MetadataInfo Info
		{
			get { return mRecording != null ? mRecording.RecordingMetadata.Info : new MetadataInfo(); }
		}

		public MetadataBox()																				// Initialisieren des MetadatenTextfeldes
		{
			InitializeComponent();

            Title.Text = App.language.Strings.get('c', 72);
			TB_resourceFile.Text = App.language.Strings.get('c', 74);

			TB_ExportName.Text = "the_movie_db: Der Pate 3";
			IMG_ExportNameWarning.Visibility = System.Windows.Visibility.Hidden;

			TB_fsk.Text = "16";
			TB_episode.Text = "12";
			TB_season.Text = "5";
			DP_PublishedDate.Text = "01.02.2000";
			TB_Comment.Text = "very good movie";
			star1.IsChecked = false;
			star2.IsChecked = false;
			star3.IsChecked = false;
			star4.IsChecked = true;
			star5.IsChecked = true;

			addGenreBtn.Content = App.language.Strings.get('c', 78);					// übersetz t die Button-Beschriftung
			addActorBtn.Content = App.language.Strings.get('c', 78);					// übersetz t die Button-Beschriftung
			addDirectorBtn.Content = App.language.Strings.get('c', 78);					// übersetz t die Button-Beschriftung

		}

		/// <summary>
		/// Returns the rating as the highest checked star, or 0 when none is checked. The star
		/// click handlers keep the checked stars contiguous from star1, so this equals the count of
		/// checked stars.
		/// </summary>
		private int highestCheckedRank()
		{
			if (star5.IsChecked == true) return 5;
			if (star4.IsChecked == true) return 4;
			if (star3.IsChecked == true) return 3;
			if (star2.IsChecked == true) return 2;
			if (star1.IsChecked == true) return 1;
			return 0;
		}

		/// <summary>
		/// Clears every star above currentStar. For example, 2 clears star3 to star5, and 0 would
		/// clear all five.
		/// </summary>
		private void uncheckHigherStars(int currentStar)
		{
			if (currentStar < 5) star5.IsChecked = false;
			if (currentStar < 4) star4.IsChecked = false;
			if (currentStar < 3) star3.IsChecked = false;
			if (currentStar < 2) star2.IsChecked = false;
			if (currentStar < 1) star1.IsChecked = false;
		}

		/// <summary>
		/// Checks currentStar and every star below it. For example, 3 checks star1 to star3.
		/// </summary>
		private void checkLowerStars(int currentStar)
		{
			if (currentStar >= 5) star5.IsChecked = true;
			if (currentStar >= 4) star4.IsChecked = true;
			if (currentStar >= 3) star3.IsChecked = true;
			if (currentStar >= 2) star2.IsChecked = true;
			if (currentStar >= 1) star1.IsChecked = true;
		}

		/// <summary>
		/// Acts only when the click leaves the star checked; unchecking a star leaves the others as
		/// they are. star1 has no lower star to check.
		/// </summary>
		private void star1_Click(object sender, RoutedEventArgs e)
		{
			if (star1.IsChecked == true)
				uncheckHigherStars(1);
		}

		private void star2_Click(object sender, RoutedEventArgs e)
		{
			if (star2.IsChecked == true)
			{
				uncheckHigherStars(2);
				checkLowerStars(2);
			}
		}

		private void star3_Click(object sender, RoutedEventArgs e)
		{
			if (star3.IsChecked == true)
			{
				uncheckHigherStars(3);
				checkLowerStars(3);
			}
		}

		private void star4_Click(object sender, RoutedEventArgs e)
		{
			if (star4.IsChecked == true)
			{
				uncheckHigherStars(4);
				checkLowerStars(4);
			}
		}

		/// <summary>
		/// star5 has no higher star to clear.
		/// </summary>
		private void star5_Click(object sender, RoutedEventArgs e)
		{
			if (star5.IsChecked == true)
				checkLowerStars(5);
		}

		/// <summary>
		/// Empty input is ignored, but whitespace-only text and duplicates are added as they are.
		/// </summary>
		private void addGenreBtn_Click(object sender, RoutedEventArgs e)
		{
			if (newGenre.Text.Length == 0) return;
			var fd = new FilterData {filterActive = false, text = newGenre.Text, ownerCollection = genreListBoxData.listItems };
			genreListBoxData.listItems.Add(fd);
			newGenre.Text = "";
		}

		private void addActorBtn_Click(object sender, RoutedEventArgs e)
		{
			if (newActor.Text.Length == 0) return;
			var fd = new FilterData { filterActive = false, text = newActor.Text, ownerCollection = actorsListBoxData.listItems };
			actorsListBoxData.listItems.Add(fd);
			newActor.Text = "";
		}

		private void addDirectorBtn_Click(object sender, RoutedEventArgs e)
		{
			if (newDirector.Text.Length == 0) return;
			var fd = new FilterData { filterActive = false, text = newDirector.Text, ownerCollection = directorsListBoxData.listItems };
			directorsListBoxData.listItems.Add(fd);
			newDirector.Text = "";
		}

		/// <summary>
		/// Toggles filterActive on every selected item, not just the one clicked. The refresh
		/// redraws the items so the new state shows.
		/// </summary>
		private void genreLB_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (genreLB.SelectedItems.Count == 0) return;
			for (int i = genreLB.SelectedItems.Count - 1; i >= 0; i--)
			{
				FilterData fd = ((FilterData)genreLB.SelectedItems[i]);
				fd.filterActive = !fd.filterActive;
			}
			genreLB.Items.Refresh();
		}

		private void actorsLB_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (actorsLB.SelectedItems.Count == 0) return;
			for (int i = actorsLB.SelectedItems.Count - 1; i >= 0; i--)
			{
				FilterData fd = ((FilterData)actorsLB.SelectedItems[i]);
				fd.filterActive = !fd.filterActive;
			}
			actorsLB.Items.Refresh();
		}

		private void directorsLB_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (directorsLB.SelectedItems.Count == 0) return;
			for (int i = directorsLB.SelectedItems.Count - 1; i >= 0; i--)
			{
				FilterData fd = ((FilterData)directorsLB.SelectedItems[i]);
				fd.filterActive = !fd.filterActive;
			}
			directorsLB.Items.Refresh();
		}

		/// <summary>
		/// Becoming visible reloads all fields from the selected recording. Hiding saves them into
		/// the recording. Tag holds the export name as of the last save, so a difference from Text
		/// is logged as unsaved changes.
		/// </summary>
		private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((sender as UserControl).IsVisible == true)
				LoadMetaFromCurRecording();
			else
			{
				Logger.dbgLog((bool)e.NewValue == false && (string)TB_ExportName.Tag != TB_ExportName.Text ? "# Metadata-Tab verlassen und es gab ungespeicherte Änderungen: speichern ###" : "# Metadata-Tab verlassen ###", true);
				SaveMetaToRecording();
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			InitMetaData();
		}

		/// <summary>
		/// Mirrors the title into the heading and sends this box behind its siblings at z-index
		/// -10.
		/// </summary>
		private void TB_epgTitle_TextChanged(object sender, TextChangedEventArgs e)
		{
			Panel.SetZIndex(TB_epgTitle, -10);
			Title.Text = TB_epgTitle.Text;
		}
		
		private void TB_resourceFile_MouseEnter(object sender, MouseEventArgs e)
		{
			if (SrcFileList.SelectedItem != null) IMGmanager.catchMouseCursor(TB_resourceFile, "<<");
		}

		private void TB_resourceFile_MouseLeave(object sender, MouseEventArgs e)
		{
			if (SrcFileList.SelectedItem != null) IMGmanager.releaseMouseCursor();
		}

		private void BTN_OpenSourceFolder_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (SrcFileList.SelectedItem != null) System.Diagnostics.Process.Start(System.IO.Directory.GetParent(((RecordingSource)SrcFileList.SelectedItem).fileName).ToString());
		}

		private void BTN_OpenSourceFolder_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Shows the picture of the recording's position that the preview took last.
		/// </summary>
		public void displayImg()
		{
			IMG_PreviewImage.Source = Context.CurrentPositionSnapshot;
		}

		/// <summary>
		/// Enter ends editing by disabling the box.
		/// </summary>
		private void TB_ExportName_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
				TB_ExportName.IsEnabled = false;
		}

		/// <summary>
		/// An empty export name shows the warning icon, raised to z-index 11 so it sits above the
		/// text box.
		/// </summary>
		private void TB_ExportName_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (TB_ExportName.Text.Length == 0)
			{
				IMG_ExportNameWarning.Visibility = System.Windows.Visibility.Visible;
				Panel.SetZIndex(IMG_ExportNameWarning, 11);
			}
			else
			{
				IMG_ExportNameWarning.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		private void TB_epgDescription_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
		{
		}

		/// <summary>
		/// Read-only boxes are not validated. Any non-digit, or a number beyond int range, resets
		/// the text to "0" with the caret after it. Setting Text re-enters this handler.
		/// </summary>
		private void TB_fsk_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (TB_fsk.IsReadOnly == true)
				return;
			string mText = TB_fsk.Text.Trim();
			if (mText.Length > 0)
			{
				foreach (char ch in mText)
				{
					if (ch < '0' || ch > '9')
					{
						TB_fsk.Text = "0";
						TB_fsk.Select(1, 0);
					}
				}
				int fsk;
				if (!int.TryParse(TB_fsk.Text, out fsk))
				{
					TB_fsk.Text = "0";
					TB_fsk.Select(1, 0);
				}
				Info.fSK = fsk;
			}
		}

		/// <summary>
		/// A non-digit clears the box. The outer call then stores the now-empty text as the
		/// episode.
		/// </summary>
		private void TB_episode_TextChanged(object sender, TextChangedEventArgs e)
		{
			string mText = TB_episode.Text.Trim();
			if (mText.Length > 0)
			{
				foreach (char ch in mText)
				{
					if (ch < '0' || ch > '9') TB_episode.Text = "";
				}
				Info.episode = TB_episode.Text;
			}
		}

		/// <summary>
		/// Same rule as the episode box: a non-digit clears the text and the empty string is
		/// stored.
		/// </summary>
		private void TB_season_TextChanged(object sender, TextChangedEventArgs e)
		{
			string mText = TB_season.Text.Trim();
			if (mText.Length > 0)
			{
				foreach (char ch in mText)
				{
					if (ch < '0' || ch > '9') TB_season.Text = "";
				}
				Info.season = TB_season.Text;
			}
		}

		private void SrcFileList_MouseEnter(object sender, MouseEventArgs e)
		{
			// The cursor hint is ">" when the combo's editable text equals string c/120, otherwise
			// "<<". The PART_EditableTextBox part exists because the ComboBox is editable.
			if (SrcFileList.SelectedItem != null)
				IMGmanager.catchMouseCursor(SrcFileList, ((TextBox)SrcFileList.Template.FindName("PART_EditableTextBox", SrcFileList)).Text == App.language.Strings.get('c', 120) ? ">" : "<<");
		}

		private void SrcFileList_MouseLeave(object sender, MouseEventArgs e)
		{
			if (SrcFileList.SelectedItem != null) IMGmanager.releaseMouseCursor();
		}

		/// <summary>
		/// The FSK is the number its box kept last. Nothing is saved while no recording is shown.
		/// Tag is set last, so it marks the export name as saved only after the update calls
		/// return.
		/// </summary>
		public void SaveMetaToRecording()
		{
			if (mRecording == null) return;
			mRecording.updateRecordingMetaData(TB_epgTitle.Text, TB_epgDescription.Text,
			Info.fSK, TB_episode.Text, TB_season.Text,
			DP_PublishedDate.SelectedDate, TB_Comment.Text, highestCheckedRank(), genreListBoxData, actorsListBoxData, directorsListBoxData);
			MetadataLayout.save_recordingColumnWidths();
			RecordingServiceProvider.recManager.recordingsMetadataUpdated();
			TB_ExportName.Tag = TB_ExportName.Text;
		}

        /// <summary>
        /// Another recording than the one shown starts at the first metadata set again; while
        /// none is selected, the fields stay as they are. Missing metadata is replaced with an
        /// empty set, so info is never null below.
        /// </summary>
        public void LoadMetaFromCurRecording()
        {
            if (mRecording != Context.Recording)
            {
                mRecording = Context.Recording;
                metaAlternatives = null;
                ExtDataIndex.Text = "1";
            }
            if (mRecording == null) return;
            if (mRecording.RecordingMetadata == null)
            {
                mRecording.RecordingMetadata = RecordingMetadata.EmptyMetadata();
            }

            var info = mRecording.RecordingMetadata.Info;
            actorsListBoxData.listItems.Clear();
            foreach (var actor in info.actors)
            {
                actorsListBoxData.listItems.Add(new FilterData() { itemExpanded = true, text = actor, ownerCollection = actorsListBoxData.listItems });
            }
            directorsListBoxData.listItems.Clear();
            foreach (var director in info.directors)
            {
                directorsListBoxData.listItems.Add(new FilterData() {itemExpanded = true, text = director, ownerCollection = directorsListBoxData.listItems});
            }
            genreListBoxData.listItems.Clear();

            // The genre list wins when it has entries; otherwise genres is used.
            var gl = info.genre.Count > 0 ? info.genre : info.genres;


                    foreach (var genre in gl)
            {
                genreListBoxData.listItems.Add(new FilterData() { itemExpanded = true, text = genre, ownerCollection = genreListBoxData.listItems });
            }


            TB_epgTitle.Text = info.title;
            TB_epgDescription.Text = info.description;
            TB_fsk.Text = info.fSK.ToString();
            TB_episode.Text = info.episode ?? string.Empty;
            TB_season.Text = info.season ?? string.Empty;
            DP_PublishedDate.Text = info.published.ToString();
            TB_Comment.Text = info.comment;

            // Rating 3, for example, checks star1 to star3 and leaves star4 and star5 unchecked.
            star1.IsChecked = false;
            star2.IsChecked = false;
            star3.IsChecked = false;
            star4.IsChecked = false;
            star5.IsChecked = false;
            star1.IsChecked = info.rating >= 1;
            star2.IsChecked = info.rating >= 2;
            star3.IsChecked = info.rating >= 3;
            star4.IsChecked = info.rating >= 4;
            star5.IsChecked = info.rating >= 5;

            // The lists are filled first and then bound to the list boxes.
            actorsLB.ItemsSource = actorsListBoxData.listItems;
            directorsLB.ItemsSource = directorsListBoxData.listItems;
            genreLB.ItemsSource = genreListBoxData.listItems;
            SrcFileList.ItemsSource = mRecording.sources;
            SrcFileList.Items.Refresh();
        }

		/// <summary>
		/// Reset: reinitialises the recording and reloads the fields. Clearing both Text and Tag
		/// leaves no unsaved export name. Without a recording shown there is none to reset.
		/// </summary>
		private void InitMetaData()
		{
			if (mRecording == null) return;
			mRecording.Initialize();
			LoadMetaFromCurRecording();
			TB_ExportName.Text = "";
			TB_ExportName.Tag = "";
		}

		private void newGenre_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Enter) return;
			addGenreBtn_Click(sender, e);
		}

		private void newActor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Enter) return;
			addActorBtn_Click(sender, e);
		}

		private void newDirector_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Enter) return;
			addDirectorBtn_Click(sender, e);
		}

		private void TB_epgDescription_TextChanged(object sender, TextChangedEventArgs e)
		{
			Info.description = TB_epgDescription.Text;
		}

		private void DP_PublishedDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			Info.published = DP_PublishedDate.SelectedDate;
		}

		private void TB_Comment_TextChanged(object sender, TextChangedEventArgs e)
		{
			Info.comment = TB_Comment.Text;
		}

		private void ExtDataPrev_Click(object sender, RoutedEventArgs e)
		{
			ApplyMetaAlternative(GetIndexOfMetaInGui() - 1);
		}

		private void ExtDataNext_Click(object sender, RoutedEventArgs e)
		{
			ApplyMetaAlternative(GetIndexOfMetaInGui() + 1);
		}

		/// <summary>
		/// Asks the online movie database for the movie or series that the search names; its
		/// candidates follow the recording's own metadata set, which is shown.
		/// </summary>
		private void ExtDataSearch_Click(object sender, RoutedEventArgs e)
		{
			var search = new SearchAltMeta { Owner = Window.GetWindow(this) };
			if (mRecording == null || search.ShowDialog() != true) return;
			mRecording.tmdbLoadMetaData(search.RB_series.IsChecked == true ? "serie" : "film", search.ResultName, search.ResultSeason, search.ResultEpisode);
			ApplyMetaAlternative(0);
			metaAlternatives = GetMetaAlternativeList();
			ExtDataIndex.Text = "1";
		}

		/// <summary>
		/// The box and the recording take the metadata set of that index; an index of no set is
		/// left out.
		/// </summary>
		private void ApplyMetaAlternative(int index)
		{
			if (mRecording == null) return;
			if (metaAlternatives == null) metaAlternatives = GetMetaAlternativeList();
			if (index < 0 || index >= metaAlternatives.Count) return;
			var alternative = metaAlternatives[index];
			mRecording.RecordingMetadata.Info = alternative._recordingMetadata.Info;
			LoadMetaFromCurRecording();
			TB_ExportName.Text = alternative._exportName;
			ExtDataIndex.Text = (index + 1).ToString();
		}

		// handles the List<> of metadata
		/// <summary>
		/// The recording's own metadata set.
		/// </summary>
		private MetaAlternative GetDefaultMeta()
		{
			return new MetaAlternative { _recordingMetadata = new RecordingMetadata { Info = mRecording.RecordingMetadata.Info } };
		}
        
		private int GetIndexOfMetaInGui()
		{
			int index;
		    return int.TryParse(ExtDataIndex.Text, out index) ? index - 1 : 0;
		}

        /// <summary>
        /// The recording's own metadata set first, then the candidates of its last lookup.
        /// </summary>
        private List<MetaAlternative> GetMetaAlternativeList()
        {
            var listOfMetadataSets = new List<MetaAlternative> { GetDefaultMeta() };
            foreach (var meta in mRecording.AlternativeMetadata)
                listOfMetadataSets.Add(new MetaAlternative { _dataType = MetaAlternative.MetaDataSource.TheMovieDb, _name = meta.Info.title,
                    _exportName = "the_movie_db: " + meta.Info.title, _recordingMetadata = meta });
		    return listOfMetadataSets;
        }
	}
}
