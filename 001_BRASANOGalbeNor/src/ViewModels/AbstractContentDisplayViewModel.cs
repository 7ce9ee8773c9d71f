/*
 * Embeds another screen inside a graphic object and renders it, or draws a placeholder text when
 * the object is a system item or the embedded screen could not be loaded. SetScreen decides
 * whether to keep, reload or close the embedded screen by comparing ids, types and the shape of
 * its view model tree, and SetScreenCore builds a new ScreenViewModel from the data access service
 * and the view model factory. DrawScreen then attaches the embedded root and the select layer as
 * visual children once per open/close cycle, clips to its own bounds and draws. The screen field,
 * the closed flag and loadedScreen are shared state among these methods. Subclasses supply the
 * content id through GetCurrentContentId, which is used both in the error text and to filter edit
 * events.
 */
#region using

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Media;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.GalbeNor.Models;
using Brushes = System.Windows.Media.Brushes;
using IBrush = Bellero.DomainLayer.Interface.Models.ScreenDesign.IBrush;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

#endregion

namespace BRASANO.GalbeNor.ViewModels
{
    public abstract class AbstractContentDisplayViewModel : AbstractGraphicObjectViewModel, BRASANO.MiviTia.Interfaces.IFrameGraphic
    {
        #region Fields

        /// <summary>
        /// Only read here: DrawScreen adds it as a visual child after the embedded root, and
        /// DrawSelectLayer repaints it when it is a DrawingVisual.
        /// </summary>
        protected BRASANO.MiviTia.Interfaces.IObjectSelectLayer selectLayer;

        #endregion

        #region Constructors

        private static readonly IBrush backgroundBrush;
        private static readonly IBrush backgroundOutlineBrush;
        private static readonly IBrush textBrush;

        /// <summary>
        /// Builds the brushes, font and text layout once, shared by every instance through
        /// DrawText.
        /// </summary>
        static AbstractContentDisplayViewModel()
        {
            backgroundBrush = new SolidBrushValue { Value = 0 }; 
            backgroundOutlineBrush = new SolidBrushValue { Value = 8947848 }; 
            textBrush = new SolidBrushValue { Value = 14671839 };
            textFont = new Font { Size = 12 }; 
            textLayout = new TextLayout();
            textLayout.SetLayoutProperties(4, 128, 0, 0, 0, 0);
        }

        private static readonly IFont textFont;
        private static readonly ITextLayout textLayout;
        /// <summary>
        /// Handed to each ScreenViewModel created in SetScreenCore.
        /// </summary>
        private readonly IUndoRedoGroup undoRedoGroup;
        private CompositeDisposable disposables = new CompositeDisposable();
        /// <summary>
        /// True while no embedded visuals are attached; DrawScreen attaches children only while it
        /// is true, and Close acts only while it is false.
        /// </summary>
        private bool closed;
        private IScreenService dataAccessService;
        private IGraphicObjectViewModelFactory graphicObjectViewModelFactory;
        /// <summary>
        /// Id of the screen last loaded or refused, 0 when none; it is recorded even when loading
        /// fails or a cycle is found, so SetScreen treats that id as already handled.
        /// </summary>
        private int loadedScreen;
        private IScreenViewModel screen;

        public AbstractContentDisplayViewModel(IGraphicObjectViewModelFactory factory,
            IScriptAccessService script,
            IScreenService _dataAccessService,
            IUndoRedoGroup undoRedoGroup,
            ILanguageInfoProvider _languageInfoProvider)
            : base(script, _languageInfoProvider)
        {
            GraphicObjectViewModels = new ObservableCollection<IGraphicObjectViewModel>();
            dataAccessService = _dataAccessService;
            this.undoRedoGroup = undoRedoGroup;
            graphicObjectViewModelFactory = factory;
            screen = null;
            // Starts closed so the first DrawScreen with a loaded screen attaches its visuals.
            closed = true;
        }

        #endregion

        #region Properties

        public override bool IsHidden
        {
            get => base.IsHidden;
            // Pushes the new value to the embedded screen and all of its descendants, so hiding
            // the panel hides its content too.
            set
            {
                base.IsHidden = value;
                screen?.DescendantsAndSelf().ForEach(obj => obj.IsHidden = value);
            }
        }

        /// <summary>
        /// False when the model does not implement ISystemProperties.
        /// </summary>
        protected bool IsSystem => (Model as ISystemProperties)?.IsSystem ?? false;

        #endregion

        #region Public Methods

        /// <summary>
        /// Detaches the visual children before disposing the screen; the closed flag makes repeated
        /// calls do nothing.
        /// </summary>
        public void Close()
        {
            if (!closed)
            {
                closed = true;
                Children.Clear();
                screen?.Dispose();
                screen = null;
            }
        }

        /// <summary>
        /// Returns null while no screen is loaded.
        /// </summary>
        public IScreenViewModel Content() => screen;

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Releases the event subscriptions added by InitializeEvent.
                disposables.Dispose();
                disposables.Clear();
                Children.Clear();
                if (screen != null)
                {
                    screen.Dispose();
                }
            }
        }

        protected void DrawScreen()
        {
            // Runs first so the embedded model carries this panel's theme before anything is
            // drawn.
            SetTheme();

            if (screen != null && closed)
            {
                try
                {
                    // The flag is cleared before the children are added; if indexing the empty
                    // root list throws, the screen is dropped and the error placeholder is drawn
                    // below.
                    closed = false;
                    Children.Add(screen.GraphicObjectViewModels[0] as Visual);
                    Children.Add(selectLayer as Visual);
                }
                catch (Exception)
                {
                    screen.Dispose();
                    screen = null;
                }
            }

            // Keeps embedded content from painting outside this panel's bounds.
            Clip = new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight));

            // System items always show the "Screen Area" text, even if a screen is loaded; the
            // select layer is redrawn in every case.
            if (IsSystem)
            {
                DrawScreenAreaText();
            }
            else if (screen == null)
            {
                DrawErrorScreen();
            }
            else
            {
                DrawNormalScreen();
            }

            DrawSelectLayer();
        }

        /// <summary>
        /// Walks the Parent chain recursively to the topmost object and returns its screen id and
        /// type when it is an IScreenViewModel, otherwise 0 and an empty type; for example this,
        /// then a container, then a screen with id 7 yields 7.
        /// </summary>
        protected int GetParentScreenId(BRASANO.MiviTia.Interfaces.IGraphicObjectViewModel root, out string type)
        {
            int result = 0;
            type = string.Empty;
            if (root?.Parent == null)
            {
                if (root is IScreenViewModel)
                {
                    type = ((IScreenViewModel)root).Screen.Type;
                    return ((IScreenViewModel)root).Screen.Id;
                }
            }
            else
            {
                result = GetParentScreenId(root.Parent, out type);
            }

            return result;
        }

        protected void InitializeEvent()
        {
            // Each call adds another subscription when the model handles service events.
            if (Model is IServiceEventHandler)
            {
                disposables.Add(SubscribeContentPanelEditedEvent());
            }
        }

        protected void SetScreen(int currentScreenId, int parentId, string type)
        {
            // Drops the cached screen for system items, or when its root list is empty or its view
            // model tree no longer matches its model.
            if (IsSystem || (screen != null && (!screen.GraphicObjectViewModels.Any() || !IsMatchingModel(screen?.GraphicObjectViewModels[0]))))
            {
                screen = null;
            }

            if (screen == null)
            {
                // Resetting to 0 forces the id comparison below to reload.
                loadedScreen = 0;
            }

            IScreen screenData = null;

            if (!IsSystem)
            {
                // Screen data is looked up only for non-system items, so screenData stays null
                // otherwise.
                ScreenDesignItemType currentScreenType = CommonHelper.Parse(type);
                screenData = dataAccessService.GetElement(currentScreenId, currentScreenType);
            }

            // Loads only when the id is positive and not a self-reference; with current 5 and
            // parent 3 it reloads if 5 differs from loadedScreen or the stored type changed, while
            // current 5, parent 5, type "Screen" falls to the close branch.
            if (!IsParentAndCurrentIdSame(currentScreenId, parentId, type) && currentScreenId > 0)
            {
                if (currentScreenId != loadedScreen || screenData?.Type != screen.GraphicObjectViewModels[0].Model.BaseType)
                {
                    try
                    {
                        // Always loads the target as a Screen item, whatever type was passed in.
                        SetScreenCore(currentScreenId, ScreenDesignItemType.Screen.ToString());
                    }
                    catch (Exception)
                    {
                        screen = null;
                        loadedScreen = currentScreenId;
                    }
                }
            }
            else if (currentScreenId == 0 || IsParentAndCurrentIdSame(currentScreenId, parentId, type))
            {
                Close();
                loadedScreen = currentScreenId;
                screen = null;
            }
        }

        #endregion

        #region Private Methods

        private void DrawErrorScreen()
        {
            using (DrawingContext dc = RenderOpen())
            {
                // Returning inside the using still closes the context, leaving the visual with
                // empty content.
                if (IsHidden || IsCollapsed)
                {
                    return;
                }

                {
                    if (screen == null)
                    {
                        // Shows the subclass's content id, for example "Error Content:12".
                        DrawText(dc, "Error Content:" + GetCurrentContentId());
                    }
                }
            }
        }

        private void DrawNormalScreen()
        {
            // Opening and closing an empty context clears any placeholder text drawn earlier on
            // this visual.
            using (RenderOpen())
            {
                if (IsHidden || IsCollapsed)
                {
                    screen.Draw();
                    return;
                }
            }

            screen.ActualWidth = ActualWidth;
            screen.ActualHeight = ActualHeight;

            // Finds the topmost ancestor, whose size is used for ViewBox roots and restored after
            // drawing.
            BRASANO.MiviTia.Interfaces.IGraphicObjectViewModel graphicObjectViewModel = this;
            while (graphicObjectViewModel?.Parent != null)
            {
                graphicObjectViewModel = graphicObjectViewModel.Parent;
            }

            if (graphicObjectViewModel == null)
            {
                return;
            }

            // A ViewBox root takes the topmost ancestor's size, while a Grid root takes this
            // panel's size.
            if (screen.GraphicObjectViewModels[0].Model.Type == "ViewBox")
            {
                screen.GraphicObjectViewModels[0].ActualWidth = graphicObjectViewModel.ActualWidth;
                screen.GraphicObjectViewModels[0].ActualHeight = graphicObjectViewModel.ActualHeight;
            }

            if (screen.GraphicObjectViewModels[0].Model.Type == "Grid")
            {
                screen.GraphicObjectViewModels[0].ActualWidth = ActualWidth;
                screen.GraphicObjectViewModels[0].ActualHeight = ActualHeight;
            }

            screen.Arrange(0, 0, ActualWidth, ActualHeight);
            screen.Draw();

            // After drawing, the root is sized to the topmost ancestor whatever its type.
            screen.GraphicObjectViewModels[0].ActualWidth = graphicObjectViewModel.ActualWidth;
            screen.GraphicObjectViewModels[0].ActualHeight = graphicObjectViewModel.ActualHeight;
        }

        private void DrawScreenAreaText()
        {
            using (DrawingContext dc = RenderOpen())
            {
                if (IsHidden || IsCollapsed)
                {
                    return;
                }

                DrawText(dc, "Screen Area");
            }
        }

        private void DrawSelectLayer()
        {
            // Skipped when the layer is missing or not a DrawingVisual.
            var drawingVisual = selectLayer as DrawingVisual;
            if (drawingVisual != null)
            {
                using (var dc = drawingVisual.RenderOpen())
                {
                    if (IsHidden || IsCollapsed)
                    {
                        return;
                    }

                    var pen = new Pen(Brushes.Transparent, 0);
                    // A transparent fill, unlike a null brush, still takes part in WPF hit testing
                    // across the whole area.
                    dc.DrawRectangle(Brushes.Transparent,
                        pen,
                        new Rect(0, 0, ActualWidth, ActualHeight));
                }
            }
        }

        /// <summary>
        /// Paints the background rectangle with its outline first, then the text inside the same
        /// bounds using the shared layout.
        /// </summary>
        private void DrawText(DrawingContext dc, string text)
        {
            var v = new Graphic2D(dc);
            v.SetBrush(backgroundBrush);
            v.SetPen(backgroundOutlineBrush, 1, null, 2, 0);
            v.DrawRectangle(0, 0, ActualWidth, ActualHeight, 0, 0, 0, 0, 0);
            v.SetPen(textBrush, 1, null, 2, 0);
            v.SetFont(textFont);
            v.DrawText(text, 0, 0, ActualWidth, ActualHeight, textLayout);
        }

        /// <summary>
        /// Returns true when an ancestor is a Screen-type view model with the same id, so a screen
        /// that embeds a panel pointing to itself is never loaded.
        /// </summary>
        private bool IsCycle(int screenId)
        {
            return this.Ancestors().OfType<IScreenViewModel>().Any(
                x => x.Screen.Type == ScreenDesignItemType.Screen.ToString() && x.Screen.Id == screenId);
        }

        /// <summary>
        /// Compares the model's property objects with the child view models pairwise and
        /// recursively; a null view model counts as a match, and a model with 3 property objects
        /// but 2 child view models fails on the count check.
        /// </summary>
        private bool IsMatchingModel(IGraphicObjectViewModel screenVM)
        {
            if (screenVM == null)
            {
                return true;
            }

            if (screenVM.Model.PropertyObjects.Count != screenVM.GraphicObjectViewModels.Count)
            {
                return false;
            }

            foreach (var mv in screenVM.Model.PropertyObjects.Zip(screenVM.GraphicObjectViewModels,
                (m, v) => new { m, v }))
            {
                if (!mv.v.Model.Equals(mv.m) || !IsMatchingModel(mv.v))
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsParentAndCurrentIdSame(int currentId, int parentId, string parentType)
        {
            // True only when the ids are equal and the type is Screen.
            if (currentId == parentId)
            {
                return parentType == ScreenDesignItemType.Screen.ToString();
            }

            return false;
        }

        private void SetScreenCore(int screenId, string type)
        {
            // Refuses a cyclic reference by closing and marking the id as loaded so SetScreen does
            // not retry it.
            if (IsCycle(screenId))
            {
                Close();
                loadedScreen = screenId;
                return;
            }

            ScreenDesignItemType currentScreenType = CommonHelper.Parse(type);

            var data = dataAccessService.GetElement(screenId, currentScreenType);

            // Rebuilds when there is no screen, the stored screen differs from the fetched data,
            // or the root type changed.
            if (screen == null || !screen.Screen.Equals(data) || data.Type != screen.GraphicObjectViewModels[0].Model.Type)
            {
                Close();
                loadedScreen = screenId;
                // With no data or a system item, the panel stays closed with screen null, and
                // DrawScreen shows the error or system text.
                if (data == null || IsSystem)
                {
                    return;
                }

                screen = new ScreenViewModel(data, undoRedoGroup);
                screen.ActualWidth = ActualWidth;
                screen.ActualHeight = ActualHeight;
                screen.Parent = this;

                // The root view model is built from the first property object and is fixed in
                // place, so it cannot be moved or removed from the editor.
                BRASANO.MiviTia.Interfaces.IGraphicObjectViewModel gomv = graphicObjectViewModelFactory.GetObject(data.PropertyObjects[0]);
                gomv.IsMovable = false;
                gomv.IsRemovable = false;
                gomv.Parent = screen;

                screen.GraphicObjectViewModels.Add(gomv);
            }
        }

        private void SetTheme()
        {
            if (screen != null && screen.Model != null)
            {
                // Assigns the theme only when it differs, avoiding a redundant property set on
                // every draw.
                if (screen.Model.Theme != Theme)
                {
                    screen.Model.Theme = Theme;
                }
            }
        }

        private IDisposable SubscribeContentPanelEditedEvent()
        {
            return ((IServiceEventHandler)Model).Subscribe<ContentPanelEditedEvent>(e =>
            {
                var currentContentId = GetCurrentContentId();

                // Redraws when the edited content is either the one shown now or the one shown
                // before the edit.
                if (currentContentId == e.EventArgs.CurrentId || currentContentId == e.EventArgs.OldId)
                {
                    Draw();
                }
            });
        }
        #endregion

        /// <summary>
        /// Supplies the id of the displayed content, used in the error text and to filter
        /// ContentPanelEditedEvent.
        /// </summary>
        protected abstract int GetCurrentContentId();
    }
}
