using System;

namespace JaldeMex.SutService
{
    /// <summary>
    /// Values and characteristics of one application of a product (e.g. one project built with
    /// it); uploaded only as aggregates over all applications.
    /// </summary>
    [Serializable]
    public class ApplicationInfo
    {
        public SerializableDictionary<string, double> ApplicationValues = new SerializableDictionary<string, double>();
        public SerializableDictionary<string, string> ApplicationCharacteristics = new SerializableDictionary<string, string>();
    }
}
