/*
 * Tests the receiver protocol against a local receiver. Each test gets a new temporary folder
 * holding rec/a.ts and rec/b.ts, a receiver serving that folder with the description "Box 1", and
 * a MediaFileProtocol reaching it through the static Port. Dispose sets the port back and disposes
 * the receiver, then the folder. Eventually polls a condition, because ending a connection or
 * shutting the box down takes effect only after a while.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Net;
using StandIns.Receiver;
using TORBENIX.Conversion;
using Xunit;

namespace TORBENIX.Tests.Conversion
{
    public class MediaFileProtocolTests : IDisposable
    {
        private readonly TempFolder folder = new TempFolder();
        private readonly ReceiverStandIn receiver;
        private readonly MediaFileProtocol protocol = new MediaFileProtocol();

        public MediaFileProtocolTests()
        {
            Directory.CreateDirectory(folder.File("rec"));
            TsFile.Write(folder.File("rec/a.ts"), 2);
            TsFile.Write(folder.File("rec/b.ts"), 3, packets: 80);
            receiver = new ReceiverStandIn(folder.Path, description: "Box 1");
            MediaFileProtocol.Port = receiver.Port;
        }

        public void Dispose()
        {
            MediaFileProtocol.Port = 2376;
            receiver.Dispose();
            folder.Dispose();
        }

        [Fact]
        public void GetsARecordingLargerThanTenMebibytes()
        {
            // With 188-byte packets, 60000 make 11,280,000 bytes, above 10 MiB (10,485,760).
            TsFile.Write(folder.File("rec/big.ts"), 600, packets: 60000);
            protocol.ConnectToReceiver(IPAddress.Loopback, false);
            protocol.ReceiverIpList = new Dictionary<IPAddress, string> { { IPAddress.Loopback, "Box 1" } };
            var big = protocol.GetFolder(new List<string> { "rec" }).Single(e => e.Name == "big.ts");
            // The 12 MiB file is longer than the recording, so the byte comparison shows that the
            // copy replaces it whole.
            File.WriteAllBytes(folder.File("copy.ts"), new byte[12 * 1024 * 1024]); // an earlier, longer file at the destination

            Assert.Equal(MediaFileProtocol.Status.Ok, protocol.GetRecord(big.Id, folder.File("copy.ts")));

            Assert.Equal(File.ReadAllBytes(folder.File("rec/big.ts")), File.ReadAllBytes(folder.File("copy.ts")));
        }

        [Fact]
        public void PutsARecordingIntoTheListedFolder()
        {
            protocol.ConnectToReceiver(IPAddress.Loopback, false);
            protocol.ReceiverIpList = new Dictionary<IPAddress, string> { { IPAddress.Loopback, "Box 1" } };
            TsFile.Write(folder.File("new.film.ts"), 4, packets: 120);
            // Lists rec before the put, and the recording must arrive in that folder.
            protocol.GetFolder(new List<string> { "rec" });

            Assert.True(protocol.PutRecord(folder.File("new.film.ts")));

            // The stem's dot becomes an underscore on the receiver: new.film.ts is listed as
            // new_film.ts.
            var put = protocol.GetFolder(new List<string> { "rec" }).Single(e => e.Name == "new_film.ts");
            protocol.GetRecord(put.Id, folder.File("back.ts"));
            Assert.Equal(File.ReadAllBytes(folder.File("new.film.ts")), File.ReadAllBytes(folder.File("back.ts")));
        }

        [Fact]
        public void DeletesARecording()
        {
            protocol.ConnectToReceiver(IPAddress.Loopback, false);
            var a = protocol.GetFolder(new List<string> { "rec" }).Single(e => e.Name == "a.ts");

            Assert.True(protocol.DeleteRecord(a.Id));

            Assert.Equal(new[] { "b.ts" }, protocol.GetFolder(new List<string> { "rec" }).Select(e => e.Name));
        }

        [Fact]
        public void KeepsAliveEndsAndShutsTheReceiverDown()
        {
            protocol.ConnectToReceiver(IPAddress.Loopback, false);
            protocol.SendKeepAlive();
            Assert.Equal("Box 1", protocol.GetBoxDesc());

            protocol.EndConnection();
            Assert.True(Eventually(() => !IsConnected(protocol)));

            // The port is read before the shutdown, so the last check tests the same port.
            int port = receiver.Port;
            var second = new MediaFileProtocol();
            Assert.True(second.ConnectToReceiver(IPAddress.Loopback, false));
            second.ShutdownBox();
            Assert.True(Eventually(() => !MediaFileProtocol.TestConnection(IPAddress.Loopback, port)));
        }

        private static bool IsConnected(MediaFileProtocol p)
        {
            try { return p.IsConnected; }
            catch (System.Net.Sockets.SocketException) { return false; } // Mono's RemoteEndPoint, once the peer is gone
        }

        private static bool Eventually(Func<bool> condition)
        {
            // Checks up to 50 times, 100 ms apart, about five seconds. The final call counts a
            // condition that turns true at the last moment.
            for (int i = 0; i < 50 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }
    }
}
