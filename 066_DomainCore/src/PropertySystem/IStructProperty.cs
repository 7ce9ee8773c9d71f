namespace Domain.Core.PropertySystem
{
    /// <summary>A property value made of named fields (an Ethernet port's settings, for instance).</summary>
    public interface IStructProperty
    {
        /// <summary>The value of a field; null when there is none of that name.</summary>
        object GetValue(string propertyName);
    }
}
