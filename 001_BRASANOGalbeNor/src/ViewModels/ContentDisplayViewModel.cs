/*
 * View model that renders a content display either as a labelled placeholder for a target
 * configuration or as the screen its model refers to. DrawOverride chooses the branch from the
 * model's IsTargetConfiguration property. Otherwise it resolves the content id from ScreenId and
 * the parent screen and map ids, hands them to SetScreen, then draws. The constructor sets Model
 * and the selection layer before InitializeEvent, so events are wired against a populated model.
 */
using System.Reactive.Disposables;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.GalbeNor.Models;

namespace BRASANO.GalbeNor.ViewModels
{
    public sealed class ContentDisplayViewModel : AbstractContentDisplayViewModel
    {
        private CompositeDisposable disposables = new CompositeDisposable();

        public ContentDisplayViewModel(
            IPropertyObject model,
            IGraphicObjectViewModelFactory factory,
            IScriptAccessService script,
            IScreenService _dataAccessService,
            IUndoRedoGroup undoRedoGroup,
            ILanguageInfoProvider _languageInfoProvider = null)
            : base(factory, script, _dataAccessService, undoRedoGroup, _languageInfoProvider)
        {
            Model = model;
            selectLayer = new ObjectSelectLayer(this);
            InitializeEvent();
        }

        protected override void DrawOverride()
        {
            // Nothing is drawn until a theme is set.
            if (Theme == null) return;

            // The property value is unboxed directly to bool, so it must be present and boolean.
            if ((bool) ((IPropertyCollectionCore) Model.Properties)["IsTargetConfiguration"])
            {
                TargetConfigurationDraw();
                return;
            }

            int contentId = GetCurrentContentId();
            string mapId = string.Empty;
            // The initial mapId value is replaced by the out argument.
            int screenId = GetParentScreenId(Parent, out mapId);
            SetScreen(contentId, screenId, mapId);
            DrawScreen();
        }

        protected override int GetCurrentContentId()
        {
            object id = ((IPropertyCollectionCore) Model.Properties)["ScreenId"];
            // A missing ScreenId gives 0 instead of an unboxing failure.
            return id == null ? 0 : (int) id;
        }

        private void TargetConfigurationDraw()
        {
            // Disposing the context commits the drawing to the visual, replacing its previous
            // content.
            using (var dc = RenderOpen())
            {
                var graphic = new Graphic2D(dc);
                graphic.SetBrush(new SolidBrushValue {Value = 14671839});
                graphic.SetPen(new SolidBrushValue {Value = 8947848}, 1);
                // Fills and outlines the whole actual area with the brush and pen set just above.
                graphic.DrawRectangle(0, 0, ActualWidth, ActualHeight, 0, 0, 0, 0);
                var layout = new TextLayout();
                // Wrapping lets the label break within the display's width and height.
                layout.Wrap = true;
                graphic.SetPen(new SolidBrushValue {Value = 0}, 1);
                graphic.SetFont(new Font {Size = 12});
                graphic.DrawText("Target Configuration Screen", 0, 0, ActualWidth, ActualHeight, layout);
            }
        }
    }
}
