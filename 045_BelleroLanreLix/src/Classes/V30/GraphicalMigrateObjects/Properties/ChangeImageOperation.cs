/*
 * Builds an OperationSettings struct from the integer ChangeImageOperation property. The value is
 * paired with an OperateOnImage flag that is always false.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ChangeImageOperation : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ChangeImageOperation(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            // The value is read here as an integer but is tagged as an enum in the output.
            int intChangeImageOperation = PropertyNavigator.GetIntValueFromProperty("ChangeImageOperation");

            // Entry order is fixed: the false OperateOnImage flag comes first, then the operation
            // value.
            List<object> contents = new List<object>
            {
                Utility.GetDictionary("OperateOnImage", PropertyValueType.Bool, false),
                Utility.GetDictionary("ChangeImageOperation", PropertyValueType.Enum, intChangeImageOperation)
            };

            return Utility.GetDictionary("OperationSettings", PropertyValueType.Struct, contents);
        }
    }
}
