/*
 * A statement block with a top connector and a bottom connector, both at x 20, using the same
 * colours as the other statement blocks. It sets no Width, Height, child slots or layout of its
 * own. Beyond its connectors and frozen shared brushes, its look comes from the default style key
 * its static constructor registers.
 */
#region Usings

using System.Windows;
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

#endregion

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public sealed class PhysicalLEDOperator  : AbstractBlock
    {
        #region Properties

        /// <summary>
        /// Static brushes are shared by all instances and frozen once in the static constructor.
        /// </summary>
        private static readonly Brush backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
        private static readonly Brush foregroundBrush = new SolidColorBrush(Colors.White);
        protected override Brush BackgroundBrush => backgroundBrush;
        protected override Brush ForegroundBrush => foregroundBrush;

        #endregion 

        #region Constructors

        static PhysicalLEDOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PhysicalLEDOperator),
                new FrameworkPropertyMetadata(typeof(PhysicalLEDOperator)));
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public PhysicalLEDOperator()
        {
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            // The bottom connector sits at y 40, though this class sets no Height of its own.
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            this.Fill = BackgroundBrush;
            this.Foreground = ForegroundBrush;
        }
        #endregion
    }
}
