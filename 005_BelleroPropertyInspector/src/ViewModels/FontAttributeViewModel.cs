/*
 * Groups boolean font attribute entries of the inspector under one entry and resets them together.
 * The child view models are supplied after construction through CreateFontAttributeProperties.
 * Reset walks that list, and Dispose drops it. The entry reports its type as Bool and gives its
 * own property as its parent.
 */
namespace Bellero.PropertyInspector.ViewModels
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;

    #endregion

    public class FontAttributeViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Holds whatever list CreateFontAttributeProperties was given and stays null until that
        /// call. Reset enumerates it, so that call must come first.
        /// </summary>
        private List<AbstractPropertyViewModel> _fontItems;
        public FontAttributeViewModel(IProperty property,
            IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer,
            PropertyInspectorMetadata metadata)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {

        }

        /// <summary>
        /// Gets the font items.
        /// </summary>
        /// <value>The font items.</value>
        public List<AbstractPropertyViewModel> FontItems
        {
            get { return _fontItems; }
            set { _fontItems = value; }
        }

        public override IProperty Parent
        {
            get
            {
                // Returns this entry's own property rather than that property's parent.
                return Property;
            }
        }

        /// <summary>
        /// Gets the type of this instance.
        /// </summary>
        public override string Type
        {
            get { return "Bool"; }
        }

        public void CreateFontAttributeProperties(List<AbstractPropertyViewModel> modifiedPropertyViewModels)
        {
            _fontItems = new List<AbstractPropertyViewModel>();
            // The caller's list is kept by reference, not copied, so later changes the caller
            // makes to it show up here.
            _fontItems = modifiedPropertyViewModels;

        }

        public override void Reset()
        {
            var command = new List<UndoableCommand>();
            foreach (AbstractPropertyViewModel propertyViewModel in _fontItems)
            {
                var property = propertyViewModel as PropertyViewModel;
                if (property != null)
                {
                    IProperty targetProperty = property.TargetProperty;
                    // Entries already at their default are skipped, so resetting an untouched
                    // group produces no commands.
                    if (property.IsDefault == false)
                    {
                        var oldValue = property.Data;
                        // The default comes from TargetObject.DefaultOf for the target property.
                        // If that default is not a BoolValue, the as-cast yields null and newValue
                        // is null.
                        var newValue = ((DomainLayer.Models.ScreenDesign.PropertyValues.ValueProperty<bool>)TargetObject.DefaultOf(targetProperty).Value as DomainLayer.Models.ScreenDesign.PropertyValues.BoolValue)?.Value;
                        command.Add(new CommonUpdatePropertyCommand(GraphicObject, targetProperty, targetProperty?.GetFullName(),
                            UndoRedoHelper.GetValueData(oldValue),
                            UndoRedoHelper.GetValueData(newValue), FocusManager));
                        // Each changed child raises its own name as modified right away, before
                        // the combined command is pushed.
                        OnPropertyModified(new System.ComponentModel.PropertyChangedEventArgs(property.Name));
                    }
                }
            }

            // All per-attribute commands go into one CompositeCommand, so the whole reset is a
            // single undo step. Its description is the property's full name followed by the
            // localized RESET text. With no commands or no undo group, nothing is pushed.
            if (UndoGroup != null && command.Any())
            {
                UndoGroup.Push(new BRASANO.MiviTia.GraphicsDrawing.CompositeCommand(command, FocusManager) { Description = Property.GetFullName() + " " + WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + "RESET") });
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Only the reference is dropped; the child view models in the list are not disposed
            // here.
            _fontItems = null;
        }
    }
}
