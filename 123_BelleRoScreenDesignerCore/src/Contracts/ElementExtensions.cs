using System;
using System.Collections.Generic;

namespace BelleRo.ScreenDesigner.Core.Contracts
{
    public static class ElementExtensions
    {
        /// <summary>The element as the type that implements it (a visual class), or null.</summary>
        public static T To<T>(this IElement element) where T : class
        {
            return element as T;
        }

        /// <summary>
        /// The property value converted to <typeparamref name="T"/>; default(T) when the element has
        /// no such value or it does not convert.
        /// </summary>
        public static T GetValueOrDefault<T>(this IElement element, string propertyName)
        {
            var value = element.GetValue(propertyName);
            if (value is T typed)
            {
                return typed;
            }
            if (value == null)
            {
                return default;
            }
            try
            {
                var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                return (T)Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                return default;
            }
        }

        /// <summary>The name of the element as undo steps show it, or null when it has none.</summary>
        public static string GetElementDescription(this IElement element) => element?.GetValue("Name") as string;

        /// <summary>The visual of the element, null for no element.</summary>
        public static System.Windows.Media.Visual AsVisual(this IElement element) => element?.ToVisual();

        /// <summary>Whether the container places its children by Left/Top (what grouping needs).</summary>
        public static bool DoesSupportAbsolutionPositioning(this IContainerElement container) =>
            container != null && container.IsElementPositioningAbsolute;

        /// <summary>Each element, then the elements inside it (the children of a container), depth first.</summary>
        public static IEnumerable<IElement> EnumerateSelfAndDescendants(this IEnumerable<IElement> elements)
        {
            foreach (var element in elements)
            {
                yield return element;
                if (!(element is IContainerElement container) || container.Children == null)
                {
                    continue;
                }

                foreach (var descendant in container.Children.EnumerateSelfAndDescendants())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>The area the element takes in its parent (its place and its actual size).</summary>
        public static System.Windows.Rect GetBounds(this IElement element) =>
            new System.Windows.Rect(element.Left ?? 0, element.Top ?? 0, element.ActualWidth, element.ActualHeight);
    }
}
