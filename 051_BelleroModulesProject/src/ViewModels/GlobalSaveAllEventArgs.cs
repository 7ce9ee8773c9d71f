/*
 * Event arguments that carry one settable participant project reference.
 */
using System;
using SE.Swf.Spm;

namespace Bellero.Modules.Project.ViewModels
{
    public class GlobalSaveAllEventArgs : EventArgs
    {
        public IParticipantProject ParticipantProject { get; set; }
    }
}
