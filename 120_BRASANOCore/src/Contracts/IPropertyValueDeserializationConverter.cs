namespace BRASANO.Core.Contracts
{
    /// <summary>Turns the stored text of one property value back into its value.</summary>
    public interface IPropertyValueDeserializationConverter
    {
        object Deserialize(string serializedValue);
    }
}
