using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TORBENIX.Gui._0BaseGuis
{
    public partial class SettingsWnd : System.Windows.Window
    {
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

        private string outputPath;
        private string projectPath;
        private string tempPath;
        private string authPath;
        private string tempAuthPath;

        public SettingsWnd()
        {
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
