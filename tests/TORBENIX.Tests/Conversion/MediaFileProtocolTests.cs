using System;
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
            System.IO.Directory.CreateDirectory(folder.File("rec"));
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
        public void ConnectsToTheReceiverAndReadsItsDescription()
        {
            Assert.True(protocol.ContectToReceiver(IPAddress.Loopback, false));
            Assert.True(protocol.IsConnected);
            Assert.Equal("Box 1", protocol.GetBoxDesc());
        }
    }
}
