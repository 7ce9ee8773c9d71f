using System;


namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Catch any Exception thrown from a Service
    /// and format the Exception into a CSPlus Exception
    /// before throwing it to the Presentation Set of Interfaces
    /// for them to display to the user.
    /// </summary>
    public class SystemErrorHandler : ISystemErrorHandler
    {
        /// <summary>
        /// Catch any Exception thrown from a Service
        /// and format the Exception into a CSPlus Exception
        /// before throwing it to the Presentation Set of Interfaces
        /// for them to display to the user.
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="ex"></param>
        /// <param name="simpleMessage"></param>
        /// <param name="detailMessage"></param>
        public void HandleError( string errorCode, Exception ex, string simpleMessage, string detailMessage )
        {

            // The method never returns normally: every call wraps ex and rethrows it as an
            // application exception.
            throw new CSPlusApplicationException( errorCode, ex, simpleMessage, detailMessage );
        }
    }

    /// <summary>
    /// Class CSPlusApplicationException extends CSPlusException to add constructors specific to the application layer.
    /// These constructors help to establish inner exceptions when required.
    /// </summary>
    public class CSPlusApplicationException : CSPlusException
    {
 
        #region Constructors
        /// <summary>
        /// This constructor is used when we can't use Inner Exceptions.
        /// This is the typical use case when the exception occurred in an
        /// interface to managed code.
        /// </summary>
        /// <param name="errorIdentifier"></param>
        /// <param name="simpleMessage"></param>
        /// <param name="detailMessage"></param>
        public CSPlusApplicationException(string errorIdentifier, 
                                          string simpleMessage, 
                                          string detailMessage )
            :base( errorIdentifier, simpleMessage, detailMessage)
        {
        }


        /// <summary>
        /// This constructor is used when we have an Inner Exception
        /// and a custom displayed message.
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="ex"></param>
        /// <param name="simpleMessage"></param>
        /// <param name="detailMessage"></param>
        public CSPlusApplicationException( string errorCode,
                                           Exception ex, 
                                           string simpleMessage, 
                                           string detailMessage )
            :base( errorCode, ex, simpleMessage, detailMessage)
        {
        }
        #endregion
 
        #region Properties
        /// <summary>
        /// This property replicates the SimpleMessage of the base class
        /// Purpose is to replicate a functional specification expectation.
        /// </summary>
        public string SimpleApplicationMessage
        {
            get
            {
                // Returns the same text as the base SimpleMessage.
                return this.SimpleMessage;
            }
        }
        #endregion
    }    
}
