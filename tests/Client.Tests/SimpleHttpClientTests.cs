/*
 * Tests SimpleHttpClient against LocalHttpServer. DownloadString sends the given headers and
 * returns the body, DownloadFile writes the bytes to a path and reports progress, and a 404 answer
 * makes DownloadFile throw.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Client.Remote;
using Xunit;

namespace Client.Tests
{
    public class SimpleHttpClientTests
    {
        private class SumProgress : IProgress<long>
        {
            /// <summary>
            /// Sums every reported value, so the test passes only if the reports are byte
            /// increments that add up to the length, not running totals.
            /// </summary>
            public long Total;

            public void Report(long value) => Total += value;
        }

        [Fact]
        public async Task DownloadStringSendsHeadersAndReturnsBody()
        {
            using (var server = new LocalHttpServer(path => path == "/text" ? "hello" : null))
            {
                var body = await new SimpleHttpClient().DownloadString(server.Url + "/text", new System.Collections.Generic.Dictionary<string, string> { { "x-test", "1" } });

                Assert.Equal("hello", body);
                Assert.Equal("1", server.Requests.Single().Headers["x-test"]);
            }
        }

        [Fact]
        public async Task DownloadFileWritesBytesAndReportsTotal()
        {
            // ASCII characters are one UTF-8 byte each, so content.Length equals the byte count
            // the progress must reach.
            var content = new string('x', 200000);
            var file = Path.GetTempFileName();
            using (var server = new LocalHttpServer(path => content))
            {
                var progress = new SumProgress();
                await new SimpleHttpClient().DownloadFile(server.Url + "/file", file, progress);

                // The server sends the body as UTF-8, so the file must hold exactly those bytes.
                Assert.Equal(Encoding.UTF8.GetBytes(content), File.ReadAllBytes(file));
                Assert.Equal(content.Length, progress.Total);
            }
            File.Delete(file);
        }

        [Fact]
        public async Task DownloadFileFailsOnErrorStatus()
        {
            using (var server = new LocalHttpServer(path => null))
            using (var stream = new MemoryStream())
            {
                // This overload writes to a stream. The server's 404 must surface as an exception,
                // not as an empty stream.
                await Assert.ThrowsAnyAsync<Exception>(() => new SimpleHttpClient().DownloadFile(server.Url + "/missing", stream));
            }
        }
    }
}
