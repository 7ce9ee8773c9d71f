using Domain.Core.Common;

namespace Bellero.Core
{
    /// <summary>A view model that edits the objects of a store; the one the user last activated is the application's current editor.</summary>
    public interface IEditable
    {
        StoreInfo StoreInfo { get; }

        /// <summary>Told when the user has made this view the current editor.</summary>
        void OnUserActivatedNotification();
    }

    /// <summary>The application's state that views share: which editor is current.</summary>
    public interface IApplicationContext
    {
        IEditable CurrentEditor { get; }

        void SetCurrentEditor(IEditable editor);
    }

    /// <summary>A view that shows localized texts and must refresh them when the application language changes.</summary>
    public interface IApplicationLanguageChangeImpacted
    {
        void OnApplicationLanguageChanged();
    }

    /// <summary>A view that refreshes itself when objects of the project change.</summary>
    public interface IRequiresObjectModifiedNotification
    {
        System.Threading.Tasks.Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs);
    }
}
