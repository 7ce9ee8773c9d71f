/*
 * Carries the binding details of a screen that is not loaded as plain settable values, with the
 * source identified by a Guid.
 */
using System;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface IUnloadedBindingData
    {
        string ElementName { get; set; }
        string GraphicalObjectName { get; set; }
        int Id { get; set; }
        bool IsScript { get; set; }
        string ScreenType { get; set; }
        Guid SourceGuid { get; set; }
    }
}
