using System.Collections.Generic;
using TORBENIX.TS;

namespace TORBENIX.ControlLogic
{
    /// <summary>
    /// Checks the PES packets of one PID: each packet that starts a unit must start a PES
    /// (00 00 01).
    /// </summary>
    public class PesErrorCheck
    {
        public int Errors { get; private set; }

        /// <returns>false when the packet is in error</returns>
        public bool Check(byte[] packet, int payloadStart)
        {
            bool unitStart = (packet[1] & 0x40) != 0;
            if (!unitStart || payloadStart + 3 > TSreader.PacketSize)
                return true;
            if (packet[payloadStart] == 0 && packet[payloadStart + 1] == 0 && packet[payloadStart + 2] == 1)
                return true;
            Errors++;
            return false;
        }
    }

    /// <summary>
    /// Watches one audio PID for silence: a packet whose audio bytes are all zero is silent.
    /// </summary>
    public class AudioCheckSilence
    {
        public long SilentPackets { get; private set; }
        public long Packets { get; private set; }

        public bool IsSilent
        {
            get { return Packets > 0 && SilentPackets == Packets; }
        }

        public void Check(byte[] packet, int payloadStart)
        {
            int start = payloadStart;
            if ((packet[1] & 0x40) != 0 && start + 9 < TSreader.PacketSize && packet[start] == 0 && packet[start + 1] == 0 && packet[start + 2] == 1)
                start += 9 + packet[start + 8];
            if (start >= TSreader.PacketSize)
                return;
            Packets++;
            for (int i = start; i < TSreader.PacketSize; i++)
                if (packet[i] != 0)
                    return;
            SilentPackets++;
        }
    }

    /// <summary>
    /// The byte positions of the packets in error, and their PIDs.
    /// </summary>
    public class ErrorScan
    {
        public List<long> Positions { get; } = new List<long>();
        public List<long> Pids { get; } = new List<long>();

        public void Add(long position, long pid)
        {
            Positions.Add(position);
            if (!Pids.Contains(pid))
                Pids.Add(pid);
        }
    }
}
