/*
 * Checks AppEventDispatcher's listener bookkeeping. Listeners are registered per event name, and a
 * dispatch reaches only the listeners of that name. A listener that drops itself during a dispatch
 * must not stop the other listeners of that same dispatch.
 */
using System.Collections.Generic;
using Client.Control;
using Xunit;

namespace Client.Tests
{
    public class EventDispatcherTests
    {
        [Fact]
        public void DispatchReachesEachListenerOnceUntilDropped()
        {
            var dispatcher = new AppEventDispatcher();
            var received = new List<object>();
            EventDispatcher.EventDispatcherDelegate listener = received.Add;
            dispatcher.AddListener("openserverprofile", listener);
            // The same delegate is added twice, yet the assert expects a single "a", so a
            // duplicate registration must not double the delivery.
            dispatcher.AddListener("openserverprofile", listener);

            dispatcher.Dispatch("openserverprofile", "a");
            // No listener is registered under this name, so this dispatch must reach nobody and
            // add nothing.
            dispatcher.Dispatch("tofront", "ignored");
            dispatcher.DropListener("openserverprofile", listener);
            dispatcher.Dispatch("openserverprofile", "b");

            Assert.Equal(new object[] { "a" }, received);
        }

        [Fact]
        public void AListenerThatDropsItselfLetsTheOthersRun()
        {
            var dispatcher = new AppEventDispatcher();
            var received = new List<object>();
            EventDispatcher.EventDispatcherDelegate once = null;
            // once is declared as null first and assigned afterwards, so that the lambda can name
            // itself when it removes its own registration mid-dispatch.
            once = evt => dispatcher.DropListener("tofront", once);
            dispatcher.AddListener("tofront", once);
            dispatcher.AddListener("tofront", received.Add);

            dispatcher.Dispatch("tofront", true);

            Assert.Equal(new object[] { true }, received);
        }
    }
}
