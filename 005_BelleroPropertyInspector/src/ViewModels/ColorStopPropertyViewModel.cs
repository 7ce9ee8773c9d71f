/*
 * Pairs the Offset and Color child properties of one collection value with view models of their
 * own and relays their events outward. ColorChanged carries each colour the colour view model
 * reports, with an empty name. PropertyModified carries the offset view model's modifications.
 * Disposal unhooks and disposes both children, and runs only once.
 */
using Bellero.CommonControls;
using Bellero.CommonControls.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.ComponentModel;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels
{
    public class ColorStopPropertyViewModel : IDisposable
    {
        #region Public Constructors

        public ColorStopPropertyViewModel(IPropertyCollectionValue collection, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, IColorControl colorSetControl = null, IColorControl standardColorControl = null)
        {
            this.Initialize(collection, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, colorSetControl, standardColorControl);
        }

        #endregion Public Constructors

        #region Public Properties

        public ColorPropertyViewModel ColorViewModel { get; private set; }

        public PropertyViewModel OffsetViewModel { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Writes an offset reported from elsewhere into the offset view model's Data.
        /// </summary>
        public void OnOffsetChanged(object sender, OffsetChangedEventArgs e)
        {
            this.OffsetViewModel.Data = e.Offset;
        }

        #endregion Public Methods

        #region Private Methods

        private void Initialize(IPropertyCollectionValue collection, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, IColorControl colorSetControl, IColorControl standardColorControl)
        {
            // Children are matched by exact name; any other name is skipped, and a repeated name
            // replaces the view model built for the earlier one.
            foreach (IProperty property in collection)
            {
                switch (property.Name)
                {
                    case "Offset":
                        this.OffsetViewModel = new PropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
                        this.OffsetViewModel.PropertyModified += this.OnPropertyModified;
                        break;

                    case "Color":
                        // The colour view model is created with its property marker hidden.
                        this.ColorViewModel = new ColorPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, false, colorSetControl, standardColorControl);
                        this.ColorViewModel.NotifyColorChanged += this.OnColorChanged;
                        break;
                }
            }
        }

        private void OnColorChanged(ColorElement colorElement)
        {
            // Receivers get only the colour; the name passed to the args is empty.
            this.ColorChanged?.Invoke(this, new ColorValueChangedEventArgs(string.Empty) { ColorElement = colorElement });
        }

        private void OnPropertyModified(object sender, PropertyChangedEventArgs e)
        {
            this.PropertyModified?.Invoke(this, e);
        }

        #endregion Private Methods

        #region IDisposable Support

        public event ColorElementChangedEventHandler ColorChanged;
        public event PropertyChangedEventHandler PropertyModified;

        /// <summary>
        /// Stops a second Dispose call from running the cleanup again.
        /// </summary>
        private bool disposedValue = false;

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Relies on both Offset and Color having been found in Initialize; each view
                    // model is unhooked, disposed and then cleared.
                    this.OffsetViewModel.PropertyModified -= this.OnPropertyModified;
                    this.OffsetViewModel.Dispose();
                    this.OffsetViewModel = null;

                    this.ColorViewModel.NotifyColorChanged -= this.OnColorChanged;
                    this.ColorViewModel.Dispose();
                    this.ColorViewModel = null;
                }

                disposedValue = true;
            }
        }

        #endregion IDisposable Support
    }
}
