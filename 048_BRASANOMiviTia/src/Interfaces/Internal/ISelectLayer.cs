/*
 * Contract for the selection overlay of one graphic object. It renders as a DrawingVisual, reports
 * the object's location, tracks a selected point index and exposes handle path layers, with an
 * event when they change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using BRASANO.MiviTia.Events;

namespace BRASANO.MiviTia.Interfaces.Internal
{
    public interface ISelectLayer
    {
        /// <summary>
        /// HandlePaths 컬렉션 변경시 발생. (Handle 추가, 삭제 CollectionNotifyChanged시)
        /// </summary>
        event EventHandler<HandlePathLayersChangedEventArgs> HandlePathLayersChanged;
        // 선택 대상 객체.
        IGraphicObjectViewModel GraphicObject { get; }
        IEnumerable<IHandlePathLayer> HandlePathLayers { get; }
        bool IsGroupOutline { get; }
        int SelectedPointIndex { get; set; }

        DrawingVisual GetDrawingVisual();
        /// <summary>
        /// firstTime defaults to true when omitted.
        /// </summary>
        IObjectLocation GetLocation(bool firstTime = true);
    }
}
