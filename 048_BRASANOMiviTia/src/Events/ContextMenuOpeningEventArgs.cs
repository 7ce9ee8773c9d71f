/*
 * Event data for a context menu that is opening. It carries the menu item view models, the mouse
 * behavior state parameter and a callback that takes an object array.
 */
using System;
using System.Collections.ObjectModel;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.ViewModels;

namespace BRASANO.MiviTia.Events
{
    public class ContextMenuOpeningEventArgs : EventArgs
    {
        public Action<object[]> Callback { get; set; }

        public ObservableCollection<ContextMenuViewModel> ContextMenuItems { get; set; }

        public IMouseBehaviorStateParameter StateParameter { get; set; }
    }
}
