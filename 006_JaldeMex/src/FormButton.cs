/*
 * A PictureBox that paints itself entirely in OnPaint. Every setter and both mouse handlers only
 * store state and call Invalidate, and the next paint reads Style, FillColor, ButtonImages and the
 * hover flag together. Each paint first fills the whole client area, then draws either a centred
 * image or a two-pixel glyph over it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JaldeMex
{
    /// <summary>
    /// Caption button (close, hide or maximize) of the brand form headers. It shows the image of
    /// ButtonImages whose key is the style name, or else draws the glyph in ForeColor; the mouse
    /// over it fills the background with FillColor.
    /// </summary>
    public class FormButton : System.Windows.Forms.PictureBox
    {
        public enum FormButtonStyle
        {
            Close,
            Hide,
            Maximize
        }

        /// <summary>
        /// Style.ToString() is the image key, so images must be stored under the enum names exactly
        /// as written (Close, Hide, Maximize).
        /// </summary>
        private FormButtonStyle _Style = FormButtonStyle.Close;
        private Color _FillColor = ZallanexColors.SEGreenLevel2;
        /// <summary>
        /// Hidden from the property grid and not serialized by the designer, so it can only be
        /// assigned in code; while null the drawn glyphs are used.
        /// </summary>
        private ImageList.ImageCollection _ButtonImages;
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave; OnPaint uses it to choose between
        /// FillColor and BackColor.
        /// </summary>
        private Boolean _MouseOver;

        public FormButton()
        {
            base.BackColor = ZallanexColors.SEGreen;
            base.ForeColor = Color.White;
            // The default 30 by 34 size is what the centring and glyph arithmetic below work from
            // unless resized.
            this.Size = new Size(30, 34);
            this.Cursor = Cursors.Hand;
        }

        [Category("Form Button")]
        public FormButtonStyle Style
        {
            get
            {
                return _Style;
            }
            set
            {
                _Style = value;
                this.Invalidate();
            }
        }

        [Category("Form Button")]
        public Color FillColor
        {
            get
            {
                return _FillColor;
            }
            set
            {
                _FillColor = value;
                this.Invalidate();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImageList.ImageCollection ButtonImages
        {
            get
            {
                return _ButtonImages;
            }
            set
            {
                _ButtonImages = value;
                this.Invalidate();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _MouseOver = true;
            this.Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _MouseOver = false;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // The brush is disposed right after the fill, which covers the full client rectangle
            // on every paint.
            using (Brush BackgroundBrush = new SolidBrush(_MouseOver ? _FillColor : this.BackColor))
            {
                pe.Graphics.FillRectangle(BackgroundBrush, this.ClientRectangle);
            }
            String Key = _Style.ToString();
            if ((_ButtonImages != null) && _ButtonImages.ContainsKey(Key))
            {
                Image ButtonImage = _ButtonImages[Key];
                // Integer centring: a 16 pixel image in a 30 pixel wide button gives X = (30 - 16)
                // / 2 = 7; an image larger than the button gets a negative offset and is clipped
                // equally on both sides.
                Int32 X = (this.Width - ButtonImage.Width) / 2;
                Int32 Y = (this.Height - ButtonImage.Height) / 2;
                pe.Graphics.DrawImage(ButtonImage, X, Y, ButtonImage.Width, ButtonImage.Height);
            }
            else
            {
                // The glyph fills the middle third of the smaller side.
                Int32 Side = Math.Min(this.Width, this.Height) / 3;
                // For the default 30 by 34 size, Side = 30 / 3 = 10 and the glyph box is 10 by 10
                // at (10, 12).
                Rectangle Glyph = new Rectangle((this.Width - Side) / 2, (this.Height - Side) / 2, Side, Side);
                using (Pen GlyphPen = new Pen(this.ForeColor, 2))
                {
                    // Close draws both corner-to-corner diagonals, Hide one line along the box's
                    // bottom edge, Maximize the box outline; any other value leaves only the
                    // background.
                    switch (_Style)
                    {
                        case FormButtonStyle.Close:
                            pe.Graphics.DrawLine(GlyphPen, Glyph.Left, Glyph.Top, Glyph.Right, Glyph.Bottom);
                            pe.Graphics.DrawLine(GlyphPen, Glyph.Left, Glyph.Bottom, Glyph.Right, Glyph.Top);
                            break;
                        case FormButtonStyle.Hide:
                            pe.Graphics.DrawLine(GlyphPen, Glyph.Left, Glyph.Bottom, Glyph.Right, Glyph.Bottom);
                            break;
                        case FormButtonStyle.Maximize:
                            pe.Graphics.DrawRectangle(GlyphPen, Glyph);
                            break;
                    }
                }
            }
        }
    }
}
