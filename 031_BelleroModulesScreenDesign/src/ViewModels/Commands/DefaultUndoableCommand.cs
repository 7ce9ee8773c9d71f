namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using BelleRo.ScreenDesigner.Core.Contracts;
    using BelleRo.ScreenDesigner.Core.Editor;
    using BelleRo.ScreenDesigner.Core.Extensions;

    using Bellero.Shared.Extensions;

    using Domain.Core.Common;
    using Domain.Core.PropertySystem;

    using BRASANO.Core.GraphicObjects;

    /// <summary>
    ///     Default haqiqiy undoable command.
    ///     Ushbu default undoable command faqatgina boshqa custom
    ///     UndoableCommand lassga tegishli bo'lblmagan paytdagina ishlatiladi.
    ///     Masalan, agar burun approach ishlatilgan bolsa, ushbu element
    ///     qayerdaki append yoki z-order o'zgargani haqidagi ma'lumot tegishli
    ///     screen designer canvasga takrorlanmas edi.
    ///     Ushbu default undoable command o'ziga parent eleementni drag & drop
    ///     paytida yaratilgan git-git qilib boriladigan UndoRedoData'ni oladi
    ///     va uni hozirgi undo yoki redo chaqrilgan holatga langa qilib,
    ///     o'zgarishni designer canvasga takrorlaydi.
    /// </summary>
    internal sealed class DefaultUndoableCommand : ScreenElementUndoableCommand
    {
        #region Fields

        /// <summary>
        /// Set once by the constructor and cleared only by CleanUp, so undo and redo after CleanUp
        /// would find no data set.
        /// </summary>
        private UndoRedoDataSet _undoRedoDataSet;

        #endregion

        #region Constructors

        /// <summary>
        ///     Ushbu konstruktor faqatgina bitta Designer Canvasga tegishli
        ///     undo va redo stack'lar uchun ishlatiladi.
        /// </summary>
        /// <param name="screenId">
        ///     Undo qoldirilgan screenning id'si.
        /// </param>
        /// <param name="undoRedoDataSet">
        ///     Foydalanuvchi ushbu command orqali undo va redo qiladigan
        ///     UndoRedoData collectioni.
        /// </param>
        /// <param name="isCommandAlreadyExecuted">
        ///     Ushbu maydon command argument orqali darhol markups'ga o'zgartirish
        ///     kiritilganligini ifodalaydi.
        /// </param>
        public DefaultUndoableCommand(Guid screenId, UndoRedoDataSet undoRedoDataSet, bool isCommandAlreadyExecuted = false)
            : base(screenId, null)
        {
            // A null data set is rejected here, so undo, redo and the description can read it
            // without a null check.
            _undoRedoDataSet = undoRedoDataSet ?? throw new ArgumentNullException(nameof(undoRedoDataSet));
            // When the caller has already changed the markup, InitialExecution stays false so that
            // the first run does not apply the change a second time.
            InitialExecution = !isCommandAlreadyExecuted;
        }

        #endregion

        #region ScreenElementUndoableCommand Members

        /// <inheritdoc />
        public override string CommandDescription
        {
            get
            {
                return GetDescription();
            }
        }

        /// <summary>
        /// The description is whatever command name the data set was recorded with, and it is the
        /// same for undo and redo.
        /// </summary>
        private string GetDescription()
        {
            return _undoRedoDataSet.CommandName;
        }

        /// <inheritdoc />
        protected override async Task<(bool, IList<IElement>)> PerformUndo(
            ScreenEditorContext editorContext)
        {
            return await PerformUndoRedo(_undoRedoDataSet, true, editorContext);
        }

        /// <inheritdoc />
        protected override async Task<(bool, IList<IElement>)> PerformRedo(
            ScreenEditorContext editorContext)
        {
            return await PerformUndoRedo(_undoRedoDataSet, false, editorContext);
        }
        #endregion

        #region DefaultUndoableCommand Members

        /// <summary>
        /// Only GraphicVisualBase elements are reported, so any other IElement returned by the data
        /// set is applied but not notified.
        /// </summary>
        private static async Task NotifyChangeAsync(
            IList<IElement> elements,
            ICollection<string> propertyNames,
            ScreenEditorContext editorContext,
            CancellationToken cancellationToken = default)
        {
            var models = elements
                .OfType<GraphicVisualBase>()
                .Select(m =>
                {
                    // Group sizes are cached before the model is taken, so that the notification
                    // sees the group layout after the undo or redo.
                    m.To<GroupGraphicVisual>()?.CacheSizes();

                    return m.Model;
                })
                .ToList<PropertyObject>();

            await editorContext.ScreenService.NotifyPropertyChangeAsync(
                models,
                propertyNames,
                cancellationToken);
        }

        /// <summary>
        ///     Ushbu metod yordamida markuplarga o'zgatirshilar qilinganlgi haqida
        ///     ma'lumot berilib o'tiladi.
        /// </summary>
        /// <param name="models">
        ///     Notify qilinladigan modellar.
        /// </param>
        /// <param name="propertyNames ">
        ///     Notify qilinladigan o'zgargan propertylarning nomlari.
        /// </param>
        /// <param name="cancellationToken">
        ///     Asynk amaliyot to'xtatilishi uchun signal.
        /// </param>
        public async Task NotifyChangeAsync(
            IList<PropertyObject> models,
            ICollection<string> propertyNames,
            ScreenEditorContext editorContext,
            CancellationToken cancellationToken = default)
        {
            await editorContext.ScreenService.NotifyPropertyChangeAsync(
                models,
                propertyNames,
                cancellationToken);
        }

        /// <summary>
        ///     Ushbu command tozalanganda chaqirilib ketadigan method.
        /// </summary>
        public override void CleanUp()
        {
            // Dropping the data set lets the recorded layout data be collected once the command
            // leaves the undo and redo stacks.
            _undoRedoDataSet = null;

            base.CleanUp();
        }

        /// <inheritdoc />
        protected override ObjectType ObjectType
        {
            get
            {
                return ObjectType.GraphicObject;
            }
        }
        /// <summary>
        /// This is shared with ScreenElementPropertyChangeCommand, which replays its recorded
        /// position data through this method.
        /// </summary>
        internal static async Task<(bool Success, IList<IElement> Elements)> PerformUndoRedo(UndoRedoDataSet dataSet, bool undo,
            ScreenEditorContext editorContext)
        {
            // The canvas action scope is disposed even when applying or notifying throws, so the
            // canvas never stays in the undo/redo state.
            using (editorContext.ScreenCanvas.BeginAction(EditorAction.ApplyingUndoRedo))
            {
                ICollection<string> propertyNames;

                // The data set returns the touched elements and fills propertyNames through the
                // out parameter, and that list is then used for the notification.
                var elements = undo
                    ? dataSet.ApplyUndoData(editorContext.ScreenCanvas, out propertyNames)
                    : dataSet.ApplyRedoData(editorContext.ScreenCanvas, out propertyNames);

                // ConfigureAwait(true) resumes on the UI context, so the canvas action scope is
                // disposed on the thread that opened it.
                await NotifyChangeAsync(elements, propertyNames, editorContext).ConfigureAwait(true);

                // An empty element list reports failure even though the data set was still
                // applied.
                return (elements.Count > 0, elements);
            }

        }

        #endregion
    }
}
