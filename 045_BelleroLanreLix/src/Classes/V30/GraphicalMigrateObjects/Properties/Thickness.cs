#region Using Directive

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Migrates the line thickness as a single integer property.
    /// </summary>
    internal class Thickness : BaseProperty, IMigrateProperty
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Properties.Thickness" /> class.
        /// </summary>
        /// <param name="propertyNavigator">The property navigator.</param>
        public Thickness(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Migrates this instance.
        /// </summary>
        public IDictionary<string, object> Migrate()
        {
            // The query passes through the Line and LineStyle nodes, because thickness sits under
            // the line style and not at the top level.
            return MigrateProperty("{Line}/LineStyle/{Thickness}", "Thickness",
                PropertyValueType.Int);
        }

        #endregion
    }
}
