/*
 * Prism event whose payload is a progress reporter that accepts progress status service values.
 */
using Bellero.DomainLayer.Interface.Services;
using Microsoft.Practices.Prism.PubSubEvents;
using System;

namespace Bellero.Infrastructure.Events
{
    public class BindingLanguageEvent : PubSubEvent<IProgress<IProgressStatusService>>
    {

    }
}
