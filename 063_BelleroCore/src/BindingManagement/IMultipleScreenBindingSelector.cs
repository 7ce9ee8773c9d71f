using System;

namespace Bellero.Core.BindingManagement
{
    /// <summary>
    /// A binding selector over the objects of one screen or content, which the cross-reference search lets the user choose
    /// by its number: OK hands the chosen screen back with the binding.
    /// </summary>
    public interface IMultipleScreenBindingSelector
    {
        /// <summary>The number of the screen or content the user chose.</summary>
        int ScreenOrContentId { get; set; }

        /// <summary>Whether <see cref="ScreenOrContentId"/> names a screen ("ScreenId") or a content ("ContentId").</summary>
        string SelectedScreenOption { get; set; }

        /// <summary>The screen whose objects the selector shows; null while none.</summary>
        Guid? ScreenId { get; }
    }

    internal static class MultipleScreenBindingSelectorExtensions
    {
        /// <summary>The result with the screen that <paramref name="selector"/> shows, when it is a selector over one screen.</summary>
        public static BindingDialogResult WithScreenOf(this BindingDialogResult result, object selector)
        {
            if (selector is IMultipleScreenBindingSelector screenSelector)
            {
                result.ScreenOrContentId = screenSelector.ScreenOrContentId;
                result.SelectedScreenOption = screenSelector.SelectedScreenOption;
                result.ScreenUniqueId = screenSelector.ScreenId;
            }

            return result;
        }
    }
}
