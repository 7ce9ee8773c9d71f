namespace Domain.Core.PropertySystem
{
    public partial class PropertyObject
    {
        /// <summary>The full name of the object (the name with its parents'); a navigation names the object by it.</summary>
        public string FullName { get; set; }
    }
}
