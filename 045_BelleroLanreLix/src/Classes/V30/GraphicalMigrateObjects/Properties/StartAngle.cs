#region Using Directive

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Migrates the start angle as a single integer property.
    /// </summary>
    internal class StartAngle : BaseProperty, IMigrateProperty
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Properties.StartAngle" /> class.
        /// </summary>
        /// <param name="propertyNavigator">The property navigator.</param>
        public StartAngle(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Migrates this instance.
        /// </summary>
        public IDictionary<string, object> Migrate()
        {
            // The stored value is passed on as MigrateProperty returns it; no degree or range
            // conversion happens here.
            return MigrateProperty(Utility.CreatePropertyQuery("StartAngle"), "StartAngle", PropertyValueType.Int);
        }

        #endregion
    }
}
