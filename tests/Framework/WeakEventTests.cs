using System;
using System.Runtime.CompilerServices;
using ObsaDex.ExtensibilityFramework.Composition;
using Xunit;

namespace Relay.Tests.Framework
{
    public class WeakEventTests
    {
        private int _calls;

        private void Count(object sender, EventArgs e) => _calls++;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddUnheldHandlers(WeakEvent plain, WeakEvent<EventArgs> generic)
        {
            plain.Add(new EventHandler(Count));
            generic.Add(new EventHandler<EventArgs>(Count));
        }

        [Fact]
        public void HandlersRunUntilCollectedAndCanBeRemoved()
        {
            var plain = new WeakEvent();
            var generic = new WeakEvent<EventArgs>();
            EventHandler held = Count;
            EventHandler<EventArgs> heldGeneric = Count;
            plain.Add(held);
            generic.Add(heldGeneric);

            plain.Raise(this, EventArgs.Empty);
            generic.Raise(this, EventArgs.Empty);
            Assert.Equal(2, _calls);

            plain.Remove(held);
            generic.Remove(heldGeneric);
            plain.Raise(this, EventArgs.Empty);
            generic.Raise(this, EventArgs.Empty);
            Assert.Equal(2, _calls);

            AddUnheldHandlers(plain, generic);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            plain.Raise(this, EventArgs.Empty);
            generic.Raise(this, EventArgs.Empty);
            Assert.Equal(2, _calls);
            GC.KeepAlive(held);
            GC.KeepAlive(heldGeneric);
        }
    }
}
