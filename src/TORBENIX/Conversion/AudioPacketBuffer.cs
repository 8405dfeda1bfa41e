/*
 * Public fields hold a cut area, a position value and a flag for the last written video frame, and
 * two private fields hold the first and last I-frame range values.
 */
using System;
using TORBENIX.TS;
using TORBENIX.Projects;
using TORBENIX.Basics;

namespace TORBENIX.Conversion {
	public class AudioPacketBuffer {
		public CutArea CutPoint;
		public Int64 PositionOfFirstUsefulAudio;
		public Boolean LastVideoFrameWritten;
		Int64 _rangeFirstIFrame;
		Int64 _rangeLastIFrame;

        public AudioPacketBuffer(CutArea cutPoint, VideoTrack track, TSreader reader)
        {
		}

		public void CalcNewInterval() {
		}
		
	}
}
