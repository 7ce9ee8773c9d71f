/*
 * Describes a requested grid refresh: an action, plus optional removed item names and an old/new
 * name pair. Any argument left out stays null, and none of the values can change after
 * construction.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    using System;
    using System.Collections.Generic;

    public class RefreshGridArgs : EventArgs
    {
        public RefreshGridArgs(RefreshAction refreshAction, IList<string> itemsToRemoved = null, string oldName = null, string newName = null)
        {
            RefreshAction = refreshAction;
            ItemsToRemoved = itemsToRemoved;
            OldName = oldName;
            NewName = newName;
        }

        public RefreshAction RefreshAction { get; }

        public IList<string> ItemsToRemoved { get; }

        public string OldName { get; }

        public string NewName { get; }
    }
}
