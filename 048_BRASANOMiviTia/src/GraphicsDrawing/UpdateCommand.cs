/*
 * Applies a keyed value change through an IUndoProcessor and lets later update commands be
 * attached to it, so that all of them redo and undo as one step. The processor does the actual
 * work: redo hands it the key with the new value, and undo hands it the key with the old value.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using System.Collections.Generic;
    using System.Linq;
    using BRASANO.MiviTia.Interfaces.Internal;

    /// <summary>
    /// undo 操作を行う <see cref="UpdateCommand{TKey, TValue}"/> クラスです。
    /// </summary>
    /// <typeparam name="TKey">key の型</typeparam>
    /// <typeparam name="TValue">undo する値の型</typeparam>
    public class UpdateCommand<TKey, TValue> : UndoableCommand, IUpdateCommand
    {
        //
        // --- メンバー変数 ---
        //
        private TKey                                key;
        private IList<UndoableCommand>              margedCommand;
        private TValue                              newValue;
        private TValue                              oldValue;
        private IUndoProcessor<TKey, TValue>        undoProcessor;

        //
        // --- コンストラクタ ---
        //

        /// <summary>
        /// <see cref="UpdateCommand{TKey, TValue}"/> クラスの新しいインスタンスを初期化を行う。
        /// </summary>
        /// <param name="undoProcessor">実際の undo 操作を行うオブジェクト</param>
        /// <param name="key">操作を行う値</param>
        /// <param name="oldValue">変更前の値</param>
        /// <param name="newValue">変更後の値</param>
        public UpdateCommand(IUndoProcessor<TKey, TValue> undoProcessor, TKey key, TValue oldValue, TValue newValue)
        {
            this.oldValue     = oldValue    ;
            this.newValue     = newValue    ;
            this.undoProcessor= undoProcessor;
            this.key          = key         ;
            this.margedCommand= new List<UndoableCommand>();
        }

        //
        // --- public メソッド ---
        //
        public override bool MergeWith(UndoableCommand cmd)
        {
            // Any IUpdateCommand is accepted, whatever its key, and is kept in arrival order.
            if (cmd is IUpdateCommand)
            {
                margedCommand.Add(cmd);
                return true;
            }
            return false;
        }

        //
        // --- protected メソッド ---
        //
        protected override void ConcreteRedo()
        {
            undoProcessor.Redo(key, newValue);
            foreach(var cmd in margedCommand)
            {
                // Attached commands redo after this command's own change, in the order they were
                // merged.
                cmd.Redo(false);
            }
        }

        protected override void ConcreteUndo()
        {
            // コマンドの逆順で実行する
            foreach(var cmd in margedCommand.Reverse())
            {
                cmd.Undo(false);
            }
            undoProcessor.Undo(key, oldValue);
        }
    }
}
