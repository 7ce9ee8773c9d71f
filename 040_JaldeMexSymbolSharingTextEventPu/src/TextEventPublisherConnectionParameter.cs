namespace JaldeMex.SymbolSharing.TextEventPublisher
{
    /// <summary>Events of the publisher's connection, numbered as the connection transitions they cause.</summary>
    public enum EventPublisherConnectionEventCodeType
    {
        /// <summary>The identifier of the connection has been set.</summary>
        IdentifierNameDefined = ConnectionBase.ConnectionManagementTransition.X_IdentifierSet,
    }

    /// <summary>A setting of the text event publisher's connection; a Boolean one starts at "false".</summary>
    public class TextEventPublisherConnectionParameter : ConnectionParameter
    {
        public TextEventPublisherConnectionParameter(string WithName, string WithType)
        {
            Name = WithName;
            Label = WithName;
            Type = WithType;
            Mandatory = false;
            Private = false;
            DefaultValue = WithType == "Boolean" ? "false" : string.Empty;
            Value = DefaultValue;
            if (WithType == "Boolean") ValueList = new string[] { "false", "true" };
        }
    }
}
