/*
 * Two SingleInstance objects share one unique name. The first attaches and listens; the second,
 * given a link, must pass the link to the first and call its own exit callback. The first's exit
 * callback throws, so the test fails if the first is ever treated as a duplicate. The wait for the
 * link is capped at 10 s.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace Client.Tests
{
    public class SingleInstanceTests
    {
        [Fact]
        public async Task SecondInstanceHandsItsLinkToTheFirstAndExits()
        {
            var name = "launcher-test-" + Guid.NewGuid();
            var received = new TaskCompletionSource<string>();
            var first = new SingleInstance(name, null, () => throw new InvalidOperationException("the first instance exited"));
            first.OnOtherInstanceStarted += link => received.TrySetResult(link);
            first.Attach();

            var secondExited = false;
            new SingleInstance(name, "link://1.2.3.4:27016", () => secondExited = true).Attach();

            Assert.True(secondExited);
            Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(10000)));
            Assert.Equal("link://1.2.3.4:27016", received.Task.Result);
        }
    }
}
