namespace Bellero.PropertyInspector.ViewModels
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.Infrastructure.Defines;
    using Bellero.PropertyInspector.ViewModels.PropertyViewModels;
    using Bellero.SharedInterfaces.Interfaces;
    using BrushHelper = Bellero.DomainLayer.Models.ScreenDesign.PropertyValues.BrushHelper;

    /// <summary>
    /// Font attribute struct view model
    /// </summary>
    /// <seealso cref="Bellero.PropertyInspector.ViewModels.StructPropertyViewModel" />
    public class FontAttributeStructViewModel : StructPropertyViewModel
    {
        /// <summary>
        /// The place holder property
        /// </summary>
        private PlaceholderStructViewModel placeholder;

        /// <summary>
        /// Gets or sets the font items.
        /// </summary>
        public List<AbstractPropertyViewModel> FontItems { get; set; }

        /// <summary>
        /// Gets the parent view model.
        /// </summary>
        /// <value>
        /// The parent view model.
        /// </value>
        [SuppressMessage("Stylecop", "SA1201:Elements must appear in the correct order")]
        public override AbstractPropertyViewModel ParentViewModel
        {
            get
            {
                // Both overrides delegate to the placeholder, which exists only when metadata was
                // given; otherwise they return null.
                return this.placeholder?.ParentViewModel;
            }
        }

        /// <summary>
        /// Gets the ui metadata.
        /// </summary>
        /// <value>
        /// The ui metadata.
        /// </value>
        public override PropertyInspectorMetadata UIMetadata
        {
            get
            {
                return this.placeholder?.UIMetadata;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FontAttributeStructViewModel" /> class.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="undoGroup">The undo group.</param>
        /// <param name="graphicObj">The graphic object.</param>
        /// <param name="focusManager">The focus manager.</param>
        /// <param name="factoryAggregator">The factory aggregator.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="propertyMarkerContainer">The property marker container.</param>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="metadata">The metadata.</param>
        public FontAttributeStructViewModel(IProperty property, BRASANO.MiviTia.Interfaces.Internal.IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, DomainLayer.Interface.Services.IFactoryAggregator factoryAggregator, DomainLayer.Interface.Services.ITargetService targetService, DomainLayer.Interface.Services.PropertyMarker.IPropertyMarkerContainer propertyMarkerContainer, Microsoft.Practices.Unity.IUnityContainer unityContainer, PropertyInspectorMetadata metadata)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, metadata)
        {
            this.FontItems = new List<AbstractPropertyViewModel>();
            // This new view model becomes the first entry in FontItems. It groups the style flags
            // and wraps the same property as this struct.
            var fontSizeViewModel = new FontAttributeViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, metadata) { ParentViewModel = this } as AbstractPropertyViewModel;
            this.FontItems.Add(fontSizeViewModel);
            // The layout is built only when the struct has exactly four items, and the fourth is
            // taken as the font family struct.
            if (this.Items.Count == 4)
            {
                // Add Font Family
                this.FontItems.Add(this.Items[3]);
                var fontFamily = this.FontItems[1] as StructPropertyViewModel;
                if (fontFamily != null && fontFamily.Items.Any())
                {
                    // Hides the first child of the font family struct in the grid.
                    fontFamily.Items[0].IsPropertyVisible = false;
                }

                // Getting the Font style
                var fontStyle = this.FontItems[0];
                if (fontStyle != null)
                {
                    // Without metadata the font style is neither a binding source nor a target.
                    fontStyle.UIMetadata = new Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadata() { PresentationType = "FontAttributes", IsBindingSource = metadata?.IsBindingSource == true, IsBindingTarget = metadata?.IsBindingTarget == true, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant };
                    fontStyle.UIMetadata.PropertyChanged += fontStyle.UIMetadata_PropertyChanged;
                    var fontStyleAttribute = fontStyle as FontAttributeViewModel;
                    // Single throws unless each name occurs exactly once among the items.
                    List<AbstractPropertyViewModel> fontStyleChildItem = new List<AbstractPropertyViewModel> { this.Items.Single(x => x.Name == "Bold"), this.Items.Single(x => x.Name == "Italic"), this.Items.Single(x => x.Name == "Underline") };
                    // Single also throws when the font family struct has no Enabled child, so a
                    // missing child never reaches the null check.
                    var fontEnabled = (this.FontItems[1] as StructPropertyViewModel)?.Items.Single(x => x.Name == "Enabled");
                    if (fontEnabled != null)
                    {
                        fontStyleChildItem.Add(fontEnabled);
                    }

                    if (fontStyleAttribute != null)
                    {
                        fontStyleAttribute.CreateFontAttributeProperties(fontStyleChildItem);
                    }
                }
            }

            if (metadata != null)
            {
                this.placeholder = new PlaceholderStructViewModel(this, this.TargetService, this.UnityContainer) { UIMetadata = metadata };
                // The grid shows FontItems through the placeholder instead of the raw struct
                // items.
                this.placeholder.ReplaceItems(this.FontItems);
            }
        }

        /// <summary>
        /// Gets the placeholder view model.
        /// </summary>
        /// <returns>Placeholder view model</returns>
        public PlaceholderStructViewModel GetPlaceholderViewModel()
        {
            return this.placeholder;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.FontItems = null;
            this.placeholder = null;
        }
    }
}
