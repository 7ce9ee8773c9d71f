#region Using Directive

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Migrates the security level as a single integer property.
    /// </summary>
    internal class SecurityLevel : BaseProperty, IMigrateProperty
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Properties.SecurityLevel" /> class.
        /// </summary>
        /// <param name="propertyNavigator">The property navigator.</param>
        public SecurityLevel(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Migrates this instance.
        /// </summary>
        public IDictionary<string, object> Migrate()
        {
            // Whatever MigrateProperty returns for the query is passed on unchanged, with no range
            // check here.
            return MigrateProperty(Utility.CreatePropertyQuery("SecurityLevel"),
                "SecurityLevel", PropertyValueType.Int);
        }

        #endregion
    }
}
