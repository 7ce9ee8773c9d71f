using System.Collections.Generic;
using System.Linq;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Extensions;
using Domain.Core.ScreenDesign;

namespace BRASANO.Core.GraphicObjects
{
    /// <summary>
    /// The visual of a group of objects: its size is the area its members cover, so a member that
    /// moves or grows changes the group too.
    /// </summary>
    public class GroupGraphicVisual : ContainerGraphicVisual
    {
        public GroupGraphicVisual(GraphicObject model)
            : base(model)
        {
        }

        public override bool IsGroupObject => true;

        /// <summary>Writes the area the members cover into the group's model (its width and height).</summary>
        public void CacheSizes()
        {
            if (Children.Count == 0)
            {
                return;
            }

            var right = Children.Max(c => (c.Left ?? 0) + c.ActualWidth);
            var bottom = Children.Max(c => (c.Top ?? 0) + c.ActualHeight);
            Model.Width = right;
            Model.Height = bottom;
        }

        /// <summary>
        /// The records that bring back the place and size of <paramref name="elements"/> (members of
        /// this group) and of the group itself, which their change resizes.
        /// </summary>
        public UndoRedoDataCollection PrepareUndoRedoDataForElementPositionalPropertyChange(IList<IElement> elements)
        {
            var records = elements.Select(e => (UndoRedoData)new PositionUndoRedoData(e)).ToList();
            records.Add(new PositionUndoRedoData(this));
            return new UndoRedoDataCollection(records.Count, records);
        }
    }
}
