/*
 * Immutable holder pairing a patch with the names of the property and object it belongs to, all
 * set once in the constructor.
 */
using Bellero.Core.UndoRedo;

namespace Bellero.Modules.UserManagement
{
    internal class UndoRedoCommandInfo
    {
        internal UndoRedoCommandInfo(PatchInfo patchInfo, string propertyName, string objectName)
        {
            PatchInfo = patchInfo;
            PropertyName = propertyName;
            ObjectName = objectName;
        }

        internal PatchInfo PatchInfo { get; }

        internal string PropertyName { get; }

        internal string ObjectName { get; }
    }
}
