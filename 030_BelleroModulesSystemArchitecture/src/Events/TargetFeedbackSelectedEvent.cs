/*
 * Defines a Prism pub/sub event and its read-only payload, which holds an item type, a driver id,
 * an equipment id and a property name.
 */
using Bellero.Infrastructure.Defines;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.SystemArchitecture.Events
{
    /// <summary>
    /// Values are set once in the constructor and exposed only through getters, so subscribers
    /// cannot change a published payload.
    /// </summary>
    public class TargetFeedbackSelectedEventArgs
    {
        #region Fields
        private int driverID;
        private int equipmentID;
        private string propertyName;
        private SystemArchitectureItemType type;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Arguments arrive in the order type, driver id, equipment id, property name.
        /// </summary>
        public TargetFeedbackSelectedEventArgs(SystemArchitectureItemType _type, int _driverID, int _equipmentID, string _propertyName)
        {
            this.type = _type;
            this.equipmentID = _equipmentID;
            this.driverID = _driverID;
            this.propertyName = _propertyName;
        }
        #endregion Constructors

        #region Properties
        public int DriverID
        {
            get
            {
                return this.driverID;
            }
        }

        public int EquipmentID
        {
            get
            {
                return this.equipmentID;
            }
        }

        public string PropertyName
        {
            get
            {
                return this.propertyName;
            }
        }

        public SystemArchitectureItemType Type
        {
            get
            {
                return this.type;
            }
        }
        #endregion Properties

    }
    /// <summary>
    /// Subscribers receive a TargetFeedbackSelectedEventArgs; the class adds nothing to
    /// PubSubEvent.
    /// </summary>
    public class TargetFeedbackSelectedEvent : PubSubEvent<TargetFeedbackSelectedEventArgs>
    {
    }
}
