using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Domain.Core.Common;
using Domain.Core.ProjectManagement;
using Domain.Core.PropertySystem;

namespace Domain.Core.Scripting
{
    /// <summary>Hands out the script service of a screen (or of the global script) of the open project.</summary>
    public class ScriptBlockServiceFactory : IScriptBlockServiceFactory
    {
        private readonly ProjectStore _store;
        private readonly IDomainServiceProvider _domainServiceProvider;

        public ScriptBlockServiceFactory(ProjectStore store, IDomainServiceProvider domainServiceProvider)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _domainServiceProvider = domainServiceProvider ?? throw new ArgumentNullException(nameof(domainServiceProvider));
        }

        /// <summary>The domain layer serves the open project's store, whichever store the caller names.</summary>
        public IScriptService GetService(Guid screenUniqueId, StoreInfo storeInfo) => new ScriptService(_store, _domainServiceProvider, screenUniqueId);
    }

    /// <summary>
    /// The block script of one screen (or of the global script), which the project keeps as a <see cref="ScreenScript"/> among its
    /// objects. The sections and blocks handed out are the kept ones (the editor moves the blocks in place); each change is
    /// published and marks the project changed. Both blocks of a connection keep it, each naming its own point and part first.
    /// </summary>
    public class ScriptService : StoreService, IScriptService
    {
        private const string Connections = nameof(ScreenItemWithConnections.Connections);
        private readonly ProjectStore _store;
        private readonly IDomainServiceProvider _domainServiceProvider;
        private readonly Guid _screenId;

        public ScriptService(ProjectStore store, IDomainServiceProvider domainServiceProvider, Guid screenId)
            : base(store, domainServiceProvider)
        {
            _store = store;
            _domainServiceProvider = domainServiceProvider;
            _screenId = screenId;
        }

        protected override Guid? ScreenUniqueId => _screenId;

        public Task<IScriptSectionCollection> GetSectionsAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult<IScriptSectionCollection>(new SectionCollection(GetScript()));

        public Task<IScriptSectionCollection> GetSectionsAsync(ScriptOpenOptions options, CancellationToken cancellationToken = default) =>
            GetSectionsAsync(cancellationToken);

        public Task<IScriptSection> GetSectionAsync(int sectionIndex, CancellationToken cancellationToken = default) =>
            Task.FromResult(new SectionCollection(GetScript())[sectionIndex]);

        public Task<ScriptBlock> GetByIdAsync(Guid uniqueId, CancellationToken cancellationToken = default) => Task.FromResult(FindBlock(GetScript(), uniqueId));

        public Task<IList<ScriptBlock>> GetByIdsAsync(IList<Guid> uniqueIds, CancellationToken cancellationToken = default)
        {
            var script = GetScript();
            IList<ScriptBlock> blocks = uniqueIds.Select(id => FindBlock(script, id)).Where(block => block != null).ToList();
            return Task.FromResult(blocks);
        }

        /// <summary>The script's edits are kept in the project as they are made; the project's save writes them.</summary>
        public Task SaveAsync(ScriptSaveOptions options, CancellationToken cancellationToken = default) => Task.CompletedTask;

        /// <summary>A section index out of the script's range adds the section at the end.</summary>
        public async Task<int> AddSectionAsync(BlockAddOptions options, CancellationToken cancellationToken = default)
        {
            var script = GetScript();
            int index;
            lock (_store.Objects)
            {
                index = options.SectionIndex < 0 || options.SectionIndex > script.Sections.Count ? script.Sections.Count : options.SectionIndex;
                script.Sections.Insert(index, new ScriptSection());
            }

            await MarkDirtyAndPublishChangesAsync(cancellationToken).ConfigureAwait(false);
            return index;
        }

        /// <summary>
        /// Puts the blocks themselves in the section; connections among them are kept (to their new ids), those to other blocks are
        /// made as <see cref="BlockAddOptions.ConnectionsToAdd"/> names them.
        /// </summary>
        public async Task<ChangeInfoCollection> AddRangeAsync(ICollection<ScriptBlock> blocks, BlockAddOptions options, CancellationToken cancellationToken = default)
        {
            var script = GetScript();
            var connected = new List<ScriptBlock>();
            lock (_store.Objects)
            {
                var section = script.Sections[options.SectionIndex];
                var ids = blocks.ToDictionary(block => block.UniqueId, block => options.AssignNewIds ? Guid.NewGuid() : block.UniqueId);
                foreach (var block in blocks)
                {
                    block.UniqueId = ids[block.UniqueId];
                    block.ScreenUniqueId = _screenId;
                    block.Connections = Remap(block.Connections, ids);
                    section.Blocks.Add(block);
                }

                foreach (var connection in options.ConnectionsToAdd ?? new Dictionary<Guid, ScriptBlockConnection>())
                {
                    var target = FindBlock(script, connection.Value.Target);
                    if (ids.TryGetValue(connection.Key, out var id) && target != null && !blocks.Contains(target))
                    {
                        Link(FindBlock(script, id), connection.Value.Point, connection.Value.Part, target, connection.Value.TargetPoint, connection.Value.TargetPart);
                        connected.Add(target);
                    }
                }
            }

            var added = await Change(blocks, ChangeType.Added, (objects, block) => block).ConfigureAwait(false);
            return new ChangeInfoCollection(added.Concat(await PublishConnectionsAsync(connected).ConfigureAwait(false)));
        }

        /// <summary>A section the deletion leaves without blocks goes too; the other blocks lose their connections to the deleted ones.</summary>
        public async Task<ChangeInfoCollection> DeleteAsync(ICollection<Guid> uniqueIds, CancellationToken cancellationToken = default)
        {
            var script = GetScript();
            var deleted = new List<ScriptBlock>();
            List<ScriptBlock> connected;
            lock (_store.Objects)
            {
                foreach (var section in script.Sections.ToList())
                {
                    var removed = section.Blocks.Where(block => uniqueIds.Contains(block.UniqueId)).ToList();
                    section.Blocks.RemoveAll(removed.Contains);
                    deleted.AddRange(removed);
                    if (removed.Count > 0 && section.Blocks.Count == 0)
                    {
                        script.Sections.Remove(section);
                    }
                }

                connected = Unlink(script, uniqueIds);
            }

            var changes = await Change(deleted, ChangeType.Deleted, (objects, block) => block).ConfigureAwait(false);
            return new ChangeInfoCollection(changes.Concat(await PublishConnectionsAsync(connected).ConfigureAwait(false)));
        }

        /// <summary>The patch finds its block in the script.</summary>
        public Task<ChangeInfoCollection> ApplyPatchAsync(IPatch<ScriptBlock> patch, CancellationToken cancellationToken = default)
        {
            var block = FindBlock(GetScript(), patch.ObjectId) ?? throw new ObjectNotFoundException($"The script holds no block {patch.ObjectId}.");
            return Change(new[] { block }, ChangeType.Update, (objects, target) =>
            {
                patch.ApplyTo(target);
                return target;
            }, target => patch.Replacements.Select(r => r.Key));
        }

        /// <summary>The blocks leave their sections for the end of the section <paramref name="sectionIndex"/>, in their order; a section they leave empty goes.</summary>
        public async Task MoveAsync(ICollection<Guid> uniqueIds, int sectionIndex, CancellationToken cancellationToken = default)
        {
            var script = GetScript();
            lock (_store.Objects)
            {
                var target = sectionIndex < 0 ? null : script.Sections[sectionIndex];
                foreach (var section in target == null ? new List<ScriptSection>() : script.Sections.Where(section => section != target).ToList())
                {
                    var moved = section.Blocks.Where(block => uniqueIds.Contains(block.UniqueId)).ToList();
                    section.Blocks.RemoveAll(moved.Contains);
                    target.Blocks.AddRange(moved);
                    if (moved.Count > 0 && section.Blocks.Count == 0)
                    {
                        script.Sections.Remove(section);
                    }
                }
            }

            // The editor has moved the blocks in place too (their positions): the script and the blocks are published as changed.
            var changed = uniqueIds.Select(id => FindBlock(script, id)).Where(block => block != null).Cast<PropertyObject>().Concat(new[] { script });
            await Change(changed, ChangeType.Update, (objects, item) => item).ConfigureAwait(false);
        }

        public Task MoveSectionAsync(int sourceIndex, int targetIndex, CancellationToken cancellationToken = default)
        {
            var script = GetScript();
            lock (_store.Objects)
            {
                var section = script.Sections[sourceIndex];
                script.Sections.RemoveAt(sourceIndex);
                script.Sections.Insert(targetIndex, section);
            }

            return MarkDirtyAndPublishChangesAsync(cancellationToken);
        }

        public async Task DeleteSectionAsync(ICollection<int> sectionIndexes, CancellationToken cancellationToken = default)
        {
            var script = GetScript();
            var deleted = new List<ScriptBlock>();
            List<ScriptBlock> connected;
            lock (_store.Objects)
            {
                foreach (var index in sectionIndexes.Where(index => index >= 0).Distinct().OrderByDescending(index => index))
                {
                    deleted.AddRange(script.Sections[index].Blocks);
                    script.Sections.RemoveAt(index);
                }

                connected = Unlink(script, deleted.Select(block => block.UniqueId).ToList());
            }

            await Change(deleted, ChangeType.Deleted, (objects, block) => block).ConfigureAwait(false);
            await PublishConnectionsAsync(connected).ConfigureAwait(false);
            await MarkDirtyAndPublishChangesAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>The sections of the file (saved in the order of <see cref="SectionRestoreOptions.SectionIndexes"/>) go back each to its index, the lowest first.</summary>
        public async Task RestoreSectionsAsync(string fileName, SectionRestoreOptions options, CancellationToken cancellationToken = default)
        {
            List<ScriptSection> sections;
            using (var reader = XmlReader.Create(fileName))
            {
                sections = (List<ScriptSection>)ProjectService.CreateSerializer<List<ScriptSection>>().ReadObject(reader);
            }

            var script = GetScript();
            lock (_store.Objects)
            {
                foreach (var (section, index) in sections.Zip(options.SectionIndexes, (section, index) => (section, index)).OrderBy(pair => pair.index))
                {
                    var ids = section.Blocks.ToDictionary(block => block.UniqueId, block => options.AssignNewIds ? Guid.NewGuid() : block.UniqueId);
                    foreach (var block in section.Blocks)
                    {
                        block.UniqueId = ids[block.UniqueId];
                        block.ScreenUniqueId = _screenId;
                        block.Connections = Remap(block.Connections, ids);
                    }

                    section.UniqueId = options.AssignNewIds ? Guid.NewGuid() : section.UniqueId;
                    script.Sections.Insert(Math.Min(Math.Max(index, 0), script.Sections.Count), section);
                }
            }

            await Change(sections.SelectMany(section => section.Blocks), ChangeType.Added, (objects, block) => block).ConfigureAwait(false);
            await MarkDirtyAndPublishChangesAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>The sections <paramref name="data"/> names (all for none), in that order, as <see cref="RestoreSectionsAsync"/> reads them.</summary>
        public Task<string> GetSerializeAsStringAsync(ScriptSectionAdditionalData data, CancellationToken cancellationToken = default)
        {
            var script = GetScript();
            using (var stringWriter = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                lock (_store.Objects)
                {
                    var sections = data?.SectionsToInclude?.Select(index => script.Sections[index]).ToList() ?? script.Sections;
                    using (var writer = XmlWriter.Create(stringWriter, new XmlWriterSettings { OmitXmlDeclaration = true }))
                    {
                        ProjectService.CreateSerializer<List<ScriptSection>>().WriteObject(writer, sections);
                    }
                }

                return Task.FromResult(stringWriter.ToString());
            }
        }

        /// <summary>The sections that hold the blocks keep no text of the text script editor any more.</summary>
        public Task RemoveExtraInfoFromSectionsAsync(IList<Guid> uniqueIds, CancellationToken cancellationToken = default)
        {
            var script = GetScript();
            lock (_store.Objects)
            {
                foreach (var section in script.Sections.Where(section => section.Blocks.Any(block => uniqueIds.Contains(block.UniqueId))))
                {
                    section.ExtraInfo = null;
                }
            }

            return MarkDirtyAndPublishChangesAsync(cancellationToken);
        }

        /// <summary>
        /// Whether the point (and part) of <paramref name="source"/> fits the point (and part) of <paramref name="target"/>, as their
        /// definitions give them: two points of the blocks themselves sit on opposite sides, one taking a block in and the other
        /// plugging into it; a part (a property of the block whose type is a script block's) takes a point of another block itself;
        /// two parts never connect, nor a block with itself.
        /// </summary>
        public Task<bool> CanConnectAsync(ScriptBlock source, ScriptBlock target, ConnectionData connectionData) =>
            Task.FromResult(source.UniqueId != target.UniqueId && CanConnect(
                GetDefinition(source), connectionData.PointIndex, connectionData.PartName, GetDefinition(target), connectionData.TargetPointIndex, connectionData.TargetPartName));

        /// <summary>Refused when the points cannot connect (<see cref="CanConnectAsync"/>), when a block is not in the script or when a point holds another connection.</summary>
        public async Task<bool> ConnectAsync(ScriptBlock source, ScriptBlock target, ConnectionData connectionData, CancellationToken cancellationToken = default)
        {
            if (!await CanConnectAsync(source, target, connectionData).ConfigureAwait(false))
            {
                return false;
            }

            var script = GetScript();
            ScriptBlock from, to;
            lock (_store.Objects)
            {
                from = FindBlock(script, source.UniqueId);
                to = FindBlock(script, target.UniqueId);
                var fromConnection = from == null ? null : GetConnection(from, connectionData.PointIndex, connectionData.PartName);
                var toConnection = to == null ? null : GetConnection(to, connectionData.TargetPointIndex, connectionData.TargetPartName);
                if (from == null || to == null || (fromConnection != null && fromConnection.Target != to.UniqueId) || (toConnection != null && toConnection.Target != from.UniqueId))
                {
                    return false;
                }

                if (fromConnection != null && toConnection != null)
                {
                    return true;
                }

                Link(from, connectionData.PointIndex, connectionData.PartName, to, connectionData.TargetPointIndex, connectionData.TargetPartName);
            }

            await PublishConnectionsAsync(new List<ScriptBlock> { from, to }).ConfigureAwait(false);
            return true;
        }

        /// <summary>Removes the connection on the point (and part) of the block, from both of its blocks; false when the point is free.</summary>
        public async Task<bool> DisconnectAsync(ScriptBlock block, int pointIndex, string partName, CancellationToken cancellationToken = default)
        {
            var script = GetScript();
            var changed = new List<ScriptBlock>();
            lock (_store.Objects)
            {
                var from = FindBlock(script, block.UniqueId);
                var connection = from == null ? null : GetConnection(from, pointIndex, partName);
                if (connection == null)
                {
                    return false;
                }

                ((ConnectionsCollection)from.Connections).Remove(connection);
                changed.Add(from);
                var to = FindBlock(script, connection.Target);
                var back = to == null ? null : GetConnection(to, connection.TargetPoint, connection.TargetPart);
                if (back?.Target == from.UniqueId)
                {
                    ((ConnectionsCollection)to.Connections).Remove(back);
                    changed.Add(to);
                }
            }

            await PublishConnectionsAsync(changed).ConfigureAwait(false);
            return true;
        }

        /// <summary>Copies (by the domain's object factory) that stand in no script yet.</summary>
        public IList<ScriptBlock> CreateCopy(IList<ScriptBlock> blocks)
        {
            var factory = _domainServiceProvider.GetService<IPropertyObjectFactory>();
            var copies = blocks.Select(block => (ScriptBlock)factory.CreateCopy(block)).ToList();
            var ids = blocks.Select((block, i) => (block.UniqueId, copies[i].UniqueId)).ToDictionary(pair => pair.Item1, pair => pair.Item2);
            for (var i = 0; i < copies.Count; i++)
            {
                copies[i].Connections = Remap(blocks[i].Connections, ids);
                copies[i].ScreenUniqueId = null;
            }

            return copies;
        }

        /// <summary>Every definition with a point (or part) that <see cref="CanConnectAsync"/> lets connect to the point (or part) of the request.</summary>
        public IList<ScriptBlockIntelliSenseItem> GetConnectableTypes(ScriptBlockCompletionRequest request)
        {
            var store = _domainServiceProvider.GetService<IScriptDefinitionStore>();
            var target = GetDefinition(request.Block);
            return Enum.GetValues(typeof(ScriptBlockType)).Cast<ScriptBlockType>().Distinct()
                .SelectMany(store.GetScriptDefinitions)
                .SelectMany(definition => Enumerable.Range(0, definition.ConnectionPoints.Count).Select(index => (index, string.Empty))
                    .Concat(definition.Properties.Keys.Where(part => IsPart(definition, part)).Select(part => (0, part)))
                    .Where(point => CanConnect(definition, point.Item1, point.Item2, target, request.PointIndex, request.PartName))
                    .Select(point => new ScriptBlockIntelliSenseItem { Definition = definition, PointIndex = point.Item1, PartName = point.Item2 }))
                .ToList();
        }

        /// <summary>Publishes the script as changed (the editor has changed its blocks in place).</summary>
        public Task MarkDirtyAndPublishChangesAsync(CancellationToken cancellationToken = default) =>
            Change(new[] { GetScript() }, ChangeType.Update, (objects, script) => script);

        /// <summary>The kept script of the screen; an empty one is kept from the first time it is asked for.</summary>
        private ScreenScript GetScript()
        {
            lock (_store.Objects)
            {
                var script = _store.Objects.OfType<ScreenScript>().FirstOrDefault(s => s.ScreenUniqueId == _screenId);
                if (script == null)
                {
                    script = new ScreenScript { UniqueId = Guid.NewGuid(), ScreenUniqueId = _screenId };
                    _store.Objects.Add(script);
                }

                return script;
            }
        }

        private static ScriptBlock FindBlock(ScreenScript script, Guid uniqueId) =>
            script.Sections.SelectMany(section => section.Blocks).FirstOrDefault(block => block.UniqueId == uniqueId);

        private ScriptBlockDefinition GetDefinition(ScriptBlock block) =>
            _domainServiceProvider.GetService<IScriptDefinitionStore>()?.GetScriptDefinition(block.ScriptObjectType, block.ScriptTypeName);

        private static bool IsPart(ScriptBlockDefinition definition, string partName) =>
            definition.Properties.TryGetValue(partName, out var property) && property.PropertyType?.EndsWith(nameof(ScriptBlock), StringComparison.Ordinal) == true;

        private static bool CanConnect(ScriptBlockDefinition source, int sourcePoint, string sourcePart, ScriptBlockDefinition target, int targetPoint, string targetPart)
        {
            bool HasPoint(ScriptBlockDefinition definition, int index, string part) =>
                definition != null && index >= 0 && (string.IsNullOrEmpty(part) ? index < definition.ConnectionPoints.Count : IsPart(definition, part));

            if (!HasPoint(source, sourcePoint, sourcePart) || !HasPoint(target, targetPoint, targetPart) || (!string.IsNullOrEmpty(sourcePart) && !string.IsNullOrEmpty(targetPart)))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(sourcePart) || !string.IsNullOrEmpty(targetPart))
            {
                return true;
            }

            var from = source.ConnectionPoints[sourcePoint];
            var to = target.ConnectionPoints[targetPoint];
            return from.Inward != to.Inward && Math.Abs(from.Position - to.Position) == 2;
        }

        private static ScriptBlockConnection GetConnection(ScriptBlock block, int pointIndex, string partName) =>
            block.Connections.FirstOrDefault(c => c.Point == pointIndex && (c.Part ?? string.Empty) == (partName ?? string.Empty));

        private static void Link(ScriptBlock from, int point, string part, ScriptBlock to, int targetPoint, string targetPart)
        {
            ((ConnectionsCollection)from.Connections).Add(new ScriptBlockConnection { Target = to.UniqueId, Point = point, Part = part, TargetPoint = targetPoint, TargetPart = targetPart });
            ((ConnectionsCollection)to.Connections).Add(new ScriptBlockConnection { Target = from.UniqueId, Point = targetPoint, Part = targetPart, TargetPoint = point, TargetPart = part });
        }

        /// <summary>The connections to the blocks <paramref name="ids"/> names, to their ids there; the others are left out.</summary>
        private static ConnectionsCollection Remap(IConnectionsCollection connections, IDictionary<Guid, Guid> ids)
        {
            var remapped = new ConnectionsCollection();
            foreach (var connection in connections.Where(c => ids.ContainsKey(c.Target)))
            {
                remapped.Add(new ScriptBlockConnection { Target = ids[connection.Target], Point = connection.Point, Part = connection.Part, TargetPoint = connection.TargetPoint, TargetPart = connection.TargetPart });
            }

            return remapped;
        }

        /// <summary>Removes the connections to the blocks <paramref name="ids"/> from the script's blocks; returns the blocks that lost one.</summary>
        private static List<ScriptBlock> Unlink(ScreenScript script, ICollection<Guid> ids)
        {
            var changed = new List<ScriptBlock>();
            foreach (var block in script.Sections.SelectMany(section => section.Blocks).Where(block => block.Connections.Any(c => ids.Contains(c.Target))))
            {
                var connections = (ConnectionsCollection)block.Connections;
                foreach (var connection in connections.Where(c => ids.Contains(c.Target)).ToList())
                {
                    connections.Remove(connection);
                }

                changed.Add(block);
            }

            return changed;
        }

        private async Task<ChangeInfoCollection> PublishConnectionsAsync(IList<ScriptBlock> blocks) =>
            await Change(blocks.Distinct(), ChangeType.Update, (objects, block) => block, block => new[] { Connections }).ConfigureAwait(false);

        /// <summary>A section of the kept script as the editors read it: its blocks as they are now.</summary>
        private sealed class SectionView : IScriptSection
        {
            private readonly ScreenScript _script;
            private readonly ScriptSection _section;

            public SectionView(ScreenScript script, ScriptSection section)
            {
                _script = script;
                _section = section;
            }

            public ScriptBlock Trigger => _section.Blocks.FirstOrDefault(block => block.ScriptObjectType == ScriptBlockType.Trigger);

            public int Index => _script.Sections.IndexOf(_section);

            public Guid UniqueId => _section.UniqueId;

            public ScriptExtraInfo ExtraInfo => _section.ExtraInfo;

            public int Count => _section.Blocks.Count;

            public IEnumerator<ScriptBlock> GetEnumerator() => _section.Blocks.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        /// <summary>The sections of the kept script as they are now.</summary>
        private sealed class SectionCollection : IScriptSectionCollection
        {
            private readonly ScreenScript _script;

            public SectionCollection(ScreenScript script)
            {
                _script = script;
            }

            public IScriptSection this[int index] => new SectionView(_script, _script.Sections[index]);

            public ScriptBlock this[Guid uniqueId] => FindBlock(_script, uniqueId);

            public int Count => _script.Sections.Count;

            public IEnumerator<IScriptSection> GetEnumerator() => _script.Sections.Select(section => (IScriptSection)new SectionView(_script, section)).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
