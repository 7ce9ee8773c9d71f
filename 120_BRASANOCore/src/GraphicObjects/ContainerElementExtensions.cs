using System;
using System.Windows;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

namespace BRASANO.Core.GraphicObjects
{
    /// <summary>How a container places its children: by Left/Top (a canvas) or by row and column (a grid); a container's kind is its layout's name.</summary>
    public static class ContainerElementExtensions
    {
        /// <summary>Whether a container of the kind <paramref name="containerType"/> places its children by row and column.</summary>
        public static bool DoesSupportRowColumnPositioning(this string containerType) =>
            Enum.TryParse(containerType, out LayoutType layout) && IsRowColumnLayout(layout);

        /// <summary>Whether a container of the kind <paramref name="containerType"/> places its children by Left/Top (a kind that names no layout is a group: it does).</summary>
        public static bool DoesSupportAbsolutionPositioning(this string containerType) =>
            !Enum.TryParse(containerType, out LayoutType layout) || layout == LayoutType.Canvas || layout == LayoutType.ScrollCanvas || layout == LayoutType.ZoomCanvas;

        /// <summary>Whether the container places its children by row and column.</summary>
        public static bool DoesSupportRowColumnPositioning(this IContainerElement container) =>
            container != null && (container.GetValue("LayoutType") is LayoutType layout ? IsRowColumnLayout(layout) : container.Type.DoesSupportRowColumnPositioning());

        /// <summary>
        /// Places <paramref name="element"/> in a container that lays its children out itself: in a grid, in the cell under
        /// <paramref name="position"/> (the grid's rows and columns taken as equal parts of its size); elsewhere the container's order places it.
        /// </summary>
        public static void SetElementPosition(this IContainerElement container, IElement element, Point position)
        {
            if (!container.DoesSupportRowColumnPositioning())
            {
                return;
            }

            element["Location.Row"] = GetCell(position.Y, container.ActualHeight, container.GetValue("Rows"));
            element["Location.Column"] = GetCell(position.X, container.ActualWidth, container.GetValue("Columns"));
        }

        private static bool IsRowColumnLayout(LayoutType layout) =>
            layout == LayoutType.Grid || layout == LayoutType.ScrollGrid || layout == LayoutType.MasterGrid;

        private static int GetCell(double offset, int size, object definitions)
        {
            var count = (definitions as IListProperty)?.Count ?? 1;
            if (count <= 1 || size <= 0 || double.IsNaN(offset))
            {
                return 0;
            }

            return Math.Max(0, Math.Min(count - 1, (int)(offset / ((double)size / count))));
        }
    }
}
