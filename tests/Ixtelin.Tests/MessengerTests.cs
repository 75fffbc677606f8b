/*
 * Checks that Messenger delivers a message only to registrations with the same message type and an
 * equal token.
 */
using System.Collections.Generic;
using Ixtelin.WPF.Library.MVVM.Messaging;
using Xunit;

namespace Ixtelin.Tests
{
    public class MessengerTests
    {
        [Fact]
        public void SendReachesOnlyRegistrationsOfThatTypeAndToken()
        {
            var messenger = new Messenger();
            var received = new List<string>();
            messenger.Register<NotificationMessage<int>>(this, "token", m => received.Add("token " + m.Content));
            messenger.Register<NotificationMessage<int>>(this, "other", m => received.Add("other " + m.Content));
            messenger.Register<NotificationMessage<int>>(this, m => received.Add("none " + m.Content));
            messenger.Register<NotificationMessage<long>>(this, "token", m => received.Add("long " + m.Content));

            // An int message with "token" reaches only the first registration; the long
            // registration has the same token but a different type.
            messenger.Send(new NotificationMessage<int>(1), "token");
            // Without a token the send uses null, which matches only the registration made without
            // a token, giving "none 2".
            messenger.Send(new NotificationMessage<int>(2));

            Assert.Equal(new[] { "token 1", "none 2" }, received);
        }
    }
}
