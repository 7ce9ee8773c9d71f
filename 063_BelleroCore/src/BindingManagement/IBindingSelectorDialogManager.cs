using Bellero.Core.ViewManagement;
using Domain.Core.BindingSystem;

namespace Bellero.Core.BindingManagement
{
    /// <summary>Opens the dialog in which a property is bound to a variable; while it is open, views hold their state.</summary>
    public interface IBindingSelectorDialogManager
    {
        bool IsDialogOpen { get; }

        /// <summary>Shows the dialog; what the user chose.</summary>
        BindingDialogResult ShowDialog(BindingSelectorDialogOptions options);

        /// <summary>Makes <paramref name="selectorKey"/> the dialog that <see cref="ShowDialog"/> shows for <paramref name="bindingType"/>.</summary>
        void RegisterBindingSelector(BindingType bindingType, ViewCompositionKey selectorKey);
    }
}
