/*
 * Contract for paste placement state: a copy counter, the last copy information used, pasted
 * object data keyed by string, and a column-row property setup step.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;

namespace BRASANO.GalbeNor.Interfaces.Models
{
    public interface ICopyPastePositionInfo
    {
        int CopyCount { get; set; }
        ICopyInformation LastUsedCopyInformation { get; set; }

        IDictionary<string, object> PastedObjectData { get; set; }
        void CreateColumnRowProperty(IPropertyObject obj);
    }
}
