using System;
using System.Collections.Generic;
using System.Linq;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;

namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>
    /// One undo step of the editor: the records that bring the elements back (undo) and those that
    /// make the change again (redo), under the name of the command that made it.
    /// </summary>
    public class UndoRedoDataSet
    {
        private readonly string _commandName;
        private ICommandNameLocalizationProvider _localizationProvider;
        private IList<Guid> _elementIdsToSelect;

        public UndoRedoDataSet(string commandName, string elementName, UndoRedoDataCollection undoData, UndoRedoDataCollection redoData)
        {
            _commandName = commandName;
            ElementName = elementName;
            UndoData = undoData ?? throw new ArgumentNullException(nameof(undoData));
            RedoData = redoData;
        }

        /// <summary>The name shown in the undo history: localized once a provider is set.</summary>
        public string CommandName => _localizationProvider?.Localize(_commandName, ElementName) ?? _commandName;

        public string ElementName { get; }

        public UndoRedoDataCollection UndoData { get; }

        /// <summary>Null until the change is known (a step recorded before it is made).</summary>
        public UndoRedoDataCollection RedoData { get; private set; }

        public void SetRedoData(UndoRedoDataCollection redoData) => RedoData = redoData ?? throw new ArgumentNullException(nameof(redoData));

        /// <summary>The elements to select after the step is applied; without them, the elements it wrote.</summary>
        public void SetElementIdsToSelect(IList<Guid> elementIds) => _elementIdsToSelect = elementIds;

        public void SetLocalizationProvider(ICommandNameLocalizationProvider localizationProvider) => _localizationProvider = localizationProvider;

        /// <summary>Whether redoing writes anything else than undoing (a step that changes nothing is not kept).</summary>
        public bool IsChanged() => RedoData == null || !UndoData.SequenceEqual(RedoData);

        public IList<IElement> ApplyUndoData(ScreenCanvas screenCanvas, out ICollection<string> changedProperties) =>
            Apply(screenCanvas, UndoData, out changedProperties);

        public IList<IElement> ApplyRedoData(ScreenCanvas screenCanvas, out ICollection<string> changedProperties) =>
            Apply(screenCanvas, RedoData ?? throw new InvalidOperationException("The step has no redo data."), out changedProperties);

        /// <summary>The records that bring back the place, size and angle of the dragged or resized elements.</summary>
        public static UndoRedoDataCollection CreateDefaultUndoRedoDataForDrag(string propertyName, IList<IElement> elements)
        {
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            return new UndoRedoDataCollection(elements.Count, elements.Select(e => new PositionUndoRedoData(e)));
        }

        private IList<IElement> Apply(ScreenCanvas screenCanvas, UndoRedoDataCollection data, out ICollection<string> changedProperties)
        {
            if (screenCanvas == null)
            {
                throw new ArgumentNullException(nameof(screenCanvas));
            }

            var names = new HashSet<string>();
            var elements = new List<IElement>(data.Count);
            foreach (var record in data)
            {
                var element = screenCanvas.ElementLookup[record.ElementId];
                if (element == null)
                {
                    continue;
                }

                record.ApplyData(element, out var changed);
                names.UnionWith(changed ?? Enumerable.Empty<string>());
                if (!elements.Contains(element))
                {
                    elements.Add(element);
                }
            }

            changedProperties = names;
            return _elementIdsToSelect == null
                ? elements
                : _elementIdsToSelect.Select(id => screenCanvas.ElementLookup[id]).Where(e => e != null).ToList();
        }
    }
}
