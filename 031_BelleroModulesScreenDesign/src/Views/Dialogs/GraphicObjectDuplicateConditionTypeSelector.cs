/*
 * Chooses which of three data templates displays an ObjectPositionInfo item, based on the kind of
 * layout container it describes.
 */
using BRASANO.MiviTia.Defines;
using System.Windows;
using System.Windows.Controls;
using Bellero.Modules.ScreenDesign.ViewModels.Dialogs;

namespace Bellero.Modules.ScreenDesign.Views.Dialogs
{
    public class GraphicObjectDuplicateConditionTypeSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each template is returned exactly as set, so an unset one gives null for its container
        /// type.
        /// </summary>
        public DataTemplate ScreenDuplicateCanvasTemplate { get; set; }
        public DataTemplate ScreenDuplicateDockPanelTemplate { get; set; }
        public DataTemplate ScreenDuplicateGridTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ObjectPositionInfo containerType)
            {
                switch (containerType.ContainerType)
                {
                    case ContainerTypes.Canvas:
                        return ScreenDuplicateCanvasTemplate;
                    case ContainerTypes.Grid:
                        return ScreenDuplicateGridTemplate;
                    case ContainerTypes.Dock:
                        return ScreenDuplicateDockPanelTemplate;
                }
                // Container types other than Canvas, Grid and Dock fall back to the canvas
                // template. Items that are not ObjectPositionInfo get null.
                return ScreenDuplicateCanvasTemplate;
            }
            return null;
        }
    }
}
