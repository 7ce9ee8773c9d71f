/*
 * Keeps a per-instance list of context menu models. Commands come from a factory that is created
 * once and shared by all instances through a static field. Each new instance registers its
 * commands from that factory and reads the multiple-select flag from the factory's configuration.
 */
using Bellero.Infrastructure.ContextMenu;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.Infrastructure.Services
{
    public class ContextMenuService : IContextMenuService
    {
        private static CommonContextMenuFactory _factory;

        public bool IsMultipleSelectEnabled { get; set; }

        private IList<IContextModel> _menuItems = new List<IContextModel>();

        public ContextMenuService()
        {
            // Only the first construction creates the factory and loads its settings file. Later
            // instances reuse the loaded factory.
            if (_factory == null)
            {
                _factory = new CommonContextMenuFactory();
                _factory.LoadSettingsFile();
            }

            // Register defined commands.
            ContextMenuHelper.RegisterCommands(this, _factory);

            // Falls back to false when the factory has no configuration.
            IsMultipleSelectEnabled = _factory.Configuration?.MultipleSelectEnabled ?? false;
        }

        public void AddMenu(IContextModel menuItem)
        {
            _menuItems.Add(menuItem);
        }

        public IEnumerable<IContextModel> GetAllContextModels()
        {
            return _menuItems;
        }

        public bool RemoveMenu(IContextModel menuItem)
        {
            // When the item is absent, the list is left unchanged and false is returned. Otherwise
            // only the first equal item is removed.
            if (_menuItems.Contains(menuItem))
            {
                _menuItems.Remove(menuItem);
                return true;
            }

            return false;
        }

    }
}
