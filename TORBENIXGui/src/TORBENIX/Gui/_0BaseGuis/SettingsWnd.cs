/*
 * Settings dialog for decoder choices and working folders. The constructor fills six combo boxes
 * with names of installed DirectShow decoder filters, one box per media subtype, by passing each
 * subtype and a matching Add method to AddDecoders. It then loads five folder paths from
 * ProgramPreferences and ProjectPreferences into text boxes and private fields. Window_Loaded
 * opens the tab chosen by startpage. The OK button writes the text boxes back to both preference
 * objects, saves them and closes the dialog.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DirectShowLib;
using TORBENIX.Basics;

namespace TORBENIX.Gui._0BaseGuis
{
    public partial class SettingsWnd : System.Windows.Window
    {
        /// <summary>
        /// Window_Loaded turns these values into tab indexes: Misc opens tab 0 and Path opens tab
        /// 1.
        /// </summary>
        public enum STARTPAGES
        {
            Misc,
            Path
        }

        /// <summary>
        /// Path is the page shown unless the caller picks another start page before the window
        /// opens.
        /// </summary>
        public STARTPAGES startpage = STARTPAGES.Path;
        private DataTable _devicesTable;
        private DataTable _manufacturerTable;
        private string _lastSearch = "";

        /// <summary>
        /// These copies of the folder values are set from preferences at construction and again
        /// from the text boxes on OK.
        /// </summary>
        private string outputPath;
        private string projectPath;
        private string tempPath;
        private string authPath;
        private string tempAuthPath;

        public SettingsWnd()
        {
            InitializeComponent();

            // This must run after InitializeComponent, which creates the combo boxes that the Add
            // methods fill.
            AddDecoders(MediaSubType.HEVC, AddH265VideoDecoder);
            AddDecoders(MediaSubType.H264, AddH264VideoDecoder);
            AddDecoders(MediaSubType.Mpeg2Video, AddPalVideoDecoder);
            AddDecoders(MediaSubType.DolbyAC3, AddAc3AudioDecoder);
            AddDecoders(MediaSubType.MPEG1Audio, AddMpegAudioDecoder);
            AddDecoders(MediaSubType.AAC, AddAacAudioDecoder);

            // The project folder comes from ProjectPreferences, while the other four folders come
            // from ProgramPreferences.
            ProgramPreferences preferences = new ProgramPreferences();
            TB_outputPath.Text = outputPath = preferences.OutputFolder;
            TB_projectPath.Text = projectPath = new ProjectPreferences().BaseFolder;
            TB_tempPath.Text = tempPath = preferences.TempFolder;
            TB_authPath.Text = authPath = preferences.AuthoringFolder;
            TB_tempAuthPath.Text = tempAuthPath = preferences.TempAuthoringFolder;
        }

        /// <summary>
        /// Lists the DirectShow filters registered for the media subtype.
        /// </summary>
        private static void AddDecoders(string mediaSubType, Action<string> add)
        {
            // The add delegate runs once per registered filter, in enumeration order. If two H264
            // filters are installed, CB_DSVD_H264 gets two entries.
            foreach (DsDevice filter in DsDevice.GetDecodersOf(mediaSubType))
                add(filter.Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any value other than Misc also selects index 1.
            TC_pages.SelectedIndex = startpage == STARTPAGES.Misc ? 0 : 1;
        }

        /// <summary>
        /// Stores the folders in the program's configuration.
        /// </summary>
        private void BTN_ok_Click(object sender, RoutedEventArgs e)
        {
            // The four text box values overwrite this instance's folders before Save persists
            // them. The text is stored without any check.
            ProgramPreferences preferences = new ProgramPreferences();
            preferences.OutputFolder = outputPath = TB_outputPath.Text;
            preferences.TempFolder = tempPath = TB_tempPath.Text;
            preferences.AuthoringFolder = authPath = TB_authPath.Text;
            preferences.TempAuthoringFolder = tempAuthPath = TB_tempAuthPath.Text;
            preferences.Save();

            ProjectPreferences projects = new ProjectPreferences();
            projects.BaseFolder = projectPath = TB_projectPath.Text;
            projects.Save();
            // On a window opened with ShowDialog, setting this closes it with a true result. If
            // either Save throws, this line is never reached and the dialog stays open.
            DialogResult = true;
        }

        private void BTN_proxy_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks this handler until the proxy window closes. Setting Owner ties
            // that window to this dialog.
            new ProxyWnd { Owner = this }.ShowDialog();
        }

        #region miscellaneous

        /// <summary>
        /// Each Add method appends without checking for an existing entry, so adding one filter
        /// name twice lists it twice. Every combo box keeps names in the order they arrive.
        /// </summary>
        private void AddH265VideoDecoder(string filterName)
        {
            CB_DSVD_H265.Items.Add(filterName);
        }

        private void AddH264VideoDecoder(string filterName)
        {
            CB_DSVD_H264.Items.Add(filterName);
        }

        private void AddPalVideoDecoder(string filterName)
        {
            // This list holds decoders for the SD video format.
            CB_DSVD_PAL.Items.Add(filterName);
        }

        private void AddAc3AudioDecoder(string filterName)
        {
            CB_DSAD_AC3.Items.Add(filterName);
        }

        private void AddMpegAudioDecoder(string filterName)
        {
            CB_DSAD_MPEG.Items.Add(filterName);
        }

        private void AddAacAudioDecoder(string filterName)
        {
            CB_DSAD_AAC.Items.Add(filterName);
        }

        #endregion
    }
}
