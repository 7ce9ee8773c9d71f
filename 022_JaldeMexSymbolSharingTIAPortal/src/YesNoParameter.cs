using System;

using JaldeMex.SymbolSharing.Logging;

namespace JaldeMex.SymbolSharing.TIAPortal
{
    internal sealed class YesNoParameter : JaldeMex.SymbolSharing.ConnectController.ConnectionParameter
    {
        /// <summary>
        /// Initialization of the parameter instance
        /// </summary>
        /// <param name="WithName">The connection parameter identifier</param>
        /// <param name="WithLabel">The connection parameter label</param>
        /// <param name="WithDefault">Default value</param>
        /// <param name="Hiden">Parameter is hided in panel</param>
        internal YesNoParameter(string WithName, string WithLabel, string WithDefault, bool Hiden)
        {
            Name = WithName;
            // The default is lower-cased so values like "False" and "false" compare the same when
            // stored as the current value.
            this.DefaultValue = WithDefault.ToLowerInvariant();
            this.Value = this.DefaultValue;
            this.Label = WithLabel;
            this.Mandatory = false;
            // Type "Activation" marks a yes/no choice for the panel.
            this.Type = "Activation";
            // Changing parameter doesn't change substantially the configuration of a connection instance
            this._ImpactConnectionStatus = false;
            // Hide parameter in panel
            this.Private = Hiden;
        }


        #region Exposures

        /// <summary>
        /// Set parameter visible or not in panel
        /// </summary>
        /// <param name="Visible">true to let user make choice, false to hide</param>
        public void SetVisible(bool Visible)
        {
            // Private is the inverse of visibility, so hiding means setting it true.
            Private = !Visible;
        }

        /// <summary>
        /// When value declared in source project is not what user want's to control, set to true to hide value
        /// in panel
        /// </summary>
        internal bool ForceLockThisParameter
        {
            get { return ForceLock; }
            set { ForceLock = value; }
        }


        /// <summary>
        /// Force annotation to a specific value that won't be proed from Siemens Step7 symbol file 
        /// The ForceLock is set to true. It prevents user to force parameter to another value
        /// </summary>
        /// <param name="Value">The value to force</param>
        internal void ForceValueWhenLocked(string Value)
        {
            // Forcing a value sets the lock, so the user can no longer choose another value in the
            // panel.
            this.ForceValue(Value);
        }


        #endregion
    }
}
