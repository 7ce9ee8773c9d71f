/*
 * Shows a property as multi-line text and writes edits back with undo support. Reading resolves a
 * language-table binding to its default-language text and otherwise returns the plain Data value.
 * Writing builds a new property value and applies it to the view model, the graphic object and the
 * property. It records the change either on the focus manager's undo stack or as a command pushed
 * to the undo group. It then raises a modification event named after the parent or the property
 * itself. Error queries for DisplayData are forwarded to the target object under the property's
 * dotted path.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;

using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels
{
    public class MultilineTextBoxViewModel : PropertyViewModel
    {
        /// <summary>
        /// Binding path name that GetErrors answers for; it must equal the DisplayData property
        /// name.
        /// </summary>
        private const string DisplayDataString = "DisplayData";

        public MultilineTextBoxViewModel(IProperty property,IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager,
           IFactoryAggregator factoryAggregator, ITargetService targetService,
           IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        public object DisplayData
        {
            get
            {
                // For a binding of type "LanguageTable", Data holds an integer text id, so the
                // editor shows the translated text rather than the raw id.
                var binding = Property.Value as IBinding;
                var _languageService = TargetService?.LanguageService;
                if (binding != null && binding.Type == "LanguageTable" && _languageService != null)
                {
                    return _languageService.GetLanguageTextFromDefault((int)binding.Data);
                }
                return Data;
            }
            set
            {
                // Compares against the displayed value, so re-entering the text already shown,
                // translated or not, creates no undo entry.
                if (Equals(DisplayData, value))
                    return;

                isDataChangedFromPropertyInspector = true;

                var isNullableProperty = IsNullableProperty();

                // The old value is cloned before anything changes, so the undo entry keeps the
                // previous state after Property.Value is replaced below.
                var oldPropertyValue = Property.Value.Clone();
                var newPropertyValue = PropertyHelper.GetPropertyValue(value, Type, null, isNullableProperty);
                IsValueChangedFromPropertyInspector = true;

                UpdatePropertyAndValue(newPropertyValue);

                GraphicObject.SetPropertyValue(Property, newPropertyValue);

                if (UndoGroup != null)
                {
                    // The focus manager's undo callback takes precedence; a
                    // CommonUpdatePropertyCommand is pushed only when that callback is absent, and
                    // no undo is recorded without an undo group.
                    if (FocusManager?.UpdateUndoStack != null)
                        FocusManager.UpdateUndoStack(GraphicObject, Property.GetFullName(), oldPropertyValue,
                            newPropertyValue);
                    else
                    {
                        var commonUpdatePropertyCommand = new CommonUpdatePropertyCommand(GraphicObject, Property,
                            Property?.GetFullName(), oldPropertyValue.GetValueData(), newPropertyValue.GetValueData(), FocusManager);
                        UndoGroup.Push(commonUpdatePropertyCommand);
                    }
                }

                Property.Value = newPropertyValue;

                // Nested properties report the change as "P_" plus the parent's name and mark
                // themselves checked; top-level properties report their own name and clear the
                // checked state.
                if (Property.Parent != null)
                {
                    var parentPropName = "P_" + Property.Parent.Name;
                    OnPropertyModified(new PropertyChangedEventArgs(parentPropName));
                    IsChecked = true;
                }
                else
                {
                    IsChecked = false;
                    OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                }

                // Cleared only after all notifications, so handlers fired above still see the
                // change as coming from the inspector.
                isDataChangedFromPropertyInspector = false;
            }
        }

        public override System.Collections.IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == DisplayDataString)
            {
                //Exception gets thrown if Property name doesn't have full names. MarkupExtension walks up the tree till the root object which will
                //thrown an exception while validating that Property doesnt have a Parent object.
                var finalPropertyName = Property
                                    .AncestorsAndSelf()
                                    .Select(x => x.Name)
                                    .Aggregate((s, ss) => ss + "." + s)
                                    .TrimStart(".".ToCharArray());

                return (TargetObject as INotifyDataErrorInfo)?.GetErrors(finalPropertyName);
            }
            return null;
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Any base change notification also refreshes DisplayData, so the shown translated
            // text follows changes to the underlying value.
            OnPropertyChanged(() => DisplayData);
        }
    }

}
