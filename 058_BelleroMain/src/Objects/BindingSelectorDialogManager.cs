using Bellero.Core.BindingManagement;

namespace Bellero.Main.Objects
{
    /// <summary>Keeps track of the binding selector dialog: one is open at a time.</summary>
    public class BindingSelectorDialogManager : IBindingSelectorDialogManager
    {
        public bool IsDialogOpen { get; private set; }
    }
}
