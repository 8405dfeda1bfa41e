/*
 * The constructor does all the work. It joins the input files through Ffmpeg.Concat with "-f dvd",
 * keeps the returned text, and records the output file's size.
 */
using System;
using System.Runtime.InteropServices;  // DllImport
using System.Collections.Generic;

namespace TORBENIX.Conversion{
	public class MuxMpeg_FFmpeg
	{
		private String _lastLine;
		private Int64 _bytesDone;
		private TORBENIX.Basics.IProgress _progress;
		private Int32 _curTitle;
		private Int32 _maxTitle;

		public MuxMpeg_FFmpeg(List<string> filenames, string outputPath, TORBENIX.Basics.IProgress progress, int curTitle, int maxTitle)
		{
			_progress = progress;
			_curTitle = curTitle;
			_maxTitle = maxTitle;
			_lastLine = TORBENIX.Player.Ffmpeg.Concat(filenames, "-f dvd", outputPath);
			_bytesDone = new System.IO.FileInfo(outputPath).Length;
			// Progress is curTitle/maxTitle in double arithmetic; 3 of 4 gives 0.75.
			if (_progress != null)
				_progress.Progress = (double)_curTitle / _maxTitle;
		}
	}
}
