namespace Bellero.Infrastructure.Helpers
{
    using System;
    using System.Configuration;
    using System.Diagnostics;
    using Bellero.DomainLayer.Interface;

    /// <summary>
    /// This class hold Drag Drop instance detail
    /// </summary>
    public class DragDropInformation : IProcessInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DragDropInformation"/> class.
        /// </summary>
        public DragDropInformation()
        {
            this.ApplicationName = ConfigurationManager.AppSettings["AppName"];
            this.ApplicationID = Process.GetCurrentProcess().Id;
            this.ProjectVersion = ConfigurationManager.AppSettings["DisplayAppVersion"];
        }

        /// <summary>
        /// Gets or sets the application id.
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
        /// Gets or sets the project version.
        /// </summary>
        /// <value>
        /// The project version.
        /// </value>
        public string ProjectVersion { get; set; }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Equality is by value: same process ID, application name and version.
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((DragDropInformation)obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // 397 is a prime multiplier for mixing fields; null strings add 0. This uses the
                // same three fields as Equals.
                var hashCode = this.ApplicationID;
                hashCode = (hashCode * 397) ^ (this.ApplicationName?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (this.ProjectVersion?.GetHashCode() ?? 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// True if equal , other wise false
        /// </returns>
        protected bool Equals(DragDropInformation other)
        {
            return this.ApplicationID == other.ApplicationID && string.Equals(this.ApplicationName, other.ApplicationName) && string.Equals(this.ProjectVersion, other.ProjectVersion);
        }
    }
}
