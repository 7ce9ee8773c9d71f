/*
 * A context menu strip raises OnFirstDisplay once, just before it is first shown, so its items can
 * be built on demand; later showings go straight to the base behaviour.
 */
using System;
using System.Windows.Forms;

namespace SymbolsDisplay
{
    internal class DelayedContextualMenuStrip : ContextMenuStrip
    {
        bool _AlreadyDisplayed = false;
        public event EventHandler OnFirstDisplay;

        public DelayedContextualMenuStrip() : base()
        {
        }

        protected override void SetVisibleCore(bool visible)
        {
            if (visible && !_AlreadyDisplayed)
            {
                OnFirstDisplay(this, null);
                _AlreadyDisplayed = true;
            }

            base.SetVisibleCore(visible);
        }
    }
}
