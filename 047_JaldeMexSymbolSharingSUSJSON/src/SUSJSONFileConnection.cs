using System;
using System.Text;
using System.IO;

namespace JaldeMex.SymbolSharing.SUSJSON
{
    /// <summary>
    /// Represents a SUSJSON file connection
    /// </summary>
    public class SUSJSONFileConnection : SimpleFileConnection
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="WhishedAccess">The symbols access.</param>
        /// <param name="TheModule">The module handling this connection.</param>
        public SUSJSONFileConnection(SymbolsFormatAccess WhishedAccess, ModuleCommonBase TheModule) : base(WhishedAccess)
        {
            // The label is looked up under the "Encoding" key, not "Indentation"; the parameter
            // added here must stay first, since FileIndentation reads Parameters[0].
            IndentationParameter indentationParameter = new IndentationParameter(TheModule.GetLabel("Encoding"));
            // Ajouter le paramètre dans la collection
            this.Parameters.Add(indentationParameter);
        }


        /// <summary>
        /// Gets the connection link name (in this scenario, represent the file name)
        /// </summary>
        /// <value>
        /// The name of the connection link.
        /// </value>
        public string ConnectionLinkName
        {
            get
            {
                // Null and empty identifiers both yield "Unknown"; otherwise directory and
                // extension are dropped, so "C:\data\symbols.json" gives "symbols".
                if (string.IsNullOrEmpty(this.IdentifierName))
                    return "Unknown";
                else
                    return Path.GetFileNameWithoutExtension(this.IdentifierName);
            }
        }

        /// <summary>
        /// Gets the parameter indicating whether the file should have indentation.
        /// </summary>
        public bool FileIndentation
        {
            get
            {
                // Reads by position rather than by name, so inserting another parameter before
                // this one would change the result.
                string currentIndentation = this.Parameters[0].Value;
                // The comparison is ordinal and case-sensitive: only the exact value "Yes" enables
                // indentation, and "yes", null or any other text means no indentation.
                if (currentIndentation == "Yes")
                {
                    return true;
                }
                return false;
            }
        }

    }
    /// <summary>
    /// Represents an indentation parameter
    /// </summary>
    internal class IndentationParameter : ConnectionParameter
    {
        internal IndentationParameter(string WithLabel)
        {
            this.Name = "Indentation";
            this.Mandatory = false;
            this.Type = "Selection";
            this.Label = WithLabel;

            this.DefaultValue = "No";
            this.Value = "No";

            this.Private = false;
            this.IsConnectionIdentifier = false;
            // Value and DefaultValue start as "No" and must stay among these choices; "Yes" is the
            // only one FileIndentation treats as true.
            this.ValueList = new string[] { "No", "Yes" };
        }

    }
}
