namespace Bellero.CommonControls
{
    using System.Text;
    using System.Windows.Media;

    /// <summary>
    /// 色の構成情報を保持するクラス
    /// </summary>
    public class ColorElement
    {
        /// <summary>
        /// 色
        /// </summary>
        private Color _color;

        /// <summary>
        /// 色のインデックス
        /// </summary>
        private int _colorIndex;

        /// <summary>
        /// オフセット値
        /// </summary>
        private double _offset;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorElement"/> class.
        /// </summary>
        public ColorElement()
        {
            // -1 marks "no index" and "no offset". IsIndirect relies on this value, so -1 can
            // never be used as a real index.
            this._colorIndex = -1;
            this._offset = -1d;
            this.UseColorId = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorElement"/> class.
        /// </summary>
        /// <param name="color">色</param>
        public ColorElement(Color color)
            : this()
        {
            this._color = color;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorElement"/> class.
        /// </summary>
        /// <param name="color">色</param>
        /// <param name="offset">オフセット値</param>
        public ColorElement(Color color, double offset)
            : this(color)
        {
            this._offset = offset;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorElement"/> class.
        /// </summary>
        /// <param name="color">色</param>
        /// <param name="index">色のインデックス</param>
        public ColorElement(Color color, int index)
            : this(color)
        {
            this._colorIndex = index;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorElement"/> class.
        /// </summary>
        /// <param name="color">色</param>
        /// <param name="index">色のインデックス</param>
        /// <param name="offset">オフセット値</param>
        public ColorElement(Color color, int index, double offset)
            : this(color, index)
        {
            this._offset = offset;
        }

        /// <summary>
        /// Gets α
        /// </summary>
        public byte A
        {
            get
            {
                return this.Color.A;
            }
        }

        /// <summary>
        /// Gets 色
        /// </summary>
        public Color Color
        {
            get
            {
                return this._color;
            }
        }

        /// <summary>
        /// Gets 色のインデックス
        /// </summary>
        public int ColorIndex
        {
            get
            {
                return this._colorIndex;
            }
        }

        /// <summary>
        /// Gets a value indicating whether ColorIndexが有効かどうか
        /// </summary>
        public bool IsIndirect
        {
            get
            {
                // Any value other than -1, including other negatives, counts as indirect.
                return this._colorIndex != -1;
            }
        }

        /// <summary>
        /// Gets オフセット値
        /// </summary>
        public double Offset
        {
            get
            {
                return this._offset;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether カラーエレメントを使用するかどうか
        /// </summary>
        public bool UseColorId { get; set; }

        /// <summary>
        /// Gets Value
        /// </summary>
        public int Value
        {
            get
            {
                if (!this.IsIndirect)
                {
                    // Packs the colour as 0xRRGGBB and drops alpha, so R=0x12, G=0x34, B=0x56
                    // gives 0x123456. Indirect elements return the index instead, so the same
                    // number can mean either one.
                    return (this.Color.R << 16) | (this.Color.G << 8) | this.Color.B;
                }
                else
                {
                    return this.ColorIndex;
                }
            }
        }

        /// <summary>
        /// デタッチコピーを作る
        /// </summary>
        /// <returns>ディープコピーされたColorElement</returns>
        public ColorElement Clone()
        {
            return new ColorElement(this._color, this._colorIndex, this._offset);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var element = obj as ColorElement;
            if (element == null)
            {
                return false;
            }

            // A direct element and an indirect element never compare equal, even when their
            // colours match.
            if (this.IsIndirect != element.IsIndirect)
            {
                return false;
            }

            // Offsets must match exactly; two -1 offsets count as equal.
            if (!this.Offset.Equals(element.Offset))
            {
                return false;
            }

            if (this.IsIndirect)
            {
                // For indirect elements only the index decides, and the stored colour is ignored.
                return this.ColorIndex == element.ColorIndex;
            }

            // A direct comparison covers all four channels, alpha included. UseColorId never takes
            // part.
            return this.Color == element.Color;
        }

        /// <summary>
        /// ハッシュコードを返します
        /// </summary>
        /// <returns>オブジェクトの識別値</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            var result = new StringBuilder();
            result.Append(base.ToString());
            result.AppendLine();
            result.Append("\t_color = A:");
            result.Append(this._color.A.ToString(System.Globalization.CultureInfo.InvariantCulture));
            result.Append("R:");
            result.Append(this._color.R.ToString(System.Globalization.CultureInfo.InvariantCulture));
            result.Append("G:");
            result.Append(this._color.G.ToString(System.Globalization.CultureInfo.InvariantCulture));
            result.Append("B:");
            result.Append(this._color.B.ToString(System.Globalization.CultureInfo.InvariantCulture));
            result.AppendLine();
            result.Append("\t_colorIndex = ");
            result.Append(this._colorIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
            result.AppendLine();
            result.Append("\t_offset = ");
            result.Append(this._offset.ToString(System.Globalization.CultureInfo.InvariantCulture));
            result.AppendLine();

            return result.ToString();
        }
    }
}
