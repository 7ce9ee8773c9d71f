/*
 * WCF service contract for usage statistics, keyed by a GroupSelector and a value name. It covers
 * counters that take increments, plain number or string values, min/max/average summaries, and
 * values and characteristics kept per application id within a group. Each Get operation returns a
 * bool along with its out value.
 */
using System.ServiceModel;

namespace JaldeMex.SutContracts
{
    /// <summary>
    /// What the SUT service serves to the update programs of this machine: usage statistics of a
    /// product, kept per product code and group and uploaded by the service itself.
    /// </summary>
    [ServiceContract]
    public interface ISutService
    {
        [OperationContract]
        void IncreaseProductCounter(GroupSelector group, string valueName, double increment);

        [OperationContract]
        bool GetProductCounter(GroupSelector group, string valueName, out double value);

        [OperationContract]
        void SetProductValue(GroupSelector group, string valueName, double value);

        /// <summary>
        /// Name gives the string overload its own operation name, because a WCF contract cannot
        /// expose two operations with the same name.
        /// </summary>
        [OperationContract(Name = "SetProductStringValue")]
        void SetProductValue(GroupSelector group, string valueName, string value);

        [OperationContract]
        bool GetProductValue(GroupSelector group, string valueName, out double value);

        /// <summary>
        /// This needs a distinct operation name for the same reason as the string setter.
        /// </summary>
        [OperationContract(Name = "GetProductStringValue")]
        bool GetProductValue(GroupSelector group, string valueName, out string value);

        [OperationContract]
        void UpdateProductMinMaxAvgValue(GroupSelector group, string valueName, double value);

        [OperationContract]
        bool GetProductMinMaxAvgValue(GroupSelector group, string valueName, out MinMaxAvgNou minMaxAvg);

        [OperationContract]
        void SetApplicationValue(GroupSelector group, string applicationId, string valueName, double value);

        [OperationContract]
        bool GetApplicationValue(GroupSelector group, string applicationId, string valueName, out double value);

        [OperationContract]
        void SetApplicationCharacteristic(GroupSelector group, string applicationId, string characteristicName, string value);

        [OperationContract]
        bool GetApplicationCharacteristic(GroupSelector group, string applicationId, string characteristicName, out string value);
    }
}
