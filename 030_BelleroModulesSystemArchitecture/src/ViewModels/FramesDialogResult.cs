/*
 * Dialog context that carries a list of frame values back to the caller; Frames stays null until
 * SetFrames is called.
 */
using Bellero.Core.ApplicationServices;
using Domain.Core.SystemArchitecture;
using System.Collections.Generic;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class FramesDialogResult : DialogContext
    {
        public IList<FrameValue> Frames { get; private set; }

        public void SetFrames(IList<FrameValue> frames)
        {
            Frames = frames;
        }
    }
}
