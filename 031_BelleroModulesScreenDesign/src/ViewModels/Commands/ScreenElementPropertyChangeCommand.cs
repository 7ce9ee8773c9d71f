namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    using BelleRo.ScreenDesigner.Core.Contracts;
    using BelleRo.ScreenDesigner.Core.Extensions;

    using Bellero.Core.Localization;
    using Bellero.Core.TabManagement;
    using Bellero.Core.UndoRedo;
    using Bellero.Shared.Extensions;

    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.ScreenDesign;

    using BRASANO.Core.GraphicObjects;

    /// <summary>
    ///     Ushbu command property value lar o'zgarganda undo/redo qilinganda
    ///     tag'dagi property value larni o'zgartirib qo'yadi.
    /// </summary>
    internal class ScreenElementPropertyChangeCommand : ScreenElementUndoableCommand
    {
        /// <summary>
        /// Null until the first redo of a plain position or size change. After that it holds
        /// recorded layout data, and both undo and redo replay it in place of property patches.
        /// </summary>
        private UndoRedoDataSet _positionalPropertyUndoRedoData;

        /// <summary>
        ///     Ushbu konstruktor object'lardagi property value larni shu command
        ///     orqali o'zgartirish uchun ishlatiladi.
        /// </summary>
        /// <param name="setValueParams">
        ///     Property value o'zgartirish uchun kerakli parametrlar.
        /// </param>
        /// <param name="screenId">
        ///     Property o'zgargan screenning id si.
        /// </param>
        public ScreenElementPropertyChangeCommand(ApplyPatchParams setValueParams, Guid screenId)
            : base(screenId, setValueParams.PropertyFullName)
        {
            // Only the ids are kept, and the elements are looked up again on each undo or redo, so
            // an element that has since been removed is skipped.
            ObjectIds = setValueParams.Objects.Select(p => p.UniqueId).ToList();
            OldValues = setValueParams.UndoRedoValueSet.OldValues;
            NewValues = setValueParams.UndoRedoValueSet.NewValues;
        }

        /// <summary>
        ///     Property o'zgartirilgan objectlarning unique id leri.
        /// </summary>
        protected IList<Guid> ObjectIds { get; }

        /// <summary>
        ///     Property o'zgartirilgan object nomi.
        ///     <remarks>
        ///         Bitta object bo'lsa uning Name'i, aks holda SubType'i olinadi.
        ///     </remarks>
        /// </summary>
        protected string ObjectName { get; set; }

        /// <summary>
        ///     Screen elemental objectlarning eski property value lari.
        /// </summary>
        public UndoRedoValueCollection OldValues { get; }

        /// <summary>
        ///     Screen elemental objectlarning yangi property value lari.
        /// </summary>
        public UndoRedoValueCollection NewValues { get; }

        /// <inheritdoc />
        public override string CommandDescription
        {
            get
            {
                // Any count other than one uses the multi-object format, and that includes zero.
                if (ObjectIds.Count != 1)
                {
                    // ReSharper disable once LocalizableElement
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        LocalizationTextProvider.Default.GetLocalizedText(
                            "Bellero.Main.Localization",
                            "UNDO_REDO_MULTI_MSGFORMAT"),
                        ObjectIds.Count,
                        PropertyName);
                }

                // ReSharper disable once LocalizableElement
                return string.Format(
                    CultureInfo.InvariantCulture,
                    LocalizationTextProvider.Default.GetLocalizedText(
                        "Bellero.Main.Localization",
                        "UNDO_REDO_MSGFORMAT"),
                    ObjectName,
                    PropertyName);
            }
        }

        /// <inheritdoc />
        protected override ObjectType ObjectType
        {
            get
            {
                return ObjectType.GraphicObject;
            }
        }

        /// <inheritdoc />
        protected sealed override async Task<(bool, IList<IElement>)> PerformUndo(ScreenEditorContext editorContext)
        {
            // If no stored element can still be found, undo reports failure and changes nothing.
            var elements = GetElements(editorContext.ScreenCanvas, ObjectIds);

            if (elements.Count == 0)
            {
                return (false, elements);
            }

            return (await PerformUndoOverrideAsync(editorContext, elements).ConfigureAwait(true), elements);
        }

        /// <summary>
        ///     <see cref="PerformUndo"/> uchun berilgan, tanlangan element(lar) uchun tegishli propertini bekor qiladi (undo)
        /// </summary>
        /// <param name="editorContext"> Ekrandagi joriy muhit elementlari</param>
        /// <param name="elements">Saqlangan elementlar</param>
        /// <returns>Asynk amaliyot uchun <see cref="Task"/></returns>
        protected virtual async Task<bool> PerformUndoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            if (_positionalPropertyUndoRedoData != null)
            {
                // Redo data is captured lazily on the first undo, from the elements as they stand
                // after the redo, so a later redo can restore that exact layout.
                if (_positionalPropertyUndoRedoData.RedoData == null)
                {
                    _positionalPropertyUndoRedoData.SetRedoData(
                        PreparePositionalPropertyUndoRedoData(elements));
                }

                // The return value of the replay is ignored; success depends only on the elements
                // having been found.
                await DefaultUndoableCommand.PerformUndoRedo(_positionalPropertyUndoRedoData, true, editorContext).ConfigureAwait(true);

                return elements.Count > 0;
            }

            // Without recorded layout data, the old values are patched back directly onto each
            // element.
            await editorContext.ScreenService.ApplyPatchesAsync(
                CreatePatches(elements, OldValues, editorContext.PatchFactory, null)).ConfigureAwait(true);

            return elements.Count > 0;
        }


        /// <summary>
        /// Changing any of these properties can move an element inside its parent, so restoring a
        /// single value would not put the layout back.
        /// </summary>
        private static readonly ICollection<string> PositionProperties = new HashSet<string>()
        {
            "Location.Left",
            "Location.Top",
            "Width",
            "Height",
            "Angle",
        };

        /// <inheritdoc />
        protected sealed override async Task<(bool, IList<IElement>)> PerformRedo(
            ScreenEditorContext editorContext)
        {
            var elements = GetElements(editorContext.ScreenCanvas, ObjectIds);

            // The name is set before the empty check, but it stays null until a redo finds at
            // least one element.
            SetObjectName(elements);

            if (elements.Count == 0)
            {
                return (false, elements);
            }

            try
            {
                // The first redo always runs PerformRedoOverrideAsync, because the positional data
                // set is created there. Later redos replay that data set instead.
                return _positionalPropertyUndoRedoData == null
                           ? (await PerformRedoOverrideAsync(editorContext, elements).ConfigureAwait(true), elements)
                           : await DefaultUndoableCommand.PerformUndoRedo(_positionalPropertyUndoRedoData, false, editorContext).ConfigureAwait(true);
            }
            catch (InvalidNameException)
            {
                return (false, elements);
            }
        }
        /// <summary>
        ///     <see cref="PerformRedo"/> uchun berilgan, tanlangan element(lar) uchun tegishli propertini ilgarigi ko'rinishga qaytaradi (redo).
        /// </summary>
        /// <param name="editorContext"> Ekrandagi joriy muhit elementlari</param>
        /// <param name="elements">Saqlangan elementlar</param>
        /// <returns>Asynk amaliyot uchun <see cref="Task"/></returns>
        protected virtual async Task<bool> PerformRedoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            var propertyName = PropertyName;

            // Layout is recorded only when neither the old nor the new values contain a binding.
            // For a bound value the plain patch is applied and nothing is recorded.
            if (PositionProperties.Contains(propertyName))
            {
                if (!NewValues.Any(x => x is BindingValue))
                {
                    if (!OldValues.Any(x => x is BindingValue))
                    {
                        // The undo data must be captured before the new values are patched in,
                        // because it records the layout before the change.
                        PreparePositionalPropertyUndoRedoDataSet(elements);
                    }
                }
            }

           await editorContext.ScreenService.ApplyPatchesAsync(
                CreatePatches(elements, NewValues, editorContext.PatchFactory, null)).ConfigureAwait(true);
            return elements.Count > 0;
        }


        /// <summary>
        /// <see cref="PerformRedo"/> uchun berilgan, tanlangan element(lar) uchun redoUndo'larni tayyorlaydi
        ///     <seealso cref="UndoRedoDataSet.CreateDefaultUndoRedoDataForDrag"/>
        ///     <seealso cref="ContainerGraphicVisual.PrepareUndoRedoDataForElementPositionalPropertyChange"/>
        /// </summary>
        /// <param name="elements"> Ekrandagi joriy muhit elementlari</param>
        private void PreparePositionalPropertyUndoRedoDataSet(IList<IElement> elements)
        {
            var undoRedoData = PreparePositionalPropertyUndoRedoData(elements);
            // The redo data is left null here, and the first undo fills it in.
            _positionalPropertyUndoRedoData = new UndoRedoDataSet(
                PropertyName,
                string.Empty,
                undoRedoData,
                null);

            // After a replay, the elements that this command changed are the ones selected.
            _positionalPropertyUndoRedoData.SetElementIdsToSelect(ObjectIds);
        }

        /// <summary>
        /// <see cref="PreparePositionalPropertyUndoRedoDataSet"/> uchun berilgan, tanlangan element(lar) uchun redoUndo'larni tayyorlaydi
        ///     <seealso cref="UndoRedoDataSet.CreateDefaultUndoRedoDataForDrag"/>
        ///     <seealso cref="ContainerGraphicVisual.PrepareUndoRedoDataForElementPositionalPropertyChange"/>
        /// </summary>
        private UndoRedoDataCollection PreparePositionalPropertyUndoRedoData(IList<IElement> elements)
        {
            // Group sizes are cached so that the recorded data reflects the current group
            // geometry.
            elements.OfType<GroupGraphicVisual>().ForEach(e => e.CacheSizes());

            // Only the parent of the first element is checked, so all elements are treated as
            // siblings under one parent.
            var parent = elements.FirstOrDefault()?.GetParent();

            // A parent group gets a chance to lay out its children again; any other parent falls
            // back to the default drag data.
            return parent is GroupGraphicVisual parentGroup
                ? parentGroup.PrepareUndoRedoDataForElementPositionalPropertyChange(elements)
                : UndoRedoDataSet.CreateDefaultUndoRedoDataForDrag(PropertyName, elements);
        }
        /// <summary>
        ///   <see cref="ObjectName"/> nomini olish uchun method..
        /// </summary>
        private void SetObjectName(IList<IElement> elements)
        {
            // The name is computed once and then kept, so a later rename of the element does not
            // change the description.
            if (ObjectName != null)
            {
                return;
            }

            var model = elements.FirstOrDefault()?.To<GraphicVisualBase>().Model;

            if (model == null)
            {
                return;
            }

            // With one element the description shows its Name. With several, it shows the SubType
            // of the first element.
            ObjectName = elements.Count == 1
                ? model.Name
                : model.SubType;
        }

        /// <summary>
        ///     Berilgan elementlar va parametrlar ichida yangi language patch listini yaratadi.
        /// </summary>
        /// <param name="elements">Patchlar qo'llaniladigan elementlar.</param>
        /// <param name="value">Patchlar uchun keladigan templates</param>
        /// <param name="patchFactory">Language patch'larni yaratish uchun factory.</param>
        /// <param name="addAdditionalPatch">
        ///      Ushbu action yordamida ko'proq parametrlar bilan patchga ega boldi
        ///      <seealso cref="PatchExtensions"/>
        ///      <seealso cref="IPatch{TTarget}"/>
        /// </param>
        protected virtual IList<IPatch<PropertyObject>> CreatePatches(
            IList<IElement> elements,
            object value,
            IPatchFactory patchFactory,
            Action<IElement, IPatch<PropertyObject>> addAdditionalPatch = null)
        {
            var patches = new List<IPatch<PropertyObject>>(elements.Count);
            var undoRedoValueCollection = value as UndoRedoValueCollection;

            // A value that is not an UndoRedoValueCollection gives an empty patch list, so nothing
            // is applied.
            if (undoRedoValueCollection == null)
            {
                return patches;
            }

            foreach (var element in elements)
            {
                var member = patchFactory.CreatePatch<PropertyObject>(element.Id);

                // Each element gets its own value, looked up by its id, and the same property name
                // is used for every element.
                member.Replace(PropertyName, undoRedoValueCollection.GetValue(element.Id));

                patches.Add(member);

                if (addAdditionalPatch != null)
                {
                    // The hook runs after the patch is added, so it can add more operations to the
                    // same patch.
                    addAdditionalPatch(element, member);
                }
            }

            return patches;
        }
    }
}
