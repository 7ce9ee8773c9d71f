/*
 * Wraps a file identifier as a dynamic connection that adds a Boolean AutoSetSignature parameter
 * when built, passes the IdentifierNameDefined code to EvaluateState once the identifier is set,
 * and derives a link name from the identifier.
 */
using System;
using System.IO;
using JaldeMex.SymbolSharing.SymbolsAbstractLayer;

namespace JaldeMex.SymbolSharing.TextEventPublisher
{
    public class TextEventPublisherFileConnection : DynamicConnection
    {

        public TextEventPublisherFileConnection(SymbolsFormatAccess WhisedAccess)
            : base(WhisedAccess)
        {
            TextEventPublisherConnectionParameter TextPublisherParameter;

            //Add parameter for Auto set signature
            TextPublisherParameter = new TextEventPublisherConnectionParameter("AutoSetSignature", "Boolean");
            this.Parameters.Add(TextPublisherParameter);

        }

        public override bool Exist()
        {
            // Reports true without touching the file system.
            return true;
        }

        protected override void WhenIdentifierSet()
        {
            EvaluateState((int)EventPublisherConnectionEventCodeType.IdentifierNameDefined);
        }

        /// <summary>
        /// Leaves Result unchanged.
        /// </summary>
        protected override void WhenValidating(SourceValidateConnectionStatus Result)
        {
        }

        public string ConnectionLinkName
        {
            get
            {
                // A null or empty identifier gives "Unknown"; otherwise "dir/symbols.txt" gives
                // "symbols".
                if (string.IsNullOrEmpty(this.IdentifierName))
                    return "Unknown";
                else
                    return Path.GetFileNameWithoutExtension(this.IdentifierName);
            }
        }

    }
}
