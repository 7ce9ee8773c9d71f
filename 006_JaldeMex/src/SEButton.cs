using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JaldeMex
{
    /// <summary>
    /// Flat button whose colours follow what it means (ButtonMeaning): the brand green for the
    /// usual actions, grey for secondary ones, red for alerts and cancellations.
    /// </summary>
    public class SEButton : System.Windows.Forms.Button
    {
        private SEMeans _ButtonMeaning;

        public SEButton()
        {
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
            this.UseVisualStyleBackColor = false;
            ApplyMeaning();
        }

        [Category("=S= Custom")]
        [DefaultValue(SEMeans.SEMeans_Default)]
        public SEMeans ButtonMeaning
        {
            get
            {
                return _ButtonMeaning;
            }
            set
            {
                _ButtonMeaning = value;
                ApplyMeaning();
            }
        }

        /// <summary>
        /// The colours of the meaning are set through base, so a designer assignment of BackColor
        /// or ForeColor made after ButtonMeaning still wins.
        /// </summary>
        private void ApplyMeaning()
        {
            switch (_ButtonMeaning)
            {
                case SEMeans.Secondary:
                case SEMeans.Other:
                case SEMeans.INFORMATION:
                    base.BackColor = ZallanexColors.SEOptionBackGround;
                    base.ForeColor = ZallanexColors.SEText;
                    break;
                case SEMeans.Altert:
                case SEMeans.CANCELLATION:
                    base.BackColor = ZallanexColors.SEFushiaRed;
                    base.ForeColor = ZallanexColors.SEErrorText;
                    break;
                case SEMeans.Primary:
                case SEMeans.Action:
                    base.BackColor = ZallanexColors.SEGreen;
                    base.ForeColor = Color.White;
                    break;
                default:
                    base.BackColor = ZallanexColors.SEGreenLevel2;
                    base.ForeColor = Color.White;
                    break;
            }
        }
    }
}
