using System;
using System.Xml;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// ISourceReference provides a contract for SourceReference models.
    /// Defines the common function definitions for source references. The implementation class for ISourceReference is SourceReference.
    /// A Source Reference is a read-only notation for accessing a variable.
    /// There is no local reference maintained within the source reference,
    /// because the corresponding target object should keep that information and
    /// perform the binding when it is ready to do so.
    /// </summary>
    public interface ISourceReference : IReference
    {
        /// <summary>
        /// ModelChanged and ReferenceChanged are raised separately. SuspendEvent and ResumeEvent
        /// pause and resume them.
        /// </summary>
        event EventHandler ModelChanged;
        event EventHandler ReferenceChanged;

        /// <summary>
        /// Reports whether a graphical object is being copied.
        /// </summary>
        bool CopyingGraphicalObject();

        void FeedReference(IModel model);

        /// <summary>
        /// dispatchEvent controls whether feeding the reference raises events.
        /// </summary>
        void FeedReference(IModel model, bool dispatchEvent);

        bool IsReferenceFor(IModel model);

        void Save( XmlTextWriter writer );

        // Function added to add ColDef element also in export component XML. 
        void SaveAsColumn(XmlTextWriter writer);

        /// <summary>
        /// Writes the high-contrast blink data to the XML writer.
        /// </summary>
        void SaveHighContrastBlinkData(XmlTextWriter writer);

        /// <summary>
        /// StartForwarding and StopForwarding control whether events are passed on.
        /// </summary>
        void StartForwarding();

        void StopForwarding();

        void SuspendEvent();

        void ResumeEvent();
    }
}
