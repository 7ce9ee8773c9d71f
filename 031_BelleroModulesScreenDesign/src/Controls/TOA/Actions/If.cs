namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using System.Windows;

    /// <summary>
    /// The IF block: a condition and the statements it runs when the condition holds, without the
    /// else branch that <see cref="IfElse"/> adds.
    /// </summary>
    public sealed class If : AbstractLogicalBlock
    {
        static If()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(If), new FrameworkPropertyMetadata(typeof(If)));
        }

        /// <summary>
        /// Lays out only when the IfDo, condition and statements slots (0 to 2) exist.
        /// </summary>
        internal override void UpdateLayout(BlockNode node)
        {
            if (node.Children.Count < 3)
            {
                return;
            }

            base.UpdateLayout(node);
        }
    }
}
