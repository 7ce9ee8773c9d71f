/*
 * Wraps a StructPropertyViewModel so its Items can hold a chosen subset of children, while
 * visibility and display name forward to the wrapped struct. The constructor subscribes to the
 * wrapped struct's VisibilityChanged to re-raise IsPropertyVisible, and Dispose unsubscribes it.
 * Children come from outside, through Items or ReplaceItems, as PlaceholderStructListViewModel
 * does when it fills placeholders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels.PropertyViewModels
{
    /// <summary>
    /// Serves as a view-model wrapper for a Structure Property
    /// </summary>
    public class PlaceholderStructViewModel : StructPropertyViewModel
    {
        #region Constructors
        public PlaceholderStructViewModel( StructPropertyViewModel property , ITargetService targetService , IUnityContainer unityContainer )
            : base( property.TargetProperty , targetService , unityContainer )
        {
            this.property = property;
            // The favorite flag is copied once here and does not follow later changes on the
            // wrapped struct.
            IsFavoriteEnabled = property.IsFavoriteEnabled;
            IsPropertyInputEnabled = true;
            property.VisibilityChanged += PlaceholderStructViewModel_VisibilityChanged;
        }
        #endregion Constructors

        #region Overrides

        public override bool IsPropertyVisible
        {
            get => property.IsPropertyVisible;
            set => property.IsPropertyVisible = value;
        }

        public override string PropertyDisplayName => property.PropertyDisplayName;

        public override PropertyInspectorMetadata UIMetadata { get; set; }

        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
            // The null check and reset make a second Dispose skip the unsubscribing.
            if( property != null )
            {
                property.VisibilityChanged -= PlaceholderStructViewModel_VisibilityChanged;
                property = null;
            }
        }

        protected override void DisposeItems()
        {
            // Only placeholder children are disposed; other children may be the same instances
            // held by the wrapped struct and are not disposed here.
            Items.Where( item => item is PlaceholderStructListViewModel
                                 || item is PlaceholderStructViewModel )
                                .ForEach( DisposeItem );
        }

        /// <summary>
        /// Left empty, so the base handling of these change notifications is skipped for
        /// placeholders.
        /// </summary>
        protected override void OnPropertyChanged( object sender , PropertyChangedEventArgs e )
        {
        }
        #endregion Overrides

        #region Event Handlers
        void PlaceholderStructViewModel_VisibilityChanged( object sender , EventArgs e )
        {
            OnPropertyChanged( "IsPropertyVisible" ); 
        }

        #endregion Event Handlers

        #region Methods
        public void ReplaceItems( IEnumerable<AbstractPropertyViewModel> items )
        {
            ClearItems();
            // Clears first; a null sequence leaves Items empty.
            items?.ForEach( Items.Add );
        }

        public override void OnLocalizationChanged()
        {
            base.OnLocalizationChanged();

            // After the base call, each child gets the localization change too.
            if( Items != null )
            {
                foreach( var item in Items )
                {
                    item.OnLocalizationChanged();
                }
            }
        }

        #endregion Methods

        #region Fields
        StructPropertyViewModel property;
        #endregion Fields
    }
}
