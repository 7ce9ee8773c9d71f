#region Using Directive

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Migrates the interlock flag as a single boolean property.
    /// </summary>
    internal class Interlock : BaseProperty, IMigrateProperty
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Properties.Interlock" /> class.
        /// </summary>
        /// <param name="propertyNavigator">The property navigator.</param>
        public Interlock(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Migrates this instance.
        /// </summary>
        public IDictionary<string, object> Migrate()
        {
            // Whatever MigrateProperty returns for the query is passed on unchanged, with no
            // struct wrapper around it.
            return MigrateProperty(Utility.CreatePropertyQuery("Interlock"),
                "Interlock",
                PropertyValueType.Bool);
        }

        #endregion
    }
}
