/*
 * Keeps the program's display texts as compile-time string constants: captions, messages, button
 * and option labels, one-sentence descriptions of the export choices, a file-dialog filter and the
 * path data of three icons, plus the culture of the texts, taken from the current UI culture when
 * the class is first used.
 */
using System.Globalization;

namespace TORBENIX.Properties
{
    /// <summary>
    /// The program's string table.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Ends in a question, so it suits a message box with a yes/no choice.
        /// </summary>
        internal const string PBox_deleteInvalid = "The project could not be opened. Do you want to delete it?";

        /// <summary>
        /// These are const, so their values are compiled into each place that reads them; another
        /// assembly reading one keeps the old text until it is rebuilt.
        /// </summary>
        internal const string Error = "Error";
        internal const string ErrNoBrowser = "No web browser could be started.";
        internal const string MboxMsgWarning = "Warning";
        internal const string UsingMediaFileNotFoundError = "A recording of the project could not be found.";
        internal const string QuickExport_DEV = "Export to the receiver";
        internal const string QuickExport_GEMA = "Recordings with a music track cannot be exported to the receiver.";
        internal const string QuickExport_WARN = "Export size";
        internal const string UcFinalize_BTN_startExportTechniport = "Export";
        internal const string UcFinalize_CB_deviceTechniport_useCompress = "Compress the recordings to fit the receiver's disk";
        internal const string UcFinalize_InfoExportDVD = "Writes the project as a DVD.";
        internal const string UcFinalize_InfoExportDVD1 = "Choose ISO, burn on disc, or both.";
        internal const string UcFinalize_InfoExportHddisk = "Writes the project as a Blu-ray disc.";
        internal const string UcFinalize_InfoExportM2TS = "Writes the cut recordings as M2TS files.";
        internal const string UcFinalize_InfoExportMPEGElement = "Writes the video and audio of the cut recordings as elementary streams.";
        internal const string UcFinalize_InfoExportMPEGPS = "Writes the cut recordings as MPEG program streams.";
        internal const string UcFinalize_InfoExportReWrite = "Writes or erases a rewritable disc.";
        internal const string UcFinalize_InfoExportRecode = "Encodes the cut recordings with a profile.";
        internal const string UcFinalize_InfoExportTS = "Writes the cut recordings as TS files.";
        internal const string UcFinalize_InfoExportTechnisat = "Exports the cut recordings to a Technisat receiver.";
        internal const string UcFinalize_LBI_itemTechnisat = "Technisat receiver";
        internal const string UcFinalize_LBL_TechniportDeviceIp = "Receiver in the network";
        internal const string UcFinalize_btnStart = "Start";
        internal const string UcFinalize_btnStop = "Stop";
        /// <summary>
        /// Uses the file-dialog filter form: the shown name, a bar, then the file pattern; any
        /// further filter would add another bar and another name-and-pattern pair.
        /// </summary>
        internal const string UcFinalize_dlgIsoFile = "ISO image (.iso)|*.iso";
        internal const string UcFinalize_expSize = "The export may not fit on the disc.";
        internal const string UcFinalize_ftTechnisat = "Technisat receiver";
        internal const string UcFinalize_titleSizeCalculation = "Size calculation";
        /// <summary>
        /// Caption, question and confirm-button text for a dialog about another running authoring
        /// program.
        /// </summary>
        internal const string UcFinalize_mboxTitleKillAppDialog = "Authoring";
        internal const string UcFinalize_mboxTextKillAppDialog = "Another authoring program is running. Stop it?";
        internal const string UcFinalize_mboxBtnKillAppDialog = "Stop it";
        /// <summary>
        /// Labels of the profile settings: a manual data rate and an entry for a new profile.
        /// </summary>
        internal const string UcProjects_ProfileSetting_DatarateMan = "Manual";
        internal const string UcProjects_ProfileSetting_NewItem = "New profile";
        internal const string UcProjects_ProfileSetting_Q195 = "Q195";

        /// <summary>
        /// The index file of a Technisat receiver's recordings folder: the receiver's own data,
        /// which is not held here.
        /// </summary>
        internal const string UcFinalize_Strings_TechnisatHoindex4x3 = "";

        /// <summary>
        /// Path geometries of the result icons.
        /// </summary>
        internal const string InfoIcon = "M8,0 A8,8 0 1 1 7.99,0 Z M7,7 H9 V13 H7 Z M7,3 H9 V5 H7 Z";
        /// <summary>
        /// WPF path markup on a 16-unit square, where M moves, L draws a line, H and V draw
        /// horizontal and vertical lines, and Z closes; here one closed outline forms the check
        /// mark.
        /// </summary>
        internal const string OkIcon = "M2,8 L6,12 L14,3 L15,4 L6,14 L1,9 Z";
        /// <summary>
        /// A triangle with corners (8,0), (16,15) and (0,15), with two small rectangles inside it;
        /// under the markup's default even-odd fill, those rectangles come out as holes.
        /// </summary>
        internal const string WarnIcon = "M8,0 L16,15 H0 Z M7,5 H9 V10 H7 Z M7,11 H9 V13 H7 Z";

        internal const string RecListRecMarkNone = "No recording selected.";
        /// <summary>
        /// Ends in an ellipsis, as a status text for work still in progress.
        /// </summary>
        internal const string StatusReadingMeta = "Reading the recordings' metadata...";
        internal const string MergeRecordings = "Merge recordings";
        internal const string MergeRecordingsDescription = "The selected recordings are joined into one new recording. Merge them?";

        /// <summary>
        /// The culture of the texts, which the program's threads take too.
        /// </summary>
        internal static CultureInfo Culture = CultureInfo.CurrentUICulture;
    }
}
