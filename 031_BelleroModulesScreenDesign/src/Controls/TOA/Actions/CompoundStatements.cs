/*
 * Defines a 600 by 200 block that stores two strings, LuaScript and Statements, as dependency
 * properties for its template and callers.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// Not sealed, unlike the other blocks here, so it can be subclassed.
    /// </summary>
    public class CompoundStatements : AbstractBlock
    {
        /// <summary>
        /// Neither property has a change callback, so setting them triggers no redraw or relayout
        /// in this class.
        /// </summary>
        public static readonly DependencyProperty LuaScriptProperty = DependencyProperty.Register("LuaScript", typeof(string), typeof(CompoundStatements), new PropertyMetadata(default(PropertyChangedCallback)));
        public static readonly DependencyProperty StatementsProperty = DependencyProperty.Register("Statements", typeof(string), typeof(CompoundStatements), new PropertyMetadata(default(PropertyChangedCallback)));

        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;

        static CompoundStatements()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CompoundStatements), new FrameworkPropertyMetadata(typeof(CompoundStatements)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);
        }

        public CompoundStatements()
        {
            // Only a Top connector is added, so this block offers no Bottom connector for anything
            // to attach to.
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(CompoundStatements.ConnectAreaWidth, 0)));

            Width = 600;
            Height = 200;
        }

        /// <summary>
        /// Both strings start as null, the dependency-property default for string.
        /// </summary>
        public string LuaScript
        {
            get { return (string)GetValue(LuaScriptProperty); }
            set { SetValue(LuaScriptProperty, value); }
        }

        public string Statements
        {
            get { return (string)GetValue(StatementsProperty); }
            set { SetValue(StatementsProperty, value); }
        }

        protected override Brush BackgroundBrush => backgroundBrush;

        protected override Brush ForegroundBrush => foregroundBrush;
    }
}
