/*
 * Routes messages to registered callbacks by exact message type and token, and calls them
 * synchronously on the sending thread. Register adds an entry to one list under a lock. Send takes
 * a snapshot of the matching entries under the same lock, then invokes them in registration order.
 * Default gives one shared instance, while separately constructed instances keep separate lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtelin.WPF.Library.MVVM.Messaging
{
    /// <summary>
    /// Delivers messages to the actions registered for exactly that message type and token, on
    /// the sender's thread.
    /// </summary>
    public class Messenger
    {
        private static readonly Messenger _default = new Messenger();

        private readonly List<Registration> _registrations = new List<Registration>();

        public static Messenger Default
        {
            get { return Messenger._default; }
        }

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            // A null token matches only sends whose token is also null, so these registrations are
            // reached only through the token-less Send.
            this.Register(recipient, null, action);
        }

        public void Register<TMessage>(object recipient, object token, Action<TMessage> action)
        {
            lock (this._registrations)
            {
                this._registrations.Add(new Registration(typeof(TMessage), token, action));
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            this.Send(message, null);
        }

        public void Send<TMessage>(TMessage message, object token)
        {
            List<Registration> matches;
            // The actions run outside the lock, so an action may register or send in turn.
            lock (this._registrations)
            {
                // The type must match exactly, so a registration for a base type or interface does
                // not receive a derived message; object.Equals treats two nulls as equal and
                // otherwise uses the token's own Equals.
                matches = this._registrations
                    .Where(r => r.MessageType == typeof(TMessage) && object.Equals(r.Token, token))
                    .ToList();
            }

            foreach (var registration in matches)
            {
                ((Action<TMessage>)registration.Action)(message);
            }
        }

        private class Registration
        {
            public Registration(Type messageType, object token, Delegate action)
            {
                this.MessageType = messageType;
                this.Token = token;
                this.Action = action;
            }

            public Type MessageType { get; private set; }

            public object Token { get; private set; }

            public Delegate Action { get; private set; }
        }
    }
}
