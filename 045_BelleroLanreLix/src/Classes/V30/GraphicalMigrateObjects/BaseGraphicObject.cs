/*
 * Holds the common part of migrating one graphic element that is read through an XPath navigator.
 * The constructor reads the element's Name and Type nodes and builds one property factory bound to
 * the element and its screen, and every subclass shares that factory. Migrate collects the common
 * properties in a fixed order and returns a dictionary whose Type is GraphicalObject. Each
 * subclass calls Migrate first, replaces Type and appends its own entries to the same Properties
 * list.
 */
#region

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal abstract class BaseGraphicObject : IMigrateObject
    {
        #region Data Members

        /// <summary>
        /// The constructor creates this once per object. Subclasses call GetProperty on it with a
        /// property name and then migrate the result.
        /// </summary>
        protected readonly IMigratePropertyFactory PropertyFactory;
        protected readonly IScreen _currentScreen;

        private readonly string _objectName;

        private readonly string _objectType;

        #endregion

        #region Constructor and Finalizer

        protected BaseGraphicObject(XPathNavigator objectNavigator, IScreen currentScreen)
        {
            // When the Name or Type node is missing, the field is left null and no exception is
            // thrown.
            _objectName = objectNavigator.SelectNode("{Name}")?.Value;
            _objectType = objectNavigator.SelectNode("{Type}")?.Value;
            PropertyFactory = new MigratePropertyFactory(objectNavigator, currentScreen);
            _currentScreen = currentScreen;
        }

        #endregion

        #region Public Methods

        public virtual IDictionary<string, object> Migrate()
        {
            var properties = new List<object>();
            properties.AddIfNotNull(PropertyFactory.GetProperty("Location").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Width").Migrate());
            var heightProperty = PropertyFactory.GetProperty("Height").Migrate();
            properties.AddIfNotNull(heightProperty);
            properties.AddIfNotNull(PropertyFactory.GetProperty("Margin").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Visibility").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Interlock").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("PressState").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("OperationLog").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Angle").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("SecurityLevel").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Shadow").Migrate());
            // Objects of type Arc, Bezier, Line and Polyline get no Border entry. Every other Type
            // value, including null, gets one.
            switch (_objectType)
            {
                case "Arc":
                case "Bezier":
                case "Line":
                case "Polyline":
                    break;

                default:
                    properties.AddIfNotNull(PropertyFactory.GetProperty("Border").Migrate());
                    break;
            }

            properties.AddIfNotNull(PropertyFactory.GetProperty("Thickness").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TouchBeepType")
                .Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Animation").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Transparency").Migrate());

            // Horizontal and Vertical are grouped into one ObjectAlignment struct. It is added
            // with Add, so the struct is always in the list, even with an empty value list, and
            // Dot finds it there by name.
            var alignmentValues = new List<object>();
            alignmentValues.AddIfNotNull(PropertyFactory.GetProperty("Horizontal").Migrate());
            alignmentValues.AddIfNotNull(PropertyFactory.GetProperty("Vertical").Migrate());
            properties.Add(Utility.GetDictionary("ObjectAlignment", PropertyValueType.Struct, alignmentValues));

            // Only the Value of the migrated Description is kept. If the migration returns null or
            // its Value is null, the description becomes an empty string.
            var descriptionValues =
                PropertyFactory.GetProperty("Description").Migrate()?["Value"] ?? string.Empty;

            // Subclasses read the Properties key as this List<object> and overwrite Type, so both
            // keys must stay.
            return new Dictionary<string, object>
            {
                {"Name", _objectName},
                {"Type", "GraphicalObject"},
                {"Description", descriptionValues},
                {"Properties", properties}
            };
        }

        #endregion
    }
}
