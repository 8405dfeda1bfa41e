/*
 * Holds a segment's position stamps, start time and first and last offsets together.
 */
using System.Collections.Generic;
using TORBENIX.Basics;

namespace Playback.Streams {
    struct SegmentInfo {
        /// <summary>
        /// This is a reference field: copies of the struct share one list, and default(SegmentInfo)
        /// leaves it null.
        /// </summary>
        public List<PositionStamp> Positions;
        public Timestamp StartTime;
        public long FirstOffset;
        public long LastOffset;
    }
}
