/*
 * Renames a property object and can revert the name. Screens and navigation folders get extra
 * handling because their loaded instance can be a different object from the one stored here. For
 * those, redo and undo look up the loaded instance by id and set the name on it as well as on the
 * stored object. UpdatePropertyObject can swap in a newer instance that has the same name.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using System;
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;
    using BRASANO.MiviTia.Defines;
    using WPFLocalizeExtension.Extensions;

    using System.Collections.Generic;
    using System.Text;
    using System.Linq;

    /// <summary>
    /// 対象のオブジェクトの名前を更新する Undo コマンドです。
    /// </summary>
    public class UpdateNameCommand : UndoableCommand
    {
        //
        // --- メンバー変数 ---
        //
        private const string BLANK_SPACE = " ";
        private string newValue;
        private string oldValue;
        private IPropertyObject propertyObj;
        private int? screenId;

        //
        // --- コンストラクタ ---
        //

        /// <summary>
        /// <see cref="UpdateNameCommand"/> クラスの新しいインスタンスを初期化を行う。
        /// </summary>
        /// <param name="obj">処理済の <see cref="IPropertyObject"/></param>
        /// <param name="objName">obj 名</param>
        /// <param name="oldValue"> 元の名前</param>
        /// <param name="newValue"> 新しい名前</param>
        /// <param name="manager">IScreenFocusManager</param>
        /// <param name="propertyName">プロパティ名</param>
        /// <param name="description">操作内容</param>
        public UpdateNameCommand(
            IPropertyObject obj,  string objName, string oldValue, string newValue, IScreenFocusManager manager
            , string propertyName, string description) : base(manager)
        {
            this.propertyObj = obj;
            this.newValue    = newValue;
            this.oldValue    = oldValue;

            if (obj is IScreen scr)
            {
                // The screen id is taken once here, so a null id later means the object was not a
                // screen at construction.
                this.screenId = scr.Id;
            }

            var sb = new StringBuilder();
            sb.Append(objName);
            sb.Append(BLANK_SPACE);
            sb.Append(propertyName);
            sb.Append(BLANK_SPACE);
            sb.Append(description);
            sb.Append(BLANK_SPACE);
            sb.Append(newValue);

            this.Description = sb.ToString();
        }

        public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
        {
            // A missing object, a screen or a content gives no selection targets.
            if (propertyObj == null || propertyObj.Type == "Screen" || propertyObj.Type == "Content")
            {
                return null;
            }

            return new List<IPropertyObject>() { propertyObj };
        }

        public override void UpdatePropertyObject(object propObject)
        {
            if (this.propertyObj is IScreen || this.propertyObj is INavigationFolder)
            {
                // 参照先のオブジェクトが、もともと格納していたオブジェクトと違う場合は、更新する。
                if (propObject is IPropertyObject propOObj && string.Equals(propOObj.Name, this.propertyObj.Name))
                {
                    this.propertyObj = propOObj;
                }
            }
        }

        //
        // --- protected メソッド ---
        //

        protected override void ConcreteRedo()
        {
            GetTargetObject().Name = this.newValue;
            // Both objects are set because GetTargetObject may return a loaded instance other than
            // propertyObj. When it returns propertyObj itself, the name is simply set twice.
            this.propertyObj.Name  = this.newValue;
        }

        protected override void ConcreteUndo()
        {
            GetTargetObject().Name = this.oldValue;
            this.propertyObj.Name  = this.oldValue;
        }

        private IPropertyObject GetTargetObject()
        {
            if (this.propertyObj is IScreen thisScreen && this.screenId.HasValue)
            {
                // A screen whose loaded instance is not found falls through to the stored object;
                // it never tries the folder branch.
                var result = thisScreen.GetLoadedScreen(this.screenId.Value);
                if (result != null)
                {
                    return result;
                }
            }
            else if (this.propertyObj is INavigationFolder thisFolder)
            {
                // The folder's current Id is used, not a value saved at construction.
                var result = thisFolder.GetLoadedFolder(thisFolder.Id);
                if (result != null)
                {
                    return result;
                }
            }

            return this.propertyObj;
        }
    }
}
