/*
 * Checks that WeakEvent and WeakEvent<EventArgs> run handlers while their target lives and stop
 * once it is collected, that handlers can be removed, and that a handler may remove itself during
 * Raise. Every handler increments the shared _calls field, and xUnit creates a new instance for
 * each test, so the count starts at zero each time.
 */
using System;
using System.Threading;
using ObsaDex.ExtensibilityFramework.Composition;
using Xunit;

namespace Relay.Tests.Framework
{
    public class WeakEventTests
    {
        private int _calls;

        private void Count(object sender, EventArgs e) => _calls++;

        private class Subscriber
        {
            private readonly WeakEventTests _owner;

            public Subscriber(WeakEventTests owner) => _owner = owner;

            public void Count(object sender, EventArgs e) => _owner._calls++;
        }

        /// <summary>
        /// The only strong reference to the subscriber lives in this frame, so once the method
        /// returns only the weak events refer to it.
        /// </summary>
        private void AddHandlersOfASubscriberThatGoes(WeakEvent plain, WeakEvent<EventArgs> generic)
        {
            var subscriber = new Subscriber(this);
            plain.Add(subscriber.Count);
            generic.Add(subscriber.Count);
        }

        /// <summary>
        /// Collects, runs finalizers, then collects again, so objects released by finalizers are
        /// also reclaimed before the events are raised.
        /// </summary>
        private static void Collect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        [Fact]
        public void HandlersRunUntilTheirTargetIsCollectedAndCanBeRemoved()
        {
            var plain = new WeakEvent();
            var generic = new WeakEvent<EventArgs>();
            // These handlers target the test object itself, which stays reachable, so collection
            // must not drop them.
            plain.Add(Count);
            generic.Add(Count);

            Collect();
            plain.Raise(this, EventArgs.Empty);
            generic.Raise(this, EventArgs.Empty);
            // Each event calls Count once after the collection, so 0 + 1 + 1 = 2.
            Assert.Equal(2, _calls);

            plain.Remove(Count);
            generic.Remove(Count);
            plain.Raise(this, EventArgs.Empty);
            generic.Raise(this, EventArgs.Empty);
            Assert.Equal(2, _calls);

            // On a thread of its own, so that no stack keeps the subscriber.
            var adding = new Thread(() => AddHandlersOfASubscriberThatGoes(plain, generic));
            adding.Start();
            adding.Join();
            Collect();
            plain.Raise(this, EventArgs.Empty);
            generic.Raise(this, EventArgs.Empty);
            // The subscriber has been collected, so its handlers no longer run and the count stays
            // at 2.
            Assert.Equal(2, _calls);
        }

        [Fact]
        public void AHandlerMayRemoveItselfWhileTheEventIsRaised()
        {
            var plain = new WeakEvent();
            EventHandler once = null;
            once = (sender, e) => { _calls++; plain.Remove(once); };
            plain.Add(once);
            plain.Add(Count);

            // The first raise runs once and then Count, which gives 2, so removing once during the
            // raise doesn't skip the handler after it. The second raise runs only Count, which
            // gives 3.
            plain.Raise(this, EventArgs.Empty);
            Assert.Equal(2, _calls);
            plain.Raise(this, EventArgs.Empty);
            Assert.Equal(3, _calls);
        }
    }
}
