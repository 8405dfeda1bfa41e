/*
 * Compresses a recording folder into a destination folder, down to a target size in MB.
 * ReadParameter builds the device handling on the source folder. TracksRun replaces the per-track
 * loop of the base class, so TrackSetup, TrackRun and TrackDone are not called and _progress is
 * not advanced. Only the device name "Technisat" is handled, through a DvdCompressor whose result
 * becomes the return value.
 */
using System;
using TORBENIX.Conversion;
using TORBENIX.Basics;
using TORBENIX.Projects;

namespace TORBENIX.Function
{
    internal class FunctionCompressDvd : FunctionBase
    {
        private string _srcFolder;

        private string _destFolder;

        private int _compressSize;

        private bool _compressResult;

        /// <summary>
        /// All three entries must exist with exactly these types. A missing entry or a failed cast
        /// throws, and Start records it as the status text.
        /// </summary>
        protected override bool ReadParameter(params object[] parameter)
        {
            // Parameter einlesen
            // 0 == Pfad zum Quell-Ordner
            this._srcFolder = (string)parameter[0];

            // 1 == Pfad zum Ziel-Ordner
            this._destFolder = (string)parameter[1];

            // 2 == Komimiere auf (in MB)
            this._compressSize = (int)parameter[2];

            // DevideHandle vom Quell-Ordner erzeugen
            this._handling = new DeviceHandling(VideoInterface.GetInstance().DeviceType, this._srcFolder, null);

            return true;
        }

        protected override bool TracksRun(VideoTrackList tracks)
        {
            // Any other device name returns false, which Start turns into the status Failed.
            switch (this._handling.DeviceName)
            {
                case "Technisat":

                    // Komprimierung durchführen
                    SplitterInputTechnisatDmFiles._checkArea = this._compressSize;

                    this.DoCompressDvd();

                    break;

                default:

                    return false;
            }

            return this._compressResult;
        }

        public FunctionCompressDvd()
        {
        }

        private void DoCompressDvd()
        {
            switch (this._handling.DeviceName)
            {
                case "Technisat":

                    DvdCompressor compressor = new DvdCompressor(this._handling, this._srcFolder, this._destFolder);

                    this._compressResult = compressor.CompressFolderTo(this._compressSize);

                    // Technisat-Konstante zurücksetzen
                    SplitterInputTechnisatDmFiles._checkArea = 64;

                    break;
            }
        }
    }
}
