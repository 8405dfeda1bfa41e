/*
 * Collects a quick export's settings from this window's controls and stores them in the saved
 * quick export list. The constructor fills the recode profile box, and SetDialogMode selects the
 * options page. Save_Click checks the input, builds a QuickExportSetting and writes the whole list
 * back, replacing any entry with the same name. It then refreshes the main window's list and
 * closes.
 */
using System;
using System.Linq;
using System.Windows;
using TORBENIX.Function;

namespace TORBENIX.Gui._0BaseGuis._1TSDialogs
{
    public enum DlgMode
    {
        Options
    }

    /// <summary>
    /// Sets up a quick export and saves it among the quick exports (SaveQuickExport), which the
    /// main window lists to run.
    /// </summary>
    public partial class QuickExport : Window
    {
        /// <summary>
        /// The quick export opened from the menus step, whose menu settings a disc export reads.
        /// </summary>
        public QuickExport FromMenu;

        public QuickExport()
        {
            InitializeComponent();
            CB_RecodeProfile.ItemsSource = SettingsManagerRecode.RecodeSettingsDict.Keys.ToList();
        }

        public DlgMode Mode { get; private set; }

        public void SetDialogMode(DlgMode mode)
        {
            Mode = mode;
            LBI_Options.IsSelected = mode == DlgMode.Options;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            long splitMb;
            // Three checks: the name must hold more than whitespace, a disc type must be chosen,
            // and the split size must parse as a whole number. If any fails, a warning is shown
            // and the window stays open.
            if (TB_Name.Text.Trim().Length == 0 || CbDisc.SelectedItem == null || !long.TryParse(TB_SplitMb.Text, out splitMb))
            {
                TORBENIX.GuiBasics.Dialog.Show(TORBENIX.GuiBasics.Dialog.DialogType.INVALID_DATA);
                return;
            }
            // SplitSize is kept in bytes, so an entry of 4000 gives 4000 * 1024 * 1024 =
            // 4,194,304,000. Both compress flags come from the same box. RecodeProf is null when
            // no profile is selected.
            var setting = new QuickExportSetting
            {
                NameExport = TB_Name.Text.Trim(),
                Type = CbDisc.SelectedItem.ToString(),
                CreateIso = CB_Iso.IsChecked == true,
                WriteDisk = CB_Write.IsChecked == true,
                UseTrueCover = CB_NoMenus.IsChecked == true,
                UseCompressSd = CB_Compress.IsChecked == true,
                UseCompressHd = CB_Compress.IsChecked == true,
                MpegPsAsMp4Only = CB_Mp4Only.IsChecked == true,
                SplitSize = splitMb * 1024 * 1024,
                RecodeProf = (string)CB_RecodeProfile.SelectedItem
            };
            // Leaving out the entry with the same trimmed name makes saving a name again replace
            // it, with the new setting moved to the end of the list.
            var list = SaveQuickExport.Load().Where(q => q.NameExport != setting.NameExport).ToList();
            list.Add(setting);
            SaveQuickExport.Save(list);
            Session.Instance.MainWindow.RefreshQuickExportList();
            Close();
        }
    }
}
