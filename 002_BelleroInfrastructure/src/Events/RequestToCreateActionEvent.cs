/*
 * Prism event whose payload is EventArgs holding one TokenTypes value. The value is set in the
 * constructor and is read-only to other code.
 */
using Bellero.DomainLayer.Interface;
using Microsoft.Practices.Prism.PubSubEvents;
using System;

namespace Bellero.Infrastructure.Events
{
    public class RequestToCreateActionEvent : PubSubEvent<RequestToCreateActionEventArgs>
    {
    }

    public class RequestToCreateActionEventArgs : EventArgs
    {
        public RequestToCreateActionEventArgs(TokenTypes tokenType)
        {
            TokenType = tokenType;
        }

        public TokenTypes TokenType { get; private set; }
    }
}
