/*
 * Stores an old and a new description text for an IDescription object and writes one or the other
 * into it on undo and redo. The command's own Description, used as the undo entry's label, is
 * built once in the constructor.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;
    using System.Text;

    /// <summary>
    /// 対象のオブジェクトの説明を更新する Undo コマンドです。
    /// </summary>
    public class UpdateDescriptionCommand : UndoableCommand
    {
        //
        // --- メンバー変数 ---
        //
        private const string BLANK_SPACE = " ";
        private IDescription        descriptionObj;
        private string              newValue;
        private string              oldValue;

        //
        // --- コンストラクタ ---
        //

        /// <summary>
        /// <see cref="UpdateDescriptionCommand"/> クラスの新しいインスタンスを初期化を行う。
        /// </summary>
        /// <param name="objName">obj 名</param>
        /// <param name="obj">処理済の <see cref="IDescription"/></param>
        /// <param name="oldValue"> 元の説明</param>
        /// <param name="newValue"> 新しい説明</param>
        /// <param name="manager">IScreenFocusManager</param>
        /// <param name="propertyName">プロパティ名</param>
        /// <param name="description">操作内容</param>
        public UpdateDescriptionCommand(
            string objName, IDescription obj, string oldValue, string newValue, IScreenFocusManager manager
            , string propertyName, string description) : base(manager)
        {
            this.descriptionObj = obj;
            this.newValue = newValue;
            this.oldValue = oldValue;

            var sb = new StringBuilder();
            sb.Append(objName);
            sb.Append(BLANK_SPACE);
            sb.Append(propertyName);
            sb.Append(BLANK_SPACE);
            sb.Append(description);
            sb.Append(BLANK_SPACE);
            // The parts are joined by single spaces. For example, object "Label1", property
            // "Text", operation "set" and value "Hi" give "Label1 Text set Hi". A null part adds
            // nothing, but its spaces stay.
            sb.Append(newValue);

            this.Description = sb.ToString();
        }

        //
        // --- protected メソッド ---
        //

        protected override void ConcreteRedo()
        {
            // descriptionObj.Description is the target object's text, not this command's
            // Description label.
            descriptionObj.Description = newValue;
        }

        protected override void ConcreteUndo()
        {
            descriptionObj.Description = oldValue;
        }
    }
}
