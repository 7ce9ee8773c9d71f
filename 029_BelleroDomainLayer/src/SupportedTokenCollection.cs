/*
 * Parses an XML block and exposes its Trigger and Operation children as nested dictionaries, each
 * filled by XmlHelper.GetBlockInfo once per child node.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Helpers;

namespace Bellero.DomainLayer
{
    /// <summary>
    /// Contains Not Supported Tokens 
    /// </summary>
    public class SupportedTokenCollection : ISupportedTokenCollection
    {
        /// <summary>
        /// Get Operation Properties
        /// </summary>
        public Dictionary<string, object> Operation { get; }

        /// <summary>
        /// Get Trigger Properties
        /// </summary>
        public Dictionary<string, object> Trigger { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="block">variable block content</param>
        public SupportedTokenCollection(string block)
        {
            // Throws on text that is not well-formed XML, so the constructor fails before either
            // dictionary is built.
            var blockElement = XElement.Parse(block);
            Trigger = new Dictionary<string, object>();
            var trigger = blockElement.Element("Trigger");
            var currentBlock = new Dictionary<string, object>();
            // Registered before filling, so the "Trigger" key is present even when the element is
            // missing, mapping to an empty dictionary.
            Trigger.Add("Trigger", currentBlock);
            if (null != trigger)
            {
                foreach (XNode node in trigger.Nodes())
                {
                    // Text and comment nodes are not elements, so the name passed for them is
                    // null.
                    XmlHelper.GetBlockInfo(node, currentBlock, (node as XElement)?.Name.ToString());
                }
            }

            Operation = new Dictionary<string, object>();
            var operation = blockElement.Element("Operation");
            // A fresh dictionary keeps Operation entries apart from Trigger's.
            currentBlock = new Dictionary<string, object>();
            Operation.Add("Operation", currentBlock);

            if (null != operation)
            {
                foreach (XNode node in operation.Nodes())
                {
                    XmlHelper.GetBlockInfo(node, currentBlock, (node as XElement)?.Name.ToString());
                }
            }
        }   
    }
}
