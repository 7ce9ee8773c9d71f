/*
 * Records a change of one property, named by a string, on a property object, and writes the old or
 * new IPropertyValue back into it on undo and redo. The property is looked up by name each time
 * the command runs rather than being held. Matching commands merge, so repeated edits of the same
 * property become one step.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using System.Globalization;
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;
    using BRASANO.MiviTia.Defines;
    using Bellero.SharedInterfaces.Extensions;

    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// 対象のプロパティの値を更新する Undo コマンドです。
    /// </summary>
    public class UpdateGroupObjectPropertyCommand : UndoableCommand
    {
        //
        // --- メンバー変数 ---
        //

        private IPropertyValue newValue;
        private IPropertyValue oldValue;
        private IPropertyObject propertyObj;
        private string target;

        //
        // --- コンストラクタ ---
        //

        /// <summary>
        /// <see cref="UpdateGroupObjectPropertyCommand"/> クラスの新しいインスタンスを初期化を行う。
        /// </summary>
        /// <param name="obj">処理済の <see cref="IPropertyObject"/></param>
        /// <param name="target">処理済のプロパティ名</param>
        /// <param name="oldValue">変更前のプロパティ値</param>
        /// <param name="newValue">変更後のプロパティ値</param>
        /// <param name="manager">画面のフォーカスマネージャ検索要素</param>
        public UpdateGroupObjectPropertyCommand(IPropertyObject obj, string target, IPropertyValue oldValue, IPropertyValue newValue, IScreenFocusManager manager = null)
            : base(manager)
        {
            propertyObj = obj;
            this.target = target;
            this.oldValue = oldValue;
            this.newValue = newValue;

            Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(LocalizationAssemblies.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", propertyObj?.Name, this.target);
        }

        public override bool IsEquals(UndoableCommand cmd)
        {
            // A match needs the same object by reference, since == on interface types compares
            // references, and the same property name by string value.
            return cmd is UpdateGroupObjectPropertyCommand buf && this.propertyObj == buf.propertyObj && this.target == buf.target;
        }

        public override bool MergeWith(UndoableCommand cmd)
        {
            if (cmd is UpdateGroupObjectPropertyCommand buf)
            {
                // Only the new value is replaced, so undo still restores the value from before the
                // first edit.
                this.newValue = buf.newValue;

                return true;
            }

            return false;
        }

        protected override void ConcreteRedo()
        {
            // If no property with this name is found, redo and undo leave the object as it is.
            var prop = propertyObj.FindProperty(target);
            if (prop != null)
            {
                // The IPropertyValue instance given to the constructor or to a merge is assigned
                // as it is, without Clone.
                prop.Value = newValue;
            }
        }

        protected override void ConcreteUndo()
        {
            var prop = propertyObj.FindProperty(target);
            if (prop != null)
            {
                prop.Value = oldValue;
            }
        }
    }
}
