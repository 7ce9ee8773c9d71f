using System;
using System.Collections.Generic;

namespace Bellero.Core.Events
{
    /// <summary>Published once a project is created or opened: the modules show their project views.</summary>
    public class ProjectCreatedEventArgs
    {
    }

    /// <summary>Published after the project is closed: the modules drop their project views.</summary>
    public class ProjectClosedEventArgs
    {
    }

    /// <summary>Published once a new or opened project is ready for the views.</summary>
    public class AfterProjectCreatedEventArgs
    {
    }

    /// <summary>Published when the language the project's texts are shown in changed.</summary>
    public class SelectedLanguageChangedArgs
    {
        /// <summary>Whether the user changed it in the language table (and not in the application's settings).</summary>
        public bool IsInvokedByLanguageTableSelection { get; set; }

        public SelectedLanguageChangedArgs()
        {
        }

        public SelectedLanguageChangedArgs(long languageTableId, bool isInvokedByLanguageTableSelection)
        {
            LanguageTableId = languageTableId;
            IsInvokedByLanguageTableSelection = isInvokedByLanguageTableSelection;
        }

        /// <summary>The id of the language table now shown.</summary>
        public long LanguageTableId { get; set; }
    }

    /// <summary>Published when the colours of the project's colour set changed.</summary>
    public class ColorSetChangedEventArgs
    {
        public ColorSetChangedEventArgs(string colorSetName)
        {
            ColorSetName = colorSetName;
        }

        /// <summary>The name of the colour set now selected.</summary>
        public string ColorSetName { get; }
    }

    /// <summary>
    /// Asks for the view that a view key names, optionally for one screen; the screen controller that supports the key
    /// shows it.
    /// </summary>
    public class NavigateToViewEventArgs
    {
        public NavigateToViewEventArgs(string viewKey)
        {
            ViewKey = viewKey;
        }

        public NavigateToViewEventArgs(string viewKey, Guid? screenUniqueId)
            : this(viewKey)
        {
            ScreenUniqueId = screenUniqueId;
        }

        public string ViewKey { get; }

        public Guid? ScreenUniqueId { get; }

        /// <summary>The objects the view selects once it is open.</summary>
        public IList<NavigationObjectIdentifier> ObjectsToNavigate { get; } = new List<NavigationObjectIdentifier>();

        /// <summary>The navigation comes from an undo or redo: the view shows the restored objects as they are.</summary>
        public bool IsFromUndoCommand { get; set; }
    }
}
