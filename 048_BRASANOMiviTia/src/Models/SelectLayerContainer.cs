using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using BRASANO.MiviTia.Events;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.Models
{
    /// <summary>
    /// Keeps one select layer per selected graphic object and mirrors each layer's outline and
    /// handle visuals into the host canvas's visual collection, so selection drawing follows the
    /// selection list.
    /// </summary>
    public class SelectLayerContainer : ISelectLayerContainer
    {
        #region Constructors

        public SelectLayerContainer(VisualCollection collection)
            : this()
        {
            if (collection == null)
                throw new ArgumentNullException();

            this.visualCollection = collection;

            this.layers = new Collection<ISelectLayer>();
        }

        /// <summary>
        /// Only used as the base of the public constructor; a container built through it alone
        /// would have no visual collection and no layer list.
        /// </summary>
        private SelectLayerContainer()
        {
        }

        #endregion Constructors

        #region Properties
        public bool IsMovable
        {
            get
            {
                // An empty selection is reported as not movable, rather than letting All return
                // true for no layers.
                if (this.layers == null || this.layers.Count == 0)
                    return false;

                return this.layers.All(layer => layer.GraphicObject.IsMovable);
            }
        }

        /// <summary>
        /// Collection of all layers in selection.
        /// </summary>
        public IEnumerable<ISelectLayer> Layers
        {
            get { return this.layers; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Add new select layer for select object.
        /// </summary>
        public void AddLayer(IGraphicObjectViewModel vieModel, bool groupOutline)
        {
            var selectLayer = new SelectLayer(vieModel, groupOutline);
            layers.Add(selectLayer);

            AddToVisualCollection(selectLayer);
            // The subscription keeps the canvas in step when a layer gains or drops handle paths
            // after it was added, not only at the moment of selection.
            selectLayer.HandlePathLayersChangedAsObservable().Subscribe(
                e =>
                {
                    switch (e.Action)
                    {
                        case HandlePathLayersChangedAction.Add:
                            AddToVisualCollection(e.HandlePathLayer);
                            break;
                        case HandlePathLayersChangedAction.Remove:
                            RemoveFromVisualCollection(e.HandlePathLayer);
                            break;
                    }
                });
        }

        /// <summary>
        /// Adds the selectLayer to the selectLayerCollection that is a child of the HostContainer.
        /// </summary>
        /// <param name="selectLayer">The selectLayer that should be added to the visualCollection.</param>
        public void AddToVisualCollection(ISelectLayer selectLayer)
        {
            if (selectLayer == null)
                return;

            var drawingVisual = selectLayer.GetDrawingVisual();
            // The Contains check keeps a repeated add from inserting the same visual twice.
            if (!this.visualCollection.Contains(drawingVisual))
            {
                this.visualCollection.Add(drawingVisual);
            }

            // The handle paths are copied to an array first, so adding visuals cannot disturb the
            // layer's own sequence while it is walked.
            AddToVisualCollection(selectLayer.HandlePathLayers.ToArray());
        }

        /// <summary>
        /// Adds the handlePathLayers to the selectLayerCollection that is a child of the HostContainer.
        /// </summary>
        /// <param name="handlePathLayers">The handlePathLayers that should be added to the visualCollection.</param>
        public void AddToVisualCollection(IEnumerable<IHandlePathLayer> handlePathLayers)
        {
            if (handlePathLayers == null)
                return;

            foreach (var child in handlePathLayers)
            {
                AddToVisualCollection(child);
            }
        }

        /// <summary>
        /// Adds the selectLayer to the selectLayerCollection that is a child of the HostContainer.
        /// </summary>
        /// <param name="handlePathLayer">The selectLayer that should be added to the visualCollection.</param>
        public void AddToVisualCollection(IHandlePathLayer handlePathLayer)
        {
            if (handlePathLayer == null)
                return;

            var drawingVisual = handlePathLayer.GetDrawingVisual();
            var childDrawingVisual = handlePathLayer.GetChildDrawingVisual();
            // A handle path is placed only when neither of its two visuals is present yet, so its
            // pair is never half added twice.
            if (!this.visualCollection.Contains(drawingVisual) && !this.visualCollection.Contains(childDrawingVisual))
            {
                var parentDrawingVisual = handlePathLayer.ParentSelectLayer.GetDrawingVisual();
                // Inserting at the parent's index puts the child visual and then the handle visual
                // just below the parent outline in z-order. For example, with the parent at index
                // 3, the child lands at 3, the handle at 4, and the parent moves to 5.
                var index = this.visualCollection.IndexOf(parentDrawingVisual);
                if (index > -1)
                {
                    this.visualCollection.Insert(index, childDrawingVisual);
                    this.visualCollection.Insert(index + 1, drawingVisual);
                    return;
                }

                // If the parent outline is not in the collection, both visuals go on top instead.
                this.visualCollection.Add(childDrawingVisual);
                this.visualCollection.Add(drawingVisual);
            }
        }

        /// <summary>
        /// Clears all visualizations.
        /// </summary>
        public void ClearLayers()
        {
            // Visuals are removed before the list is cleared, because once the list is empty the
            // layers can no longer be reached to take their visuals off the canvas.
            foreach (var selectLayer in this.layers)
            {
                RemoveFromVisualCollection(selectLayer);
            }
            this.layers.Clear();
        }

        /// <summary>
        /// Removes the selectLayer from the selectLayerCollection that is a child of the HostContainer.
        /// </summary>
        /// <param name="selectLayer">The selectLayer that should be removed from the visualCollection.</param>
        public void RemoveFromVisualCollection(ISelectLayer selectLayer)
        {
            if (selectLayer == null)
                return;

            // Handle paths come off first, which mirrors the order in which AddToVisualCollection
            // put them on.
            RemoveFromVisualCollection(selectLayer.HandlePathLayers.ToArray());

            var drawingVisual = selectLayer.GetDrawingVisual();
            if (this.visualCollection.Contains(drawingVisual))
            {
                this.visualCollection.Remove(drawingVisual);
            }
        }

        /// <summary>
        /// Removes the handlePathLayers from the selectLayerCollection that is a child of the HostContainer.
        /// </summary>
        /// <param name="handlePathLayers">The handlePathLayers that should be removed from the visualCollection.</param>
        public void RemoveFromVisualCollection(IEnumerable<IHandlePathLayer> handlePathLayers)
        {
            if (handlePathLayers == null)
                return;

            foreach (var layer in handlePathLayers)
            {
                RemoveFromVisualCollection(layer);
            }
        }

        /// <summary>
        /// Removes the selectLayer from the selectLayerCollection that is a child of the HostContainer.
        /// </summary>
        /// <param name="handlePathLayer">The selectLayer that should be removed from the visualCollection.</param>
        public void RemoveFromVisualCollection(IHandlePathLayer handlePathLayer)
        {
            if (handlePathLayer == null)
                return;

            var childDrawingVisual = handlePathLayer.GetChildDrawingVisual();
            if (this.visualCollection.Contains(childDrawingVisual))
            {
                this.visualCollection.Remove(childDrawingVisual);
            }

            var drawingVisual = handlePathLayer.GetDrawingVisual();
            if (this.visualCollection.Contains(drawingVisual))
            {
                this.visualCollection.Remove(drawingVisual);
            }
        }

        public void RemoveLayer(IGraphicObjectViewModel vieModel)
        {
            if (vieModel == null)
                return;

            // Layers are matched by the underlying Model rather than by view model reference, so a
            // different view model over the same model still finds its layer.
            ISelectLayer layer = this.layers.FirstOrDefault(x => x.GraphicObject.Model == vieModel.Model);

            if (this.layers != null)
            {
                this.RemoveLayer(layer);
            }
        }

        #endregion Methods

        #region Private Methods

        private void RemoveLayer(ISelectLayer layer)
        {
            this.RemoveFromVisualCollection(layer);

            this.layers.Remove(layer);
        }

        #endregion Private Methods

        #region Fields

        private ICollection<ISelectLayer> layers;
        private VisualCollection visualCollection;

        #endregion Fields
    }
}
