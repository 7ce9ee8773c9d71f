namespace Bellero.PropertyInspector.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;

    /// <summary>
    /// Date time format view model
    /// </summary>
    /// <seealso cref="Bellero.PropertyInspector.ViewModels.AbstractPropertyViewModel" />
    public class DateTimeFormatViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeFormatViewModel" /> class.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="undoGroup">The undo group.</param>
        /// <param name="graphicObj">The graphic object.</param>
        /// <param name="focusManager">The focus manager.</param>
        /// <param name="factoryAggregator">The factory aggregator.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="propertyMarkerContainer">The property marker container.</param>
        /// <param name="unityContainer">The unity container.</param>
        public DateTimeFormatViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, Bellero.DomainLayer.Interface.Services.PropertyMarker.IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public override object Data
        {
            get
            {
                var binding = this.Property.Value as IBinding;
                var languageService = this.TargetService?.LanguageService;
                if (binding?.Type == "LanguageTable" && languageService != null)
                {
                    // A language table binding stores a text id, so the getter shows the text in
                    // the default language instead of the raw id.
                    return languageService.GetLanguageTextFromDefault((int)((IValueContainer)binding)?.Data);
                }

                var valueContainer = this.Property.Value as IValueContainer;

                return valueContainer?.Data;
            }

            set
            {
                if (!Equals(this.Data, value))
                {
                    var oldValue = this.Property.Value is IBinding ? this.Property.Value.Clone() : PropertyHelper.GetPropertyValue(this.Data, this.Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, this.Type);

                    // The new value is pushed to the editor before the undo branch below runs.
                    this.UpdatePropertyAndValue(newValue);

                    if (this.UndoGroup != null)
                    {
                        if (this.FocusManager?.UpdateUndoStack != null)
                        {
                            // Here Property.Value is set before the undo hook is called. In the
                            // command branch it is not set here at all, so the pushed command is
                            // relied on to apply the value.
                            this.Property.Value = newValue;
                            this.FocusManager.UpdateUndoStack(this.GraphicObject, this.Property?.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            var cmd = new CommonUpdatePropertyCommand(
                                this.GraphicObject,
                                this.Property,
                                this.Property.GetFullName(),
                                oldValue.GetValueData(),
                                newValue.GetValueData(),
                                this.FocusManager);
                            // The third argument is true here but false in the other editors. The
                            // exact effect of that flag is defined by the undo group.
                            this.UndoGroup.Push(cmd, false, true);
                        }
                    }
                    else
                    {
                        // With no undo group, the value is applied directly and nothing is
                        // recorded.
                        this.Property.Value = newValue;
                    }

                    if (this.Property.Parent != null)
                    {
                        var info = new PropertyChangedEventArgs("P_" + this.Property.Parent.Name);
                        this.OnPropertyModified(info);
                        this.IsChecked = true;
                    }
                    else
                    {
                        this.IsChecked = false;
                        this.OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the date time format list.
        /// </summary>
        /// <value>
        /// The date time format list.
        /// </value>
        public IList<string> DateTimeFormats
        {
            get
            {
                return Bellero.PropertyInspector.Defines.Formats.DateTimeFormats;
            }
        }

        /// <summary>
        /// Called on base class property changes. For undo &amp; redo use
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            base.OnPropertyChanged(() => this.Data);
        }
    }
}
