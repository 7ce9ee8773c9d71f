using System;
using System.Collections.Generic;
using BelleRo.ScreenDesigner.Core.Contracts;

namespace BelleRo.ScreenDesigner.Core.Editor
{
    /// <summary>
    /// Finds the elements of a screen canvas by id, at any depth of its containers.
    /// </summary>
    public class ElementLookup
    {
        private readonly ElementCollection _roots;

        public ElementLookup(ElementCollection roots)
        {
            _roots = roots;
        }

        /// <summary>The element with this id, or null when the canvas holds none.</summary>
        public IElement this[Guid id]
        {
            get
            {
                foreach (var element in Enumerate())
                {
                    if (element.Id == id)
                    {
                        return element;
                    }
                }
                return null;
            }
        }

        public int Count
        {
            get
            {
                var count = 0;
                foreach (var _ in Enumerate())
                {
                    count++;
                }
                return count;
            }
        }

        /// <summary>The content displays of the canvas (the elements of the tool "ContentDisplay"), at any depth.</summary>
        public IList<IElement> GetContentDisplays()
        {
            var contentDisplays = new List<IElement>();
            foreach (var element in Enumerate())
            {
                if (element.GetValue("SubType") as string == "ContentDisplay")
                {
                    contentDisplays.Add(element);
                }
            }
            return contentDisplays;
        }

        /// <summary>Every element of the canvas, containers before their children.</summary>
        internal IEnumerable<IElement> Enumerate()
        {
            var pending = new Stack<IElement>(_roots);
            while (pending.Count > 0)
            {
                var element = pending.Pop();
                yield return element;
                if (element is IContainerElement container && container.Children != null)
                {
                    foreach (var child in container.Children)
                    {
                        pending.Push(child);
                    }
                }
            }
        }
    }
}
