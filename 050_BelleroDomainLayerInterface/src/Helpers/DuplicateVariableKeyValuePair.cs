namespace Bellero.DomainLayer.Interface.Helpers
{
    /// <summary>
    /// This class is used for the list of existing duplicate udt variables.
    /// </summary>
    public class DuplicateVariableKeyValuePair
    {
        /// <summary>
        /// Gets or sets variable full name
        /// </summary>
        public string VariableFullName { get; set; }

        /// <summary>
        /// Gets or sets variable name
        /// </summary>
        public string VariableName { get; set; }
    }
}
