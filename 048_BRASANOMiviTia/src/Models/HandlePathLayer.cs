/*
 * Wraps one HandlePath as a WPF DrawingVisual and remembers the SelectLayer that created it. The
 * path properties read and write straight through to the wrapped HandlePath, so a change made on
 * the layer changes that HandlePath object itself.
 */
using System.Collections.Generic;
using System.Windows.Media;

using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.Models
{
    public class HandlePathLayer : DrawingVisual, IHandlePathLayer
    {
        private HandlePath _handlePath;
        private OptionalPathLayer optionalPathLayer;

        public HandlePathLayer(HandlePath handlePath, ISelectLayer selectLayer)
        {
            _handlePath = handlePath;
            ParentSelectLayer = selectLayer;
            // Each layer owns exactly one child visual. It is created here, and
            // GetChildDrawingVisual returns that same instance every time.
            optionalPathLayer = new OptionalPathLayer();
        }

        public string Commands
        {
            get { return _handlePath.Commands; }
            set { _handlePath.Commands = value; }
        }

        public IList<int> Data
        {
            get { return _handlePath.Data; }
            set { _handlePath.Data = value; }
        }

        public int EndId
        {
            get { return _handlePath.EndId; }
            set { _handlePath.EndId = value; }
        }

        public bool IsVisible
        {
            get { return _handlePath.IsVisible; }
            set { _handlePath.IsVisible = value; }
        }

        public ISelectLayer ParentSelectLayer { get; private set; }

        public int StartId
        {
            get { return _handlePath.StartId; }
            set { _handlePath.StartId = value; }
        }

        public DrawingVisual GetChildDrawingVisual()
        {
            return optionalPathLayer;
        }

        /// <summary>
        /// Returns the layer itself, since it already is the visual.
        /// </summary>
        public DrawingVisual GetDrawingVisual()
        {
            return this;
        }
    }
}
