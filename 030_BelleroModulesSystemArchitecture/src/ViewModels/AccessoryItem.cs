/*
 * A grid row view model wrapping an Accessory. It exposes an Interface text stored through the
 * base class's value storage.
 */
using Bellero.Core.TabManagement;
using Domain.Core.AccessoryManagement;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    internal sealed class AccessoryItem : GridViewItem<Accessory>
    {
        public AccessoryItem(Accessory model) : base(model)
        {
        }

        public string Interface
        {
            // Yields an empty string both when no value is stored and when the stored value is
            // null.
            get => GetValueOrDefault<string>(string.Empty, nameof(Interface)) ?? string.Empty;
            set => SetValue(value, nameof(Interface));
        }
    }
}
