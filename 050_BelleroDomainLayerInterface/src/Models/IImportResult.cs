using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.EventHandlers;
using System.Collections.Generic;
using System;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// Part of the Service Layer Base Facade.
    /// The area of responsibility for this interface and its implementation is to provide functionality for
    /// importing projects and project elements within consistency checks.
    /// </summary>
    public interface IImportResult : IPropertyObject, IDisposable
    {
        /// <summary>
        /// Provide a p3p file path to validate import
        /// before import
        /// </summary>
        /// <param name="p3pPath">Absolute P3P file path</param>
        /// <returns></returns>
        DataImportValidateResult IsP3pImportable(string p3pPath);

        #region Properties
        /// <summary>
        /// Errors collected while importing.
        /// </summary>
        IList<IImportErrorLog> ErrorLogList { get;}

        string ResultPath { get; }
        #endregion

        #region Events
        /// <summary>
        /// Event signals validation result
        /// </summary>
        event EventHandler<ImportValidationEventArgs> ImportValidationResultChangeEvent;
        #endregion
    }
}
