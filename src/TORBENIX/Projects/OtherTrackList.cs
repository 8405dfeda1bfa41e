/*
 * A list of OtherTrack with lookup by PID, where Contains and Get go by the first match, and a
 * Clone that copies each element through its own Clone.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace TORBENIX.Projects {
    [Serializable]
    public class OtherTrackList : List<OtherTrack>, ICloneable {
        public bool Contains(long pid) {
            return this.FirstOrDefault(p => p.PID == pid) != null;
        }

        public OtherTrack Get(long pid) {
            return this.FirstOrDefault(p => p.PID == pid);
        }

        public object Clone() {
            OtherTrackList otr = new OtherTrackList();
            foreach (var ot in this) {
                otr.Add((OtherTrack)ot.Clone());
            }
            return otr;
        }
    }
}
