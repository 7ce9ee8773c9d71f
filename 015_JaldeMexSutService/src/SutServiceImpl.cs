/*
 * Carries out each ISutService request on the group its selector names, through one shared
 * DataManager. WCF uses a single instance of this class and may call it from several threads at
 * once. Each method hands a lambda to DataManager.AccessGroup. Setters and updaters use the
 * two-argument form. Getters pass false as well and return AccessGroup's bool as "found". A lambda
 * cannot capture an out parameter, so each getter collects the value in a local and copies it out
 * after AccessGroup returns.
 */
using System.ServiceModel;
using JaldeMex.SoftwareUpdate;
using JaldeMex.SutContracts;

namespace JaldeMex.SutService
{
    /// <summary>
    /// The service's answer to each request of ISutService: the request is carried out on the
    /// group its selector names.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SutServiceImpl : ISutService
    {
        /// <summary>
        /// Shared by every concurrent call, because the service has one instance and allows
        /// multiple concurrency.
        /// </summary>
        private readonly DataManager _data;

        /// <summary>
        /// WCF builds the service through this parameterless constructor, which binds it to
        /// DataManager.Instance; the internal one below accepts any DataManager.
        /// </summary>
        public SutServiceImpl() : this(DataManager.Instance)
        {
        }

        internal SutServiceImpl(DataManager data)
        {
            _data = data;
        }

        public void IncreaseProductCounter(GroupSelector group, string valueName, double increment)
        {
            Global.Log.Debug("IncreaseProductCounter: " + valueName + " += " + increment);
            _data.AccessGroup(group, g => g.IncreaseProductCounter(valueName, increment));
        }

        public bool GetProductCounter(GroupSelector group, string valueName, out double value)
        {
            // Starts at 0, so value is 0 whenever the lambda does not run; found still comes from
            // AccessGroup.
            double result = 0;
            var found = _data.AccessGroup(group, false, g => g.GetProductCounter(valueName, out result));
            // Copied only after AccessGroup has returned, since out parameters cannot be assigned
            // inside the lambda.
            value = result;
            return found;
        }

        public void SetProductValue(GroupSelector group, string valueName, double value)
        {
            _data.AccessGroup(group, g => g.SetProductValue(valueName, value));
        }

        public void SetProductValue(GroupSelector group, string valueName, string value)
        {
            _data.AccessGroup(group, g => g.SetProductValue(valueName, value));
        }

        public bool GetProductValue(GroupSelector group, string valueName, out double value)
        {
            double result = 0;
            var found = _data.AccessGroup(group, false, g => g.GetProductValue(valueName, out result));
            value = result;
            return found;
        }

        public bool GetProductValue(GroupSelector group, string valueName, out string value)
        {
            // A string result defaults to null rather than empty when the lambda does not run.
            string result = null;
            var found = _data.AccessGroup(group, false, g => g.GetProductValue(valueName, out result));
            value = result;
            return found;
        }

        public void UpdateProductMinMaxAvgValue(GroupSelector group, string valueName, double value)
        {
            _data.AccessGroup(group, g => g.UpdateProductMinMaxAvgValue(valueName, value));
        }

        public bool GetProductMinMaxAvgValue(GroupSelector group, string valueName, out MinMaxAvgNou minMaxAvg)
        {
            // Stays null unless the group's GetProductMinMaxAvgValue sets it through the lambda.
            MinMaxAvgNou result = null;
            var found = _data.AccessGroup(group, false, g => g.GetProductMinMaxAvgValue(valueName, out result));
            minMaxAvg = result;
            return found;
        }

        public void SetApplicationValue(GroupSelector group, string applicationId, string valueName, double value)
        {
            _data.AccessGroup(group, g => g.SetApplicationValue(applicationId, valueName, value));
        }

        public bool GetApplicationValue(GroupSelector group, string applicationId, string valueName, out double value)
        {
            double result = 0;
            var found = _data.AccessGroup(group, false, g => g.GetApplicationValue(applicationId, valueName, out result));
            value = result;
            return found;
        }

        public void SetApplicationCharacteristic(GroupSelector group, string applicationId, string characteristicName, string value)
        {
            _data.AccessGroup(group, g => g.SetApplicationCharacteristic(applicationId, characteristicName, value));
        }

        public bool GetApplicationCharacteristic(GroupSelector group, string applicationId, string characteristicName, out string value)
        {
            string result = null;
            // Same pattern as the other getters: a local that defaults to null, the read with
            // false, then the out copy.
            var found = _data.AccessGroup(group, false, g => g.GetApplicationCharacteristic(applicationId, characteristicName, out result));
            value = result;
            return found;
        }
    }
}
