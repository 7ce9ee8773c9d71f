/*
 * Event data carrying a participant project and a system project reference, both settable.
 */
namespace Bellero.Modules.Project.ViewModels
{
    using System;
    using SE.Swf;
    using SE.Swf.Spm;

    public class SystemChangedEventArgs : EventArgs
    {
        public IParticipantProject ParticipantProject { get; set; }

        public ISystemProjectReference SystemProjectReference { get; set; }
    }
}
