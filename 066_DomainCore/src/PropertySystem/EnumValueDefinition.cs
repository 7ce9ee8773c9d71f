namespace Domain.Core.PropertySystem
{
    /// <summary>One value a property of an enumerated kind can take: its name, its value and the key of its shown text.</summary>
    public class EnumValueDefinition
    {
        public string Name { get; set; }

        public object Value { get; set; }

        /// <summary>The key of the text shown for the value; empty to show <see cref="Name"/>.</summary>
        public string LocalizationKey { get; set; }
    }
}
