/*
 * Presents two numeric center properties, horizontal and vertical, as one selector with five
 * positions. Two lookup tables translate between a pair of raw model values and a selector index.
 * The getter maps the current pair to an index, and the setter maps an index back to a pair,
 * writes both properties and records them as a single undo entry. The view model listens to both
 * underlying properties, so a change to either one re-raises Data.
 */
namespace Bellero.PropertyInspector.ViewModels
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.CommonControls.Interface;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;
    using BRASANO.MiviTia.GraphicsDrawing;

    #endregion

    public class HVCenterSelectorPropertyViewModel : AbstractPropertyViewModel
    {
        #region Members

        /// <summary>
        /// Set in the constructor and watched for PropertyChanged until Dispose clears it. It
        /// supplies the first element of every lookup key, and the setter writes it first.
        /// </summary>
        private IProperty _horizontalCenterProperty;

        /// <summary>
        /// Paired with the horizontal property; it supplies the second element of every lookup key
        /// and receives Item2 of the chosen entry. The two tables below list the same five pairs in
        /// the same order, so they are inverses: index 3 maps to (100, 100) and (100, 100) maps
        /// back to 3.
        /// </summary>
        private IProperty _verticalCenterProperty;

        // Translates the values of Model3d basic properties to actual ViewModel to be shown
        // The <int1,int2> is a tuple containing the raw values of Model3d horizontalcenter and verticalcenter respectively
        // The value of the dictionary is the actual index of 3x3 selector in ViewModel
        private readonly IDictionary<Tuple<int, int>, int> SelectorTableModelToView = new Dictionary<Tuple<int, int>, int>
        {
            {new Tuple<int, int>(0, 0), 0},
            {new Tuple<int, int>(100, 0), 1},
            {new Tuple<int, int>(50, 50), 2},
            {new Tuple<int, int>(100, 100), 3},
            {new Tuple<int, int>(0, 100), 4},
        };

        // The index of the array is the ViewModel values of 3x3 selector
        // Item1 and Item2 are the values to be stored in the model underneath
        private readonly List<Tuple<int, int>> SelectorTableViewToModel = new List<Tuple<int, int>>
        {
            new Tuple<int, int>(0     , 0),
            new Tuple<int, int>(100   , 0),
            new Tuple<int, int>(50    , 50),
            new Tuple<int, int>(100   , 100),
            new Tuple<int, int>(0     , 100)
        };

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HVCenterSelectorPropertyViewModel"/> class.
        /// </summary>
        /// <param name="horizontalCenterProperty">The horizontal center property.</param>
        /// <param name="verticalCenterProperty">The vertical center property.</param>
        /// <param name="undoGroup">The undo group.</param>
        /// <param name="graphicObj">The graphic obj.</param>
        /// <param name="focusManager">The focus manager.</param>
        /// <param name="factoryAggregator">The factory aggregator.</param>
        /// <param name="targetService">The target service.</param>
        public HVCenterSelectorPropertyViewModel(
            IProperty horizontalCenterProperty,
            IProperty verticalCenterProperty,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer,
            IColorControl colorSetControl = null,
            IColorControl standardColorControl = null)
            : base(
                PropertyHelper.GetProperty(new Dictionary<string, object>() { { "Name", "HVCenterSelector" } }),
                undoGroup, graphicObj, focusManager, factoryAggregator,
                targetService, propertyMarkerContainer,
                unityContainer)
        {
            // The base class receives a property built by PropertyHelper.GetProperty from the name
            // HVCenterSelector, not either of these two properties.
            this._horizontalCenterProperty = horizontalCenterProperty;
            this._verticalCenterProperty = verticalCenterProperty;

            // Removing the handler before adding it leaves a single subscription, even if it was
            // already attached, so a change is not handled twice.
            this._horizontalCenterProperty.PropertyChanged -= this.OnPropertyChanged;
            this._verticalCenterProperty.PropertyChanged -= this.OnPropertyChanged;

            this._horizontalCenterProperty.PropertyChanged += this.OnPropertyChanged;
            this._verticalCenterProperty.PropertyChanged += this.OnPropertyChanged;
        }

        #endregion

        #region  Properties

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public override object Data
        {
            get
            {
                // Both raw values are unboxed to int and together form the lookup key.
                var horizontalCenter = (int)((this._horizontalCenterProperty?.Value as IValueContainer)?.Data);
                var verticalCenter = (int)((this._verticalCenterProperty?.Value as IValueContainer)?.Data);

                var key = new Tuple<int, int>(horizontalCenter, verticalCenter);

                // A pair outside the five table entries, for example (50, 0), yields -1, which
                // matches no selector index.
                if (this.SelectorTableModelToView.ContainsKey(key))
                {
                    return this.SelectorTableModelToView[key];
                }

                return -1;
            }

            set
            {
                // A null value selects index 2, the (50, 50) entry. Otherwise the boxed value is
                // unboxed as an int and used directly as the table index; for example, 1 gives
                // horizontal 100 and vertical 0.
                int index = (int)(value ?? 2);

                var command = new List<UndoableCommand>();

                // The old value is cloned before the property is overwritten below, so the undo
                // command keeps the earlier state.
                var oldHValue = this._horizontalCenterProperty.Value.Clone();
                var newHValue = PropertyHelper.GetPropertyValue(this.SelectorTableViewToModel[index].Item1, this._horizontalCenterProperty.Type);

                CommonUpdatePropertyCommand hundoableCommand;
                // Commands are built only when an undo group exists, and they carry a null focus
                // manager. The property is written either way.
                if (this.UndoGroup != null)
                {
                    hundoableCommand = new CommonUpdatePropertyCommand(GraphicObject, this._horizontalCenterProperty, this._horizontalCenterProperty.GetFullName(),
                            UndoRedoHelper.GetValueData(oldHValue),
                            UndoRedoHelper.GetValueData(newHValue), null);
                    command.Add(hundoableCommand);
                }
                this._horizontalCenterProperty.Value = newHValue;
                var oldVValue = this._verticalCenterProperty.Value.Clone();
                var newVValue = PropertyHelper.GetPropertyValue(this.SelectorTableViewToModel[index].Item2, this._verticalCenterProperty.Type);
                CommonUpdatePropertyCommand vundoableCommand;
                if (this.UndoGroup != null)
                {
                    vundoableCommand = new CommonUpdatePropertyCommand(GraphicObject, this._verticalCenterProperty, this._verticalCenterProperty.GetFullName(),
                           UndoRedoHelper.GetValueData(oldVValue),
                           UndoRedoHelper.GetValueData(newVValue), null);
                    command.Add(vundoableCommand);
                }
                this._verticalCenterProperty.Value = newVValue;

                // Both commands go into one UpdatePropertiesCommand, so the horizontal and
                // vertical changes undo together. Its description joins the graphic object's name
                // and both property names.
                var _compositeCommand = new UpdatePropertiesCommand(command, this.FocusManager)
                {
                    Description = this.GraphicObject?.Name + " " + this._horizontalCenterProperty.Name + ", " + this._verticalCenterProperty.Name + "  Value Changed"
                };
                // Without an undo group the list is empty and the null-conditional skips the push;
                // the values written above stay in place.
                this.UndoGroup?.Push(_compositeCommand, false, false);
                // Only the horizontal property's name forms the dirty mark, prefixed with "P_",
                // even though both properties changed.
                var dirtyMarkPropertyName = "P_" + this._horizontalCenterProperty.Name;
                OnPropertyModified(new PropertyChangedEventArgs(dirtyMarkPropertyName));
            }
        }

        #endregion

        #region  Methods

        /// <summary>
        /// Disposes of the presenter.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Work happens only when disposing is true. Detaching from both properties stops them
            // calling back into this view model and stops the event subscription from keeping a
            // reference to it.
            if (disposing)
            {
                base.Dispose(disposing);

                if (this._horizontalCenterProperty != null)
                {
                    this._horizontalCenterProperty.PropertyChanged -= this.OnPropertyChanged;
                    this._horizontalCenterProperty = null;
                }
                if (this._verticalCenterProperty != null)
                {
                    this._verticalCenterProperty.PropertyChanged -= this.OnPropertyChanged;
                    this._verticalCenterProperty = null;
                }
            }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            // After forwarding, Data is raised so the selector re-reads the index for the new pair
            // of values.
            base.OnPropertyChanged(() => this.Data);
        }


        #endregion
    }
}
