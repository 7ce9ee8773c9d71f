namespace Bellero.Infrastructure.Helpers
{
    using System;
    using System.Configuration;
    using System.Diagnostics;
    using Bellero.DomainLayer.Interface;

    /// <summary>
    /// This class hold copy instance detail
    /// </summary>
    [Serializable]
    public class CopyProjectInformation : ICopyProjectInformation, IProcessInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyProjectInformation"/> class.
        /// </summary>
        public CopyProjectInformation()
        {
            // AppSettings returns null for missing keys, so name and version may be null.
            this.ApplicationName = ConfigurationManager.AppSettings["AppName"];
            // The process ID lets a paste or drop tell its own process apart from another running
            // instance.
            this.ApplicationID = Process.GetCurrentProcess().Id;
            this.ProjectVersion = ConfigurationManager.AppSettings["DisplayAppVersion"];
        }

        /// <summary>
        ///  Gets or sets the application id.
        /// </summary>
        /// <value>
        /// The application id.
        /// </value>
        public int ApplicationID { get; set; }

        /// <summary>
        /// Gets or sets the application name.
        /// </summary>
        /// <value>
        /// The application name.
        /// </value>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can paste across application.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can paste across application; otherwise, <c>false</c>.
        /// </value>
        public bool CanPasteAcrossApplication { get; set; }

        /// <summary>
        /// Gets or sets the type of the copied model.
        /// </summary>
        /// <value>
        /// The type of the copied model.
        /// </value>
        public CopyModelType CopiedModelType { get; set; }

        /// <summary>
        /// Gets or sets the project version.
        /// </summary>
        /// <value>
        /// The project version.
        /// </value>
        public string ProjectVersion { get; set; }

        /// <summary>
        /// Gets or sets the special model type check.
        /// </summary>
        /// <value>
        /// The special model type check.
        /// </value>
        public string SpecialModelTypeCheck { get; set; }
    }
}
