namespace Bellero.CommonControls
{
    using System.Windows.Media;

    /// <summary>
    /// グラデーションバーで使用するカラーエレメントを保持するクラス
    /// </summary>
    public class GradientBarColorElement : ColorElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GradientBarColorElement"/> class.
        /// </summary>
        /// <param name="color">色</param>
        /// <param name="index">色のインデックス</param>
        /// <param name="offset">オフセット</param>
        public GradientBarColorElement(Color color, int index, double offset)
            : base(color, index, offset)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GradientBarColorElement" /> class.
        /// </summary>
        /// <param name="colorElement">カラーエレメント</param>
        public GradientBarColorElement(ColorElement colorElement)
            : this(colorElement.Color, colorElement.ColorIndex, colorElement.Offset)
        {
            // The base constructors reset UseColorId to false, so it has to be copied after them.
            this.UseColorId = colorElement.UseColorId;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            ColorElement element = obj as ColorElement;
            if (element == null)
            {
                return false;
            }

            // Unlike the base class, the colour must also match here, even for indirect elements
            // that share an index. obj may be any ColorElement.
            if (!this.Color.Equals(element.Color)
                || !base.Equals(obj))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ハッシュコードを返します
        /// </summary>
        /// <returns>オブジェクトの識別値</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
