namespace Domain.Core.PropertySystem
{
    /// <summary>A property of a project object as the property system describes it.</summary>
    public interface IProperty
    {
        string Name { get; }

        /// <summary>The name of the property's type.</summary>
        string Type { get; }
    }
}
