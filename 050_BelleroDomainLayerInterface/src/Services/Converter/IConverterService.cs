/*
 * Declares the converter service contract, which also carries the base service and event handler
 * contracts. It exposes a query provider and creates converter data either empty by kind
 * (expression, range, scale, unit) or from a key/value dictionary. Callers hand IConverterData
 * models back in to refresh, bind or validate them, and remove converters by int id, while paired
 * Set and Get or Validate methods cover the maximum converter count.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Interface.Services.Converter
{
    public interface IConverterService : IServiceBase, IEventHandler
    {
        IConverterQueryProvider QueryProvider { get; }

        IDictionary<string, object> CreateBindingSource(string expression);

        /// <summary>
        /// isNew defaults to false, so callers that leave it out take the non-new path for the
        /// given dictionary.
        /// </summary>
        IConverterData CreateConverterFromData(IDictionary<string, object> data, bool isNew = false);

        IConverterData CreateConverterWithArgs(IConverterData converter);

        IConverterData CreateExpressionConverter();

        IConverterData CreateRangeConverter();

        IConverterData CreateScaleConverter();

        IConverterData CreateUnitConverter();

        void ExpressionConverterBindingCreation(IConverterData converter);

        int GetMaxConverters();

        void RaiseConverterCountChangedEvent();

        void RefreshConverterForUndoRedo(IConverterData model, IDictionary<string, object> data);

        void RefreshModel(IConverterData model);

        void RefreshValidationMessage(IConverterData converter);

        /// <summary>
        /// Returns a bool outcome. raiseCountUpdateEvent defaults to true, so a count update event
        /// is requested unless the caller passes false.
        /// </summary>
        bool Remove(int id, bool raiseCountUpdateEvent = true);

        void SetMaxConverters(int count);

        void SetMaxRangeInRangeConverters(int count);

        /// <summary>
        /// Try pattern: the bool result tells whether invocationExpression was filled for the given
        /// key.
        /// </summary>
        bool TryGetInvocationExpression(string key, out IInvocationExpression invocationExpression);

        void ValidateMaxConverters();

        bool ValidateRangeConverterItemsUiLimit(int value);
    }
}
