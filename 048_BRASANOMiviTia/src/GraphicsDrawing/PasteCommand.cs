/*
 * Adds a pasted object to a parent on redo and removes it from the parent's PropertyObjects on
 * undo.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;

    public  class PasteCommand : UndoableCommand
    {
        //
        // --- メンバー変数 ---
        //

        private IPropertyObject parent;
        private IPropertyObject so;

        //
        // --- コンストラクタ ---
        //

        public PasteCommand(IPropertyObject so, IPropertyObject parent)
        {
            Description = "Paste:" + so.Name;

            this.parent  = parent;
            this.so      = so;
        }

        protected override void ConcreteRedo()
        {
            parent.Add(so);
            // Synchronize is called on the pasted object after the change on both paths.
            Synchronize(so);
        }

        protected override void ConcreteUndo()
        {
            parent.PropertyObjects.Remove(so);
            Synchronize(so);
        }
    }
}
