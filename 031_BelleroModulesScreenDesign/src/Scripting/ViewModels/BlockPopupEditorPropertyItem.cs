/*
 * Adds a bindable drop-down open flag to a property item; the virtual OnDropDownOpenChanged hook
 * runs only when SetProperty reports a real change, so setting the same value again does not run
 * it.
 */
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockPopupEditorPropertyItem : BlockPropertyItem
    {
        private bool _isDropDownOpen;
        
        public bool IsDropDownOpen
        {
            get => _isDropDownOpen;
            set
            {
                if (SetProperty(ref _isDropDownOpen, value))
                {
                    OnDropDownOpenChanged();
                }
            }
        }

        public BlockPopupEditorPropertyItem(PropertyDefinition propertyDefinition, IProperty property, ScriptPropertyMetadata metadata) : base(propertyDefinition, property, metadata)
        {
        }

        protected virtual void OnDropDownOpenChanged()
        {
        }
    }
}
