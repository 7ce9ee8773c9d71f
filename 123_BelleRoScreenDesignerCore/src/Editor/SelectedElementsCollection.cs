using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelleRo.ScreenDesigner.Core.Contracts;

namespace BelleRo.ScreenDesigner.Core.Editor
{
    /// <summary>
    /// The elements selected on a screen canvas, in the order they were selected.
    /// </summary>
    public class SelectedElementsCollection : ObservableCollection<IElement>
    {
        /// <summary>
        /// Selected elements that the user cannot move: those whose container lays them out itself
        /// instead of placing them by Left/Top.
        /// </summary>
        public int ImmovableObjectCount => this.Count(e => e.GetParent() is IContainerElement parent && !parent.IsElementPositioningAbsolute);

        /// <summary>Replaces the selection by the given elements (each once).</summary>
        public void SelectOnly(IEnumerable<IElement> elements)
        {
            var wanted = elements.Where(e => e != null).Distinct().ToList();
            foreach (var element in this.Except(wanted).ToList())
            {
                Remove(element);
            }
            foreach (var element in wanted.Where(e => !Contains(e)))
            {
                Add(element);
            }
        }

        protected override void InsertItem(int index, IElement item)
        {
            if (item == null || Contains(item))
            {
                return;
            }
            base.InsertItem(index, item);
        }
    }
}
