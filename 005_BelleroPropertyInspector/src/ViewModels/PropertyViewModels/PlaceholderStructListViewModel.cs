/*
 * Wraps another struct-list view-model, held in _property, so each list element is shown reshaped
 * to mirror the child layout of a reference item, the first entry already in Items. Paging,
 * visibility, value and the next/previous commands all forward to the wrapped list. The
 * constructor subscribes to the wrapped list's CountUpdated and PropertyValueChanged events, and
 * Dispose unsubscribes them. BuildItems and UpdateItemCollection both call GetPlaceHolders, which
 * builds one PlaceholderStructViewModel per struct element through GetPlaceHolderItem and
 * AddChildProperties, recursing into nested structs. When Items is empty there is no reference,
 * GetPlaceHolders returns null and nothing is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Constants;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Helpers.Extensions;

namespace Bellero.PropertyInspector.ViewModels.PropertyViewModels
{
    /// <summary>
    /// Serves as a view-model wrapper for a List Property
    /// </summary>
    public class PlaceholderStructListViewModel : StructListPropertyViewModel
    {
        #region Constructors
        public PlaceholderStructListViewModel( StructListPropertyViewModel property , IPropertyObject propertyObject , ITargetService targetService , IUnityContainer unityContainer , IScreenFocusManager focusManager = null )
            : base( property.TargetProperty , propertyObject , targetService , unityContainer , focusManager )
        {
            IsPropertyInputEnabled = true;
            _property = property;
            property.CountUpdated += PlaceholderStructListViewModel_CountUpdated;
            property.PropertyValueChanged += PlaceholderStructListViewModel_ValueChanged;
            // The lambda reads property.UpdateParent at each call, so a callback assigned to the
            // wrapped list later is still reached.
            UpdateParent = parentProperty =>
            {
                property.UpdateParent?.Invoke( parentProperty );
            };
        }
        #endregion Constructors

        #region Overrides

        public override bool CanGoNext => _property.CanGoNext;

        public override bool CanGoPrevious => _property.CanGoPrevious;

        public override int CurrentPageIndex
        {
            get => _property.CurrentPageIndex;
            set => _property.CurrentPageIndex = value;
        }

        public override bool IsPropertyVisible
        {
            get => _property.IsPropertyVisible;
            set => _property.IsPropertyVisible = value;
        }

        public override int MaximumCount => _property.MaximumCount;

        public override DelegateCommand ShowNextItemsCommand => _property.ShowNextItemsCommand;

        public override bool ShowPaginationControl => _property.ShowPaginationControl;

        public override DelegateCommand ShowPreviousItemsCommand => _property.ShowPreviousItemsCommand;

        public override int TotalPagesCount => _property.TotalPagesCount;

        /// <summary>
        /// A plain auto-property here, not forwarded to the wrapped list like the other members.
        /// </summary>
        public override PropertyInspectorMetadata UIMetadata { get; set; }

        public override IPropertyValue Value
        {
            get
            {
                return _property.Value;
            }
            // The setter is empty, so writes through this wrapper are dropped; the value always
            // comes from the wrapped list.
            set
            {
            }
        }

        /// <summary>
        /// Left empty, so the base initialization from parameters does not run for this wrapper.
        /// </summary>
        protected override void Initialize( Dictionary<string , object> initializationParameters )
        {
        }

        public override IEnumerable GetErrors( string propertyName )
        {
            // Only "Count" reports errors; every other name returns null.
            if( propertyName == "Count" )
            {
                // Aggregate joins names in reverse order: a sequence a, b, c becomes "c.b.a";
                // TrimStart removes leading dots left by empty names.
                string fullName = Property.AncestorsAndSelf().Select( x => x.Name ).Aggregate( ( s , ss ) => ss + "." + s ).TrimStart( ".".ToCharArray() );
                return ( TargetObject as INotifyDataErrorInfo )?.GetErrors( fullName );
            }
            return null;
        }

        public override void OnLocalizationChanged()
        {
            base.OnLocalizationChanged();

            if( Items != null )
            {
                foreach( var item in Items )
                {
                    item.OnLocalizationChanged();
                }
            }
        }

        /// <summary>
        /// GetPlaceHolders must run before ClearItems, because it takes its reference from
        /// Items[0]; clearing first would leave no reference and build nothing.
        /// </summary>
        protected override void BuildItems()
        {
            var referencePlaceholders = GetPlaceHolders();
            ClearItems();
            if( referencePlaceholders == null )
                return;
            // Non-struct elements of the wrapped list get no placeholder, so Items can end up
            // shorter than the wrapped list.
            foreach( var tuple in referencePlaceholders )
                Items.Add( tuple.Item2 );
        }

        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
            // The null check and the reset to null make a second Dispose skip the unsubscribing.
            if( _property != null )
            {
                _property.CountUpdated -= PlaceholderStructListViewModel_CountUpdated;
                _property.PropertyValueChanged -= PlaceholderStructListViewModel_ValueChanged;
                _property = null;
            }
        }

        protected override void OnPropertyChanged( object sender , PropertyChangedEventArgs e )
        {
            // Every change also raises Count and Items, so views reread the forwarded count and
            // the rebuilt collection.
            RaiseBaseOnPropertyChanged( sender , e );
            OnPropertyChanged( "Count" );
            OnPropertyChanged( "Items" );
        }

        protected override void UpdatePropertyAndValue( IPropertyValue newValue )
        {
            base.UpdatePropertyAndValue( newValue );
            // After the base update, the wrapped list's UpdateParent callback receives this
            // view-model's Property.
            _property?.UpdateParent?.Invoke( Property );
        }
        #endregion Overrides

        #region Event Handlers

        void PlaceholderStructListViewModel_CountUpdated( object sender , EventArgs e )
        {
            // A count change in the wrapped list syncs Items in place instead of rebuilding it.
            UpdateItemCollection();
        }

        void PlaceholderStructListViewModel_ValueChanged( object sender , EventArgs e )
        {
            // The forwarded getters read _property, so these names are re-raised here for bindings
            // to see the wrapped list's new state.
            OnPropertyChanged( "Items" );
            OnPropertyChanged( "IsPropertyVisible" );
            OnPropertyChanged( "TotalPagesCount" );
            OnPropertyChanged( "CurrentPageIndex" );
            OnPropertyChanged( "CanGoPrevious" );
            OnPropertyChanged( "CanGoNext" );
            OnPropertyChanged( "ShowPreviousItemsCommand" );
            OnPropertyChanged( "ShowNextItemsCommand" );
        }
        #endregion Event Handlers

        #region Methods

        /// <summary>
        /// For each reference child, finds the same-named child of the element; reference names the
        /// element lacks are skipped and element children absent from the reference are left out.
        /// The placeholder's children follow the reference order.
        /// </summary>
        void AddChildProperties( StructPropertyViewModel newProperty , PlaceholderStructViewModel placeholder , StructPropertyViewModel referencePlaceholder )
        {
            if( referencePlaceholder == null )
                return;
            foreach( var referenceChild in referencePlaceholder.Items )
            {
                var existingChild = newProperty.Items.FirstOrDefault( x => x.Name == referenceChild.Name );
                if( existingChild != null )
                {
                    if( existingChild is StructPropertyViewModel structPropertyViewModel )
                    {
                        var childPlaceHolder = GetPlaceHolderItem( structPropertyViewModel , referenceChild , placeholder );
                        // If the nested placeholder kept every child, the original struct
                        // view-model is added instead; for example, children A, B, C against a
                        // reference with A, C give 2 versus 3, so the trimmed placeholder is
                        // added.
                        if( childPlaceHolder.Items.Count == structPropertyViewModel.Items.Count )
                            placeholder.Items.Add( structPropertyViewModel );
                        else
                            placeholder.Items.Add( childPlaceHolder );
                    }
                    else
                    {
                        // Non-struct children are added as the same instance, shared with the
                        // element view-model.
                        placeholder.Items.Add( existingChild );
                    }
                }
            }
        }

        PlaceholderStructViewModel GetPlaceHolderItem( StructPropertyViewModel property , AbstractPropertyViewModel referenceFavoriteItem , AbstractPropertyViewModel parent = null )
        {
            // ParentViewModel falls back to this list at top level, while nested placeholders pass
            // their enclosing placeholder; UIMetadata is copied from the wrapped struct.
            var placeholder = new PlaceholderStructViewModel( property , TargetService , UnityContainer ) {ParentViewModel = parent ?? this , UIMetadata = property.UIMetadata};
            // A reference that is not a struct leaves the placeholder with no children.
            if( referenceFavoriteItem is StructPropertyViewModel reference )
            {
                AddChildProperties( property , placeholder , reference );
            }
            return placeholder;
        }



        void UpdateItemCollection()
        {
            var referenceCount = _property.Items.Count;
            var currentCount = Items.Count;
            if( currentCount > referenceCount )
            {
                // Removes trailing items from the end so remaining indices stay valid; with 5
                // current and 3 wrapped items it removes index 4, then 3.
                for( int i = currentCount - 1; i >= referenceCount; i-- )
                {
                    RemoveItemAt( i );
                }
            }
            // Computed after trimming and still uses Items[0] as reference; when trimming emptied
            // Items it returns null and the method stops.
            var referencePlaceholders = GetPlaceHolders();
            if( referencePlaceholders == null )
                return;
            foreach( var tuple in referencePlaceholders )
            {
                // Item1 is the index in the wrapped list; positions already present are compared
                // by name, later ones are appended.
                if( tuple.Item1 < Items.Count )
                {
                    // A matching name keeps the existing item, and the freshly built placeholder
                    // for that index is discarded.
                    if( _property.Items[tuple.Item1].Name != Items[tuple.Item1].Name )
                    {
                        RemoveItemAt( tuple.Item1 );
                        Items.Insert( tuple.Item1 , tuple.Item2 );
                    }
                }
                else
                {
                    Items.Add( tuple.Item2 );
                }
            }

            // Goes through the override above, which also raises Count and Items.
            OnPropertyChanged( this , new PropertyChangedEventArgs( "Items" ) );
        }

        List<Tuple<int , PlaceholderStructViewModel>> GetPlaceHolders()
        {
            var referenceFavoriteItem = Items.FirstOrDefault();
            if( referenceFavoriteItem == null )
                return null;
            // Capacity is the wrapped count, the most entries possible since non-struct elements
            // are skipped.
            var referencePlaceholders = new List<Tuple<int , PlaceholderStructViewModel>>( _property.Items.Count );
            for( int i = 0; i < _property.Items.Count; i++ )
            {
                // Each tuple keeps the element's index so UpdateItemCollection can align it with
                // Items.
                if( _property.Items[i] is StructPropertyViewModel newProperty )
                    referencePlaceholders.Add( Tuple.Create( i , GetPlaceHolderItem( newProperty , referenceFavoriteItem ) ) );
            }
            return referencePlaceholders;
        }
        #endregion Methods

        #region Fields
        /// <summary>
        /// Set to null by Dispose.
        /// </summary>
        StructListPropertyViewModel _property;
        #endregion Fields
    }
}
