/*
 * Declares a data-logging universe item view model that also supports undo and disposal. It adds
 * one method that takes a property-inspector change (target, property name, old and new value) for
 * a logging group.
 */
using System;
using Bellero.Infrastructure.Universe;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public interface IDataLoggingUniverseItemViewModel : IUniverseItemViewModel, IUndoable, IDisposable
    {
        void UpdateUndoRedoStackFromPropertyInspectorForLoggingGroup(IPropertyObject target, string propertyName, object oldValue, object newValue);
    }
}
