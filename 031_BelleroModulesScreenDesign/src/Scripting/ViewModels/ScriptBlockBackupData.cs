/*
 * Captures a set of script blocks from one screen for backup, keeping only their ids and loading
 * the blocks from the screen's block editor service when the property objects are enumerated.
 * While the blocks stream out, it records for each block one connection that leads outside the
 * backed-up set and exposes these through Connections. A nested transformer rewrites the Value of
 * address-typed constant blocks when properties are transformed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Bellero.Core.CutCopyPaste;
using Bellero.Modules.ScreenDesign.ViewModels;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;
using Domain.Core.Serialization;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    internal class ScriptBlockBackupData : PropertyObjectBackupData
    {
        private readonly Guid _screenId;

        public ScriptBlockBackupData(Guid screenId, IList<Guid> blockIds)
        {
            _screenId = screenId;
            // A null id list is rejected here instead of failing later inside
            // GetPropertyObjectsAsync.
            Ids = blockIds ?? throw new ArgumentNullException(nameof(blockIds));
            ObjectType = ObjectType.Block;
            PropertyTransformer = new IpAddressBlockTransformer();
        }

        public sealed override ObjectType ObjectType { get; set; }

        public sealed override Dictionary<string, string> Metadata { get; set; }

        /// <summary>
        /// Null until GetPropertyObjectsAsync is first enumerated. Each enumeration replaces it
        /// with a new dictionary that fills as blocks are yielded.
        /// </summary>
        public IReadOnlyDictionary<Guid, ScriptBlockConnection> Connections { get; set; }

        /// <summary>
        /// Get property objects
        /// </summary>
        public override async IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(
            [EnumeratorCancellation]
            CancellationToken cancellationToken = default)
        {
            var context = await ScreenDesignContext.Instance.OpenBlockEditorAsync(_screenId, cancellationToken).ConfigureAwait(true);
            IScriptService service = context.Service;
            var connections = new Dictionary<Guid, ScriptBlockConnection>();
            Connections = connections;

            foreach (ScriptBlock scriptBlock in await service.GetByIdsAsync(Ids, cancellationToken).ConfigureAwait(true))
            {
                // if a connection target is not inside the list then list it
                ScriptBlockConnection connection =
                    scriptBlock.Connections.FirstOrDefault(c => !Ids.Contains(c.Target));
                // Only the first connection whose target is not in Ids is kept for each block. Add
                // throws if the service returns the same block id twice.
                if (connection != null)
                    connections.Add(scriptBlock.UniqueId, connection);

                yield return scriptBlock;
            }
        }

        private sealed class IpAddressBlockTransformer : IPropertyValueTransformer
        {
            public Domain.Core.Serialization.TransformResult Transform(
                PropertyObject propertyObject,
                string propertyName,
                string propertyType,
                object value)
            {
                // Matches only constant value objects whose DataType is Address, and replaces
                // their Value with the loopback address. Every other property gets null.
                if (propertyObject.SubType == "Value.Constant" &&
                    propertyName == "Value" &&
                    propertyObject.TryGetValue("DataType", out string dataType) &&
                    dataType == "Address")
                {
                    return new Domain.Core.Serialization.TransformResult("127.0.0.1");
                }

                return null;
            }
        }
    }
}
