/*
 * Records a change of one IProperty on a property object from an old to a new IPropertyValue and
 * writes one or the other to the property's Value on undo and redo. Values go through Clone when
 * stored, when merged and when applied, and null values stay null. Commands for the same object
 * and property merge, so a series of edits undoes to the first value.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using System.Collections.Generic;
    using System.Globalization;
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;
    using BRASANO.MiviTia.Defines;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// 対象のプロパティの値を更新する Undo コマンドです。
    /// </summary>
    public class UpdatePropertyCommand : UndoableCommand
    {
        //
        // --- メンバー変数 ---
        //

        private IPropertyValue      newValue;
        private IPropertyValue      oldValue;
        private IPropertyObject     propertyObj;
        private IProperty           target;

        //
        // --- コンストラクタ ---
        //

        /// <summary>
        /// <see cref="UpdatePropertyCommand"/> クラスの新しいインスタンスを初期化を行う。
        /// </summary>
        /// <param name="obj">処理済の <see cref="IPropertyObject"/></param>
        /// <param name="target">処理済の <see cref="IProperty"/></param>
        /// <param name="oldValue">変更前のプロパティ値</param>
        /// <param name="newValue">変更後のプロパティ値</param>
        /// <param name="manager">画面のフォーカスマネージャ検索要素</param>
        public UpdatePropertyCommand(IPropertyObject obj, IProperty target, IPropertyValue oldValue, IPropertyValue newValue, IScreenFocusManager manager = null)
            : base(manager)
        {
            propertyObj = obj;
            this.target = target;
            this.oldValue = oldValue?.Clone();
            // Only the Clone results are stored, not the given instances. Because of ?., a null
            // old value stays null, so undo can set Value back to null.
            this.newValue = newValue?.Clone();

            Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(LocalizationAssemblies.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", propertyObj?.Name, this.target?.Name);
        }

        /// <summary>
        /// Gets object includes changed PropertyValue.
        /// </summary>
        public IPropertyObject PropertyObject => propertyObj;

        public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
        {
            if (propertyObj == null || propertyObj.Type == "Screen" || propertyObj.Type == "Content")
            {
                return null;
            }

            return new List<IPropertyObject>() { propertyObj };
        }

        public override bool IsEquals(UndoableCommand cmd)
        {
            // Object and property are compared by reference, as == does on interface types.
            return cmd is UpdatePropertyCommand buf && this.propertyObj == buf.propertyObj && this.target == buf.target;
        }

        public override bool MergeWith(UndoableCommand cmd)
        {
            if (cmd is UpdatePropertyCommand buf)
            {
                // Only newValue is replaced. oldValue from the first command stays, so undo
                // returns to the value before the whole series.
                this.newValue = buf.newValue?.Clone();

                return true;
            }

            return false;
        }

        protected override void ConcreteRedo()
        {
            // Each apply passes a fresh Clone to the property rather than the stored instance
            // itself.
            target.Value = newValue?.Clone();
        }

        protected override void ConcreteUndo()
        {
            target.Value = oldValue?.Clone();
        }
    }
}
