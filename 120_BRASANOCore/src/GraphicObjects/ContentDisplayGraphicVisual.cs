using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BelleRo.ScreenDesigner.Core.Contracts;
using BRASANO.Core.Contracts;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

namespace BRASANO.Core.GraphicObjects
{
    /// <summary>
    /// The visual of a content display: it shows the objects of the content whose number its model names
    /// (<see cref="ContentDisplay.ScreenId"/>), as the content element loader hands them over.
    /// </summary>
    public class ContentDisplayGraphicVisual : GraphicVisualBase
    {
        public ContentDisplayGraphicVisual(GraphicObject model)
            : base(model)
        {
            InvalidateContent();
        }

        /// <summary>The number of the content shown; 0 while none is chosen.</summary>
        public int ContentId
        {
            get
            {
                var value = GetValue(nameof(ContentDisplay.ScreenId));
                return PrimitiveValueConverter.TryConvertToNumber<int>(value is BindingValue binding ? binding.FallbackValue : value) ?? 0;
            }
        }

        /// <summary>The unique id of the content shown (the loaded content's root carries it); null while none is loaded.</summary>
        public Guid? ContentUniqueId => RootElement?.Id;

        /// <summary>The root of the content's objects; null while none is loaded.</summary>
        public IElement RootElement { get; private set; }

        /// <summary>The content displays inside the content shown, at any depth.</summary>
        public IEnumerable<ContentDisplayGraphicVisual> NestedContentDisplays =>
            Descendants(RootElement).OfType<ContentDisplayGraphicVisual>().SelectMany(d => new[] { d }.Concat(d.NestedContentDisplays));

        protected override int VisualChildrenCount => RootElement?.ToVisual() == null ? 0 : 1;

        protected override Visual GetVisualChild(int index) => RootElement.ToVisual();

        /// <summary>Loads the content shown again (its number or its objects changed).</summary>
        public async void InvalidateContent()
        {
            var loader = DependencyProvider.ContentElementLoader;
            var root = loader == null || ContentId <= 0 ? null : await loader.GetContentRootElementAsync(ContentId).ConfigureAwait(true);
            if (RootElement?.ToVisual() != null)
            {
                RemoveVisualChild(RootElement.ToVisual());
            }

            RootElement = root;
            if (root?.ToVisual() != null && VisualTreeHelper.GetParent(root.ToVisual()) == null)
            {
                AddVisualChild(root.ToVisual());
            }

            InvalidateMeasure();
            InvalidateVisual();
        }

        private static IEnumerable<IElement> Descendants(IElement element)
        {
            if (!(element is IContainerElement container) || container.Children == null)
            {
                yield break;
            }

            foreach (var child in container.Children)
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
