/*
 * Holds selection state for one graphic object as a DrawingVisual and keeps a list of
 * HandlePathLayer objects in step with the object's additional handler. The public constructor
 * builds one layer per existing handle path and subscribes to the handler's path-change stream.
 * Each later notification updates matching layers in place, adds layers for new start/end pairs
 * and drops layers whose pair is gone. HandlePathLayersChanged is raised for each add and each
 * removal.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using BRASANO.MiviTia.Events;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Interfaces.ViewModels;
using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.Models
{
    public class SelectLayer : DrawingVisual, ISelectLayer
    {
        #region 変数

        private IGraphicObjectViewModel graphicObjectViewModel;

        /// <summary>
        /// Created by the private constructor, which the public one chains to, so the list exists
        /// before any path is added.
        /// </summary>
        private List<IHandlePathLayer> handlePathLayers;

        private IObjectLocation location;

        private bool groupOutline;

        #endregion

        #region コンストラクタ

        public SelectLayer(IGraphicObjectViewModel obj, bool groupOutline = false) : this()
        {
            this.groupOutline = groupOutline;
            graphicObjectViewModel = obj;
            location = GraphicObjectHelper.GetObjectLocation(obj);
            IHandlerViewModel addHandler = GraphicObject.AdditionalHandler;

            if (addHandler != null)
            {
                IList<HandlePath> handlePaths = addHandler.HandlePaths;

                if (handlePaths != null && handlePaths.Count > 0)
                {
                    foreach (HandlePath h in handlePaths)
                    {
                        handlePathLayers.Add(new HandlePathLayer(h, this));
                    }
                }

                // Each notification is reconciled against the current layers. The layers built
                // above raise no event, since they exist before anyone can subscribe.
                addHandler.HandlePathsChangedAsObservable().Subscribe(e =>
                {
                    HandlePathLayersChangedBehavior(e);
                });
            }
        }

        private SelectLayer()
        {
            graphicObjectViewModel = null;
            location = null;
            handlePathLayers = new List<IHandlePathLayer>();
        }
        #endregion

        #region イベント

        public event EventHandler<HandlePathLayersChangedEventArgs> HandlePathLayersChanged;
        #endregion

        #region プロパティ

        public IGraphicObjectViewModel GraphicObject
        {
            get { return graphicObjectViewModel; }
        }

        public IEnumerable<IHandlePathLayer> HandlePathLayers
        {
            get { return handlePathLayers; }
        }

        public bool IsGroupOutline
        {
            get { return groupOutline; }
        }

        public int SelectedPointIndex { get; set; }

        #endregion

        #region インスタンスメソッド

        public DrawingVisual GetDrawingVisual()
        {
            return this;
        }

        /// <summary>
        /// With firstTime false, the cached location is returned as is and GraphicObjectHelper is
        /// not asked again.
        /// </summary>
        public IObjectLocation GetLocation(bool firstTime = true)
        {
            if (firstTime == true)
            {
                location = GraphicObjectHelper.GetObjectLocation(GraphicObject);
            }

            return location;
        }

        /// <summary>
        /// Returns the layers whose StartId/EndId pair matches no incoming path, or null if either
        /// input is null. An empty result means nothing is removed.
        /// </summary>
        private static IEnumerable<IHandlePathLayer> GetUnnecessaryHandlePathLayers(
            IEnumerable<IHandlePathLayer> hPathLayers, IEnumerable<HandlePath> handlePaths)
        {
            if (hPathLayers == null || handlePaths == null) return null;

            var removeObj = new List<IHandlePathLayer>();

            foreach (IHandlePathLayer layer in hPathLayers)
            {
                if (!handlePaths.Any(x => x.StartId == layer.StartId && x.EndId == layer.EndId))
                {
                    removeObj.Add(layer);
                }
            }

            return removeObj;
        }

        /// <summary>
        /// Takes the full incoming path list as the new state. Example: layers (1,2) and (2,3) with
        /// incoming (2,3) and (3,4) update (2,3) in place, add (3,4) with an Add event, then raise
        /// Remove for (1,2) and drop it.
        /// </summary>
        private void HandlePathLayersChangedBehavior(HandlePathsChangedEventArgs args)
        {
            if (handlePathLayers == null || args.HandlePaths == null) return;

            foreach (HandlePath item in args.HandlePaths)
            {
                IHandlePathLayer hPathLayer = handlePathLayers.
                    FirstOrDefault(x => x.StartId == item.StartId && x.EndId == item.EndId);

                // The Add event is raised after the new layer is already in the list.
                if (hPathLayer == null)
                {
                    HandlePathLayer layer = new HandlePathLayer(item, this);
                    handlePathLayers.Add(layer);
                    HandlePathLayersChanged?.Invoke(this, new HandlePathLayersChangedEventArgs()
                    {
                        Action = HandlePathLayersChangedAction.Add,
                        HandlePathLayer = layer
                    });
                }
                else
                {
                    // These setters write into the HandlePath the layer wraps; no event is raised
                    // for an update.
                    hPathLayer.Commands = item.Commands;
                    hPathLayer.Data = item.Data;
                    hPathLayer.IsVisible = item.IsVisible;
                }
            }

            // Runs after the additions, so a layer just added always matches an incoming path and
            // is kept.
            var removeObjs = GetUnnecessaryHandlePathLayers(handlePathLayers, args.HandlePaths);

            if (removeObjs != null)
            {
                foreach (var removeObj in removeObjs)
                {
                    // Remove is raised before the layer leaves the list, so handlers still find it
                    // in HandlePathLayers.
                    if (HandlePathLayersChanged != null)
                    {
                        HandlePathLayersChanged(this, new HandlePathLayersChangedEventArgs()
                        {
                            Action = HandlePathLayersChangedAction.Remove,
                            HandlePathLayer = removeObj
                        });
                    }

                    // The loop walks the separate list returned above, not handlePathLayers
                    // itself, which is what allows removing here.
                    handlePathLayers.Remove(removeObj);
                }
            }
        }

        #endregion
    }
}
