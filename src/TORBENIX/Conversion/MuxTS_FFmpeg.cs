/*
 * The constructor does all the work. It joins the input files into an MPEG-TS output through
 * Ffmpeg.Concat with "-f mpegts", keeps the returned text, and records the output file's size.
 */
using System;
using System.Runtime.InteropServices;  // DllImport
using System.Collections.Generic;

namespace TORBENIX.Conversion
{
    public class MuxTS_FFmpeg
    {
        private string _lastLine;
        private long _bytesDone;
        private TORBENIX.Basics.IProgress _progress;
        private int _curTitle;
        private int _maxTitle;

        public MuxTS_FFmpeg(List<string> filenames, string outputPath, TORBENIX.Basics.IProgress progress, int curTitle, int maxTitle)
        {
            _progress = progress;
            _curTitle = curTitle;
            _maxTitle = maxTitle;
            _lastLine = TORBENIX.Player.Ffmpeg.Concat(filenames, "-f mpegts", outputPath);
            // FileInfo.Length throws FileNotFoundException if the output file does not exist.
            _bytesDone = new System.IO.FileInfo(outputPath).Length;
            // 1 of 4 gives 0.25; maxTitle 0 gives infinity, or NaN when curTitle is also 0.
            if (_progress != null)
                _progress.Progress = (double)_curTitle / _maxTitle;
        }
    }
}
