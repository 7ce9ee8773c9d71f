/*
 * Presents a container graphic object whose child view models live in an observable collection and
 * whose container behaviour is delegated to script functions. Each script hook runs only when the
 * script defines a function of that name; otherwise the container does nothing or reports false.
 * The constructor that takes a model sets Model and then subscribes to collection changes. The
 * script-only constructor leaves that subscription to a later AddCollectionChanged call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BRASANO.MiviTia.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using System.Windows;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Bellero.Logging;
using BRASANO.GalbeNor.Interfaces.Models;

namespace BRASANO.GalbeNor.ViewModels
{
    public partial class ContainerViewModel : AbstractGraphicObjectViewModel
    {
        protected IGraphicObjectViewModelFactory graphicObjectViewModelFactory;
        private readonly IUndoRedoGroup undoRedoGroup;
        private DrawingVisual _postDrawLayer;
        private IDisposable collectionHandler;

        # region Construction
        /// <summary>
        /// Creates the empty child collection and adds a PostDrawLayer visual to Children. It sets
        /// no Model and does not subscribe to collection changes.
        /// </summary>
        public ContainerViewModel(IScriptAccessService script, IGraphicObjectViewModelFactory factory, IUndoRedoGroup undoRedoGroup, ILanguageInfoProvider _languageInfoProvider = null) : base(script, _languageInfoProvider)
        {
            GraphicObjectViewModels = new ObservableCollection<IGraphicObjectViewModel>();
            graphicObjectViewModelFactory = factory;
            this.undoRedoGroup = undoRedoGroup;
            _postDrawLayer = new PostDrawLayer();
            Children.Add(_postDrawLayer);
        }

        public ContainerViewModel(IPropertyObject model, IScriptAccessService script, IGraphicObjectViewModelFactory factory, IUndoRedoGroup undoRedoGroup,
            ILanguageInfoProvider _languageInfoProvider = null) : this(script, factory, undoRedoGroup, _languageInfoProvider)
        {
            // Model is assigned before SubscribeCollectionChanged runs, so the subscription is
            // made with this model already set.
            Model = model;
            SubscribeCollectionChanged();
        }
        #endregion

        #region Properties

        public ICopyPastePositionInfo CopyPasteInfo { get; set; }

        public ObservableCollection<IGraphicObjectViewModel> GraphicObjects
        {
            get { return GraphicObjectViewModels; }
        }

        /// <summary>
        /// Is true only when Script is an IScriptTable that defines Relayout. A null Script, or one
        /// of another type, gives false. The next two properties follow the same pattern.
        /// </summary>
        public override bool IsArrangeLayoutContainer
        {
            get { return (Script as IScriptTable)?.ContainsKey("Relayout") ?? false; }
        }

        public override bool IsContainer => true;

        public override bool NeedTestMoveHandle => (Script as IScriptTable)?.ContainsKey("TestMoveHandle") ?? false;

        public override bool NeedTestMoveTo => (Script as IScriptTable)?.ContainsKey("TestMoveTo") ?? false;

        private bool IsSupportedVersion => true;

        #endregion

        #region Public methods


        public override void AddCollectionChanged()
        {
            SubscribeCollectionChanged();
        }
        #endregion
        /// <summary>
        /// Model must already be set, because Model.PropertyObjects is read before Script is
        /// checked. An object that is not among this container's property objects is ignored.
        /// </summary>
        public override void AdjustBy(IPropertyObject obj, int positionX, int positionY)
        {
            if (Model.PropertyObjects.Contains(obj) &&
                Script != null && Script.ContainsKey("AdjustBy"))
            {
                Script.Invoke("AdjustBy", this, obj, positionX, positionY);
            }
        }

        public override void AdjustPastedObjectsPosition(IEnumerable<IPropertyObject> pastedObjects)
        {
            // A null or empty sequence skips the call, so the script's AdjustPastedObjectsPosition
            // only ever receives at least one object.
            if (pastedObjects != null && pastedObjects.Any() && Script != null && Script.ContainsKey("AdjustPastedObjectsPosition"))
            {
                Script.Invoke("AdjustPastedObjectsPosition", this, pastedObjects);
            }
        }
    }
}
