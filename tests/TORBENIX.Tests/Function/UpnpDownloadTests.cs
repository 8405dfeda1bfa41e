/*
 * Tests the UPnP download function against a one-request HTTP server on the loopback address.
 * Serve answers with a chosen Content-Length and holds back the second half of the body until a
 * gate is set. Download starts FunctionUpnpDownload through the task manager and, if asked, pauses
 * and resumes it while the rest is held back. It then checks the final status, the bytes written
 * to the target and the list of offsets the function returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Function;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class UpnpDownloadTests
    {
        /// <summary>
        /// Serves one request on 127.0.0.1 with the data: its first half, then, once gate is set,
        /// the rest.
        /// </summary>
        private static string Serve(byte[] data, long length, ManualResetEventSlim gate)
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint to
            // build the URL.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var request = new StringBuilder();
                    // The request is read byte by byte up to the blank line that ends the HTTP
                    // header; its content is not used.
                    while (!request.ToString().EndsWith("\r\n\r\n"))
                        request.Append((char)stream.ReadByte());
                    // Content-Length comes from the length argument, not data.Length, so a caller
                    // can announce more bytes than are sent.
                    var header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(header, 0, header.Length);
                    stream.Write(data, 0, data.Length / 2);
                    stream.Flush();
                    // The first half is already flushed, so the client shows progress while the
                    // rest waits here.
                    gate.Wait();
                    stream.Write(data, data.Length / 2, data.Length - data.Length / 2);
                }
                listener.Stop();
            });
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/rec.ts";
        }

        private static List<long> Download(byte[] data, string target, bool pause, long length = 0)
        {
            // A length of 0 means the served data's own size.
            length = length > 0 ? length : data.Length;
            // Without a pause the gate starts open and the whole body goes out at once.
            var gate = new ManualResetEventSlim(!pause);
            var download = new FunctionUpnpDownload();
            var ticket = TaskManager.Start("download", download, SchedulerPrio.CUSTOM_MID2, null, Serve(data, length, gate), target, length);
            if (pause)
            {
                // Progress above 0 shows the first half has arrived. Only then is the ticket
                // paused and the gate opened, and the paused ticket must not finish within a
                // second.
                Assert.True(SpinWait.SpinUntil(() => download.Progress() > 0, 10000));
                ticket.Pause();
                gate.Set();
                Assert.False(ticket.Wait(1000));
                ticket.Resume();
            }
            Assert.True(ticket.Wait(10000));
            // A download whose announced size matches the body must finish, and any other must
            // fail; in both cases the received bytes must equal the served data.
            Assert.Equal(length == data.Length ? TorbenixProcessStatus.Finished : TorbenixProcessStatus.Failed, ticket.Status);
            Assert.Equal(data, File.ReadAllBytes(target));
            // The function's return value is the list of byte offsets where continuity errors were
            // found; an empty list means none.
            return (List<long>)download.ReturnValue();
        }

        [Fact]
        public void DownloadArrivesWholeAndCleanAfterPauseAndResume()
        {
            using (var temp = new TempFolder())
            {
                TsFile.Write(temp.File("served.ts"), 2, 3, 200);
                Assert.Empty(Download(File.ReadAllBytes(temp.File("served.ts")), temp.File("rec.ts"), true));
            }
        }

        [Fact]
        public void MissingPacketIsReportedAsContinuityError()
        {
            using (var temp = new TempFolder())
            {
                TsFile.Write(temp.File("served.ts"), 2);
                var packets = File.ReadAllBytes(temp.File("served.ts")).ToList();
                // Removing the eleventh packet, at 10 × 188 = 1880 bytes, is expected to be
                // reported as one error at that offset.
                packets.RemoveRange(10 * 188, 188);
                Assert.Equal(new List<long> { 10 * 188 }, Download(packets.ToArray(), temp.File("rec.ts"), false));
            }
        }

        [Fact]
        public void DownloadEndingShortOfItsSizeIsAnError()
        {
            using (var temp = new TempFolder())
            {
                TsFile.Write(temp.File("served.ts"), 2);
                // The server announces 100 × 188 = 18800 bytes, which differs from what it sends,
                // so the helper expects the status Failed.
                Download(File.ReadAllBytes(temp.File("served.ts")), temp.File("rec.ts"), false, 100 * 188);
            }
        }
    }
}
