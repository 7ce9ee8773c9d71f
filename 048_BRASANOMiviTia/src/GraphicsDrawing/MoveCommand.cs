/*
 * Records a move of one graphic object so it can be undone and redone, and folds successive moves
 * of the same object into one step. The start point is an absolute screen position. On each redo
 * or undo it becomes a position relative to the object's parent by subtracting the parent's
 * absolute position, which is read from the screen at that moment. The parent is then asked to
 * place the object there.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;
    using System.Collections.Generic;

    public class MoveCommand : UndoableCommand
    {
        //
        // --- メンバー変数 ---
        //

        private IGraphicObjectViewModel container;
        private IObjectLocation          location;
        private IScreenViewModel         screen;
        private IGraphicObjectViewModel       so;
        private int                      startX;
        private int                      startY;
        private int                      dx;
        private int                      dy;

        //
        // --- コンストラクタ ---
        //

        public MoveCommand(
            IGraphicObjectViewModel       so,
            IScreenViewModel        screen,
            IObjectLocation         location,
            int                     startX,
            int                     startY,
            int                     deltaX,
            int                     deltaY,
            IScreenFocusManager manager) : base(manager)
        {
            this.so        = so       ;
            this.screen    = screen   ;
            this.location  = location ;
            this.startX    = startX   ;
            this.startY    = startY   ;
            this.dx        = deltaX   ;
            this.dy        = deltaY   ;
            // The parent is captured once here. Redo and undo go through this container even if
            // so.Parent later changes.
            this.container = so.Parent;

            Description = "Move:" + so.Model.Name;
        }

        public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
        {
            return new List<IPropertyObject>() { so.Model };
        }

        public override bool MergeWith(UndoableCommand cmd)
        {
            // Only the offset comes from the newer command, while startX and startY stay from the
            // first one. The merged step therefore undoes to the first start and redoes to the
            // latest offset.
            if (cmd is MoveCommand c && ReferenceEquals(c.so, so))
            {
                // 移動距離をカレントを使って更新する
                dx = c.dx;
                dy = c.dy;
                return true;
            }

            return false;
        }

        protected override void ConcreteRedo()
        {
            // undo した時と同じ方向に移動
            var p = screen.GetAbsolutePositionOf(container);
            // With startX 100, the parent at absolute X 40 and dx 15, the object goes to relative
            // X 75. dx and dy are also passed on unchanged.
            container?.MoveTo(so.Model , location, startX - p.Item1 + dx, startY - p.Item2 + dy, dx, dy);
        }

        protected override void ConcreteUndo()
        {
            // もとの位置に戻す
            var p = screen.GetAbsolutePositionOf(container);
            container?.MoveTo(so.Model , location, startX - p.Item1, startY - p.Item2, 0, 0);
        }
    }
}
