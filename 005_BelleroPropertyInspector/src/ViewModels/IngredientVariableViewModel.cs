/*
 * Handles a variable property whose binding changes are recorded for undo/redo when an undo group
 * exists, while Value is read straight from the underlying property. SetBinding first captures a
 * clone of the current value, records undo, calls UpdatePropertyAndValue with null, writes the
 * binding into Property.Value and tells the focus manager to refresh dependent undo stacks.
 * Without an undo group it assigns Value, whose setter ignores equal values and also notifies the
 * focus manager. Both paths then refresh the filter from the binding type and raise ElementName.
 */
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.DomainLayer.Helpers.Extensions;
namespace Bellero.PropertyInspector.ViewModels
{
    public class IngredientVariableViewModel : VariablePropertyViewModel
    {
        #region Constructor

        public IngredientVariableViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        #endregion Constructor

        #region Public Methods
        public override void SetBinding(IBinding binding)
        {
            if (Factories != null && binding != null)
            {
                if (UndoGroup != null)
                {
                    // The clone is taken before any change so the undo entry holds the prior
                    // state; it is null when there is no current value.
                    IPropertyValue oldBinidng = Value?.Clone();
                    // Runs when Value is null (the ?? true) or differs from the new binding; an
                    // equal binding records no undo and writes nothing.
                    if (!Value?.Equals(binding) ?? true)
                    {
                        this.UndoRedo(oldBinidng, binding);
                        UpdatePropertyAndValue(null);
                        Property.Value = binding;
                        FocusManager?.UpdateUndoStackForDependedProperties?.Invoke(Property.GetFullName());
                    }
                }
                else
                {
                    Value = binding;
                }
                // Runs for every call with factories and a non-null binding, including when the
                // binding was equal and nothing was written.
                SetFilterProperty(Binding.Type);
                OnPropertyChanged("ElementName");
            }
        }
        #endregion Public Methods

        #region Properties
        public override IPropertyValue Value
        {
            get
            {
                return Property.Value;
            }

            set
            {
                // Object.Equals accepts null on either side; an equal value returns early, so the
                // focus manager is not notified.
                if (System.Object.Equals(base.Value, value))
                    return;
                base.Value = value;
                FocusManager?.UpdateUndoStackForDependedProperties?.Invoke(Property.GetFullName());
            }
        }
        #endregion Properties
    }
}
