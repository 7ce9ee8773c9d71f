/*
 * Contract for screen-level selection and grid settings: grid color, size, line style, snapping
 * and visibility, layout dummy lines, the line cursor, and the selected screen and objects. It
 * also offers Align, Distribute and Rescale, with CanAlign and CanDistribute flags alongside them.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Defines;

namespace BRASANO.MiviTia.Interfaces
{
    public interface ISelectScreenInformation
    {
        IGraphicObjectViewModel ActiveContainer { get; }
        bool CanAlign { get; }
        bool CanDistribute { get; }
        Color GridColor { get; set; }
        /// <summary>
        /// A bool here, while GridMode also has a None value. Grid visibility is the separate
        /// ShowGrid flag.
        /// </summary>
        bool GridIsLine { get; set; }
        int GridSizeX { get; set; }
        int GridSizeY { get; set; }
        Color LayoutDummyLineColor { get; set; }
        bool LineCursor { get; set; }
        Color LineCursorColor { get; set; }
        ObservableCollection<IGraphicObjectViewModel> SelectedObjects { get; set; }
        IScreenViewModel SelectedScreenViewModel { get; set; }
        bool ShowGrid { get; set; }
        bool ShowLayoutDummyLine { get; set; }
        bool SnapGrid { get; set; }
        IScreen TargetScreen { get; set; }

        void Align(AlignMode mode);
        void Distribute(PlacementOrientation orientation);
        void Rescale(IGraphicObjectViewModel obj);
        void SelectObject(ObservableCollection<IPropertyObject> objectList);
        void UnselectAllObjects();
    }
}
