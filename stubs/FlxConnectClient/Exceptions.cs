// Stand-in for the FlxConnectClient library, the update/licence server's connect client: the
// errors that its server calls report. Written from the callers in JaldeMex.SesuBrick.
using System;
using System.Collections.Generic;

namespace FlxConnectClient
{
    public enum ErrorCode
    {
        NONE = 0,
        INVALID_NULL_ARGUMENT = 1,
        SERVER_REFUSED = 2,
    }

    public enum MessageStatusCode
    {
        Ok = 0,
        InvalidContentException,
        InvalidContentHeaderProductCodeException,
        InvalidContentHeaderProductLanguageException,
        RequestRefused,
    }

    public interface IStatusInformation
    {
        MessageStatusCode Code { get; }
        string Message { get; }
    }

    public class StatusInformation : IStatusInformation
    {
        public StatusInformation(MessageStatusCode code, string message)
        {
            Code = code;
            Message = message;
        }

        public MessageStatusCode Code { get; private set; }
        public string Message { get; private set; }
    }

    /// <summary>The server could not be reached or gave no answer.</summary>
    public class ServerResponseException : Exception
    {
        public ServerResponseException(string message) : base(message) { }
    }

    /// <summary>The server answered a request with error statuses.</summary>
    public class ServerErrorResponseException : Exception
    {
        public ServerErrorResponseException(string message, IEnumerable<IStatusInformation> statusInformation)
            : base(message)
        {
            StatusInformation = new List<IStatusInformation>(statusInformation ?? new IStatusInformation[0]);
        }

        public IList<IStatusInformation> StatusInformation { get; private set; }
    }

    public class ExternalCommException : Exception
    {
        public ExternalCommException(string message) : base(message) { }
    }

    public class PublicConnectException : Exception
    {
        public PublicConnectException(ErrorCode errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
            Code = (int)errorCode;
        }

        public ErrorCode ErrorCode { get; private set; }
        public int Code { get; private set; }
    }

    public class InvalidProductLanguageException : PublicConnectException
    {
        public InvalidProductLanguageException(ErrorCode errorCode, string message) : base(errorCode, message) { }
    }
}
