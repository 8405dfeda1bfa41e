/*
 * Holds a start timestamp together with the first and last PTS values.
 */
using System;

namespace Playback.Streams {
	internal class TimingState {
		public TORBENIX.Basics.Timestamp StartTimestamp;
		public Int64 FirstPts;
		public Int64 LastPts;
	}
}
