/*
 * Edits a time-format property whose value is either a plain value or a "LanguageTable" binding,
 * and offers the fixed list of time formats as choices. For such a binding the Data getter returns
 * the text looked up by the bound integer through the language service, so the editor always shows
 * readable text. The setter stores the new plain value with undo support, keeping a copy of a
 * replaced binding so undo can bring it back, and then raises a modification event named after the
 * parent or the property. After each base property change, Data is re-announced so the shown text
 * follows the model.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    #region

    #endregion

    public class TimeFormatViewModel : AbstractPropertyViewModel
    {
        #region Constructors

        public TimeFormatViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,
                propertyMarkerContainer, unityContainer)
        {
        }

        public override object Data
        {
            get
            {
                var binding = Property.Value as IBinding;
                var languageService = TargetService?.LanguageService;
                // The binding's Data must be an int here; without a language service, the
                // binding's raw data is returned through the container path instead.
                if (binding != null && binding.Type == "LanguageTable" && languageService != null)
                    return languageService.GetLanguageTextFromDefault((int)binding.Data);
                var container = Property.Value as IValueContainer;
                return container?.Data;
            }
            set
            {
                // The comparison uses the displayed text, so picking the text already shown by a
                // language binding does not replace the binding.
                if (!Equals(Data, value))
                {
                    // A binding is cloned as the old value, so undo restores the binding itself
                    // rather than the text it produced.
                    var oldValue = Property.Value is IBinding ? Property.Value.Clone() : PropertyHelper.GetPropertyValue(Data, Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type);
                    if (UndoGroup != null)
                    {
                        if (FocusManager?.UpdateUndoStack != null)
                        {
                            // The value is assigned before the undo stack records it; in the
                            // command branch below it is carried only by the pushed command.
                            Property.Value = newValue;
                            FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            var command = new CommonUpdatePropertyCommand(GraphicObject, Property,
                                Property.GetFullName(), oldValue.GetValueData(), newValue.GetValueData(), FocusManager);
                            UndoGroup.Push(command, false, true);
                        }
                    }
                    else
                    {
                        Property.Value = newValue;
                    }

                    // Nested properties report their parent's name with a "P_" prefix and mark the
                    // row checked; top-level ones report their own name and clear it.
                    if (Property.Parent != null)
                    {
                        var propertyName = "P_" + Property.Parent.Name;
                        OnPropertyModified(new PropertyChangedEventArgs(propertyName));
                        this.IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Shared list from Formats, returned as is rather than copied per view model.
        /// </summary>
        public IList<string> TimeFormats => Formats.TimeFormats;

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Raised after the base handler, so a switched language or changed binding updates the
            // displayed text.
            OnPropertyChanged(() => Data);
        }

        #endregion
    }
}
