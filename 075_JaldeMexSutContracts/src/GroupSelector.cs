using System;
using System.Runtime.Serialization;

namespace JaldeMex.SutContracts
{
    /// <summary>
    /// Names the statistics a request is about: a product, its version and a group of values.
    /// </summary>
    [Serializable]
    [DataContract]
    public class GroupSelector
    {
        public GroupSelector(Guid productCode, string productVersion, string groupName)
        {
            ProductCode = productCode;
            ProductVersion = productVersion;
            GroupName = groupName;
        }

        [DataMember]
        public Guid ProductCode { get; set; }

        [DataMember]
        public string ProductVersion { get; set; }

        [DataMember]
        public string GroupName { get; set; }
    }
}
