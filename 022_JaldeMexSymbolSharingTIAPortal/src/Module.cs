using System.Collections.Generic;

namespace JaldeMex.SymbolSharing.TIAPortal
{
    /// <summary>
    /// The TIA Portal format module, as its connection uses it: whether the communication
    /// library's API could be reached, and the labels of the connection parameters.
    /// </summary>
    public class Module
    {
        private static readonly Dictionary<string, string> _Labels = new Dictionary<string, string>
        {
            { "OnlyHMIVariables", "Only HMI variables" },
        };

        public Module(bool APIReached)
        {
            ConnectionToAPIEstablished = APIReached;
        }

        public bool ConnectionToAPIEstablished { get; }

        /// <summary>The label of a connection parameter; the parameter's name when it has none.</summary>
        public string GetLabel(string ParameterName)
        {
            string Label;
            return _Labels.TryGetValue(ParameterName, out Label) ? Label : ParameterName;
        }
    }
}
