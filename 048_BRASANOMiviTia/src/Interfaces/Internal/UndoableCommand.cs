/*
 * Base for commands that can be undone and redone. Subclasses supply ConcreteRedo and
 * ConcreteUndo, and Redo and Undo run them first; when reselect is true, they then ask
 * GetSelectTargets for objects to select and pass them to NotifyCommandExecuted, which clears and
 * then sets focus through an optional focus manager. The merge hooks and IsEquals all return false
 * here, so no command merges unless a subclass overrides them.
 */
#region using

using System.Collections;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Helpers;

#endregion

namespace BRASANO.MiviTia.Interfaces.Internal
{
    /// <summary>
    /// 元に戻す可能な命令の基底クラス
    /// </summary>
    public abstract class UndoableCommand
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used; ClearFocus, SetFocus and
        /// SetSelectionMode then do nothing.
        /// </summary>
        private IScreenFocusManager focusManager;

        protected abstract void ConcreteRedo();

        protected abstract void ConcreteUndo();

        private string description = "";

        public bool CanAddToRedoStack { get; set; } = true;

        public UndoableCommand()
        {
            description = string.Empty;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so description is set to empty before the focus
        /// manager is stored.
        /// </summary>
        public UndoableCommand(IScreenFocusManager screenFocusManager) : this()
        {
            this.focusManager = screenFocusManager;
        }

        /// <summary>
        /// コマンド説明
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
        
        /// <summary>
        /// 後方マージソース
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public virtual bool BackwardMergeWith(UndoableCommand cmd)
        {
            return false;
        }

        /// <summary>
        /// Undo/Redo実行時に状態変更する必要のあるオブジェクト一覧を取得する
        /// </summary>
        /// <param name="undo">Undo/Redoの指定（true=Undo、false＝Redo）</param>
        /// <returns></returns>
        public virtual IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
        {
            // Returns null by default. Redo and Undo treat null as nothing to reselect, so no
            // focus change happens unless a subclass overrides this.
            return default(IEnumerable<IPropertyObject>);
        }

        /// <summary>
        /// マージ先の比較
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public virtual bool IsEquals(UndoableCommand cmd)
        {
            return false;
        }

        /// <summary>
        /// マージソース
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public virtual bool MergeWith(UndoableCommand cmd)
        {
            return false;
        }

        /// <summary>
        /// 処理を再実行する
        /// </summary>
        public virtual void Redo(bool reselect = false)
        {
            // The state change runs first, so GetSelectTargets and the focus update see the redone
            // state.
            ConcreteRedo();
            if (reselect)
            {
                // false asks for the targets to select after a redo; Undo passes true.
                var selTargets = GetSelectTargets(false);
                if (selTargets != null)
                {
                    NotifyCommandExecuted(selTargets);
                }
            }
        }

        /// <summary>
        /// 処理を戻す
        /// </summary>
        public virtual void Undo(bool reselect = false)
        {
            ConcreteUndo();
            if (reselect)
            {
                var selTargets = GetSelectTargets(true);
                if (selTargets != null)
                {
                    NotifyCommandExecuted(selTargets);
                }
            }
        }

        /// <summary>
        /// PropertyExplorerで扱うIProprtyObject実装クラス用
        /// </summary>
        /// <param name="propObject"></param>
        public virtual void UpdatePropertyObject(object propObject)
        {
        }

        /// <summary>
        /// フォーカスをクリアにする
        /// </summary>
        protected void ClearFocus()
        {
            focusManager?.ClearFocus();
        }

        /// <summary>
        /// コマンド実行後に実行する処理
        /// </summary>
        /// <param name="targets"></param>
        protected virtual void NotifyCommandExecuted(IEnumerable<IPropertyObject> targets)
        {
            // Clearing first means the previous focus is replaced rather than added to.
            this.ClearFocus();
            this.SetFocus(targets);
        }

        /// <summary>
        /// フォーカス設定
        /// </summary>
        /// <param name="targets"></param>
        protected void SetFocus(IEnumerable<IPropertyObject> targets)
        {
            // targets is copied into a new ObservableCollection before it is handed to the focus
            // manager.
            focusManager?.SetFocus(targets.ToObservableCollection());
        }

        /// <summary>
        /// 選択モード設定
        /// </summary>
        /// <param name="mode"></param>
        protected void SetSelectionMode(ObjectSelectionMode mode)
        {
            focusManager?.SetSelectionMode(mode);
        }

        /// <summary>
        /// プロパティオブジェクト同期化
        /// </summary>
        /// <param name="propertyObject"></param>
        protected void Synchronize(IPropertyObject propertyObject)
        {
            // A null object or a null Properties is skipped.
            if (propertyObject != null)
                propertyObject.Properties?.Synchronize();
        }
    }
}
