/*
 * Records a drag of one resize handle of a graphic object, given by handle number and offset, as
 * an undoable step that the object's parent carries out. Undo moves the handle back with an offset
 * of zero. It then sets Height and Width back to null where the value is set and its watermark
 * prints the same as its default watermark.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using Bellero.SharedInterfaces.Interfaces;
    using System.Linq;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;
    using System.Collections.Generic;

    public class MoveHandleCommand : UndoableCommand
    {
        //
        // --- メンバー変数 ---
        //

        private IGraphicObjectViewModel container;
        private int                      handle;
        private int                      dx, dy;
        private IObjectLocation          location;
        private IGraphicObjectViewModel       so;

        //
        // --- コンストラクタ ---
        //

        public MoveHandleCommand(
            IGraphicObjectViewModel       so,
            IObjectLocation         location,
            int                     handle,
            int                     deltaX,
            int                     deltaY,
            IScreenFocusManager manager) : base(manager)
        {
            this.so        = so       ;
            this.location  = location ;
            this.handle    = handle   ;
            this.dx        = deltaX   ;
            this.dy        = deltaY   ;
            // The parent is fixed at construction, and redo and undo call MoveHandle on it
            // directly, so the object is expected to have a parent when the command runs.
            this.container = so.Parent;
            
            Description = "Size:" + so.Model.Name;
        }

        public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
        {
            return new List<IPropertyObject>() { so.Model };
        }

        /// <summary>
        /// Keeps the newer offset so a whole drag becomes one undo step; only drags of the same
        /// handle on the same object merge.
        /// </summary>
        public override bool MergeWith(UndoableCommand cmd)
        {
            if (cmd is MoveHandleCommand c && ReferenceEquals(c.so, so) && c.handle == handle)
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
            // dx and dy hold the total offset since the drag began, because MergeWith replaces
            // them rather than adding to them.
            container.MoveHandle(so, location, handle, dx, dy);
        }

        protected override void ConcreteUndo()
        {
            // もとの位置に戻す
            container.MoveHandle(so, location, handle, 0, 0);

            // 変更があったプロパティのみ Undo 時にリセット操作を行う （Height/Width 単位は % のため）
            SetDefaultPropertyValue("Height");
            SetDefaultPropertyValue("Width");
        }

        private void SetDefaultPropertyValue(string propertyName)
        {
            // If Properties is null, FirstOrDefault is skipped, targetProperty is null and nothing
            // is reset.
            var targetProperty = so.Properties?.FirstOrDefault(x => x.Name == propertyName);
            if (targetProperty is IWatermarkForProperty wmProp && targetProperty.Value != null)
            {
                // Both watermarks go through ToString before comparing, and two null watermarks
                // also count as equal, which leads to a reset.
                if (wmProp.DefaultWatermark?.ToString() == wmProp.Watermark?.ToString())
                {
                    targetProperty.Value = null;
                }
            }
        }
    }
}
