/*
 * Builds an undo/redo patch for replacing a model's "CommOpt.Frames" list property. The patch is
 * keyed by the model's type and unique id.
 */
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;

namespace Bellero.Modules.SystemArchitecture.Common
{
    public static class FramesUndoHelper
    {
        public static PatchInfo CreateFramesPatchInfo(PropertyObject model, object newValue)
        {
            // The current list is converted before any change is applied, so it can serve as the
            // value to restore on undo.
            var framesList = FramesHelper.ConvertToFrames((IListProperty)model.GetProperty("CommOpt.Frames"));
            var oldValue = new PatchedProperty("CommOpt.Frames");
            // The patch holds one property entry: the converted current frames and the supplied
            // new value.
            var patchInfo = new PatchInfo(new ObjectInfo(model.Type, model.UniqueId), new PatchPropertyInfo[] { new PatchPropertyInfo(oldValue, framesList, newValue) });
            return patchInfo;
        }
    }
}
