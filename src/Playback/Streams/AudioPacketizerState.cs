/*
 * Holds an audio packetizer together with the last audio PTS value.
 */
using System;

namespace Playback.Streams {
	internal class AudioPacketizerState {
		public TORBENIX.TS.AudioPacketizer Packetizer;
		public Int64 LastAudioPts;
	}
}
