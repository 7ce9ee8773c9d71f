/*
 * Creates target models, either as a default or from a data dictionary, changes a target, and
 * lists the property names ignored for a target.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.DomainLayer.Interfaces.Device
{
    internal interface ITargetFactory
    {
        bool ChangeTarget(ITarget target);
        ITarget CreateDefaultTarget();
        Bellero.DomainLayer.Interface.Models.Device.ITarget CreateTarget(IDictionary<string, object> data);
        IReadOnlyList<string> IgnoredProperties(ITarget target);
    }
}
