namespace Bellero.Infrastructure.Helpers
{
    using System;
    using Bellero.DomainLayer.Interface;

    /// <summary>
    /// Copy information data for previous or next window
    /// </summary>
    [Serializable]
    public class CopyInformation : ICopyInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyInformation"/> class.
        /// </summary>
        public CopyInformation()
        {
            // Each instance records the current process details through CopyProjectInformation.
            this.CopyProjectDetail = new CopyProjectInformation();
        }

        /// <summary>
        /// Gets or sets the clipboard data.
        /// </summary>
        /// <value>
        /// The clipboard data.
        /// </value>
        public object ClipboardData { get; set; }

        /// <summary>
        /// Gets or sets the copy paste action.
        /// </summary>
        /// <value>
        /// The copy paste action.
        /// </value>
        public CopyPasteActionType CopyPasteAction { get; set; }

        /// <summary>
        /// Gets or sets the copy project detail.
        /// </summary>
        /// <value>
        /// The copy project detail.
        /// </value>
        public ICopyProjectInformation CopyProjectDetail { get; set; }
    }
}
