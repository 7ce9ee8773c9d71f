/*
 * Moves one child to another position among its parent's PropertyObjects and back again, keeping
 * both the index it had and the index it should get.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;
    using System.Collections.Generic;

    public class OrderChangeCommand : UndoableCommand
    {
        //
        // --- メンバー変数 ---
        //

        private int                 new_index;
        private int                 old_index;
        private IPropertyObject     parent;
        private IPropertyObject     so;

        //
        // --- コンストラクタ ---
        //

        public OrderChangeCommand(IPropertyObject so, int index, IPropertyObject parent)
        {
            Description = "Order:" + so.Name;

            this.parent  = parent;
            this.so      = so;
            // The old index is read when the command is built, so it must be built before the
            // order changes. A child that is not in the list gives -1.
            this.old_index = this.parent.PropertyObjects.IndexOf(this.so);

            this.new_index = index;
        }

        public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
        {
            return new List<IPropertyObject>() { so };
        }

        //
        // --- public メソッド ---
        //

        protected override void ConcreteRedo()
        {
            parent.PropertyObjects.Remove(so);
            // Removal comes first, so the index given to Insert is applied while so is already out
            // of PropertyObjects.
            parent.Insert(new_index, so);
        }

        protected override void ConcreteUndo()
        {
            parent.PropertyObjects.Remove(so);
            parent.Insert(old_index, so);
        }
    }
}
