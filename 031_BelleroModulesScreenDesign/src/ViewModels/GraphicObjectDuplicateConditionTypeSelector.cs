/*
 * Chooses the WPF data template for the duplicate layout settings from the ObjectPositionInfo's
 * container type, so grid, dock and canvas containers each get their own template.
 */
using System.Windows;
using System.Windows.Controls;
using BRASANO.MiviTia.Defines;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class GraphicObjectDuplicateConditionTypeSelector : DataTemplateSelector
    {
        public DataTemplate ScreenDuplicateCanvasTemplate { get; set; }
        public DataTemplate ScreenDuplicateDockPanelTemplate { get; set; }
        public DataTemplate ScreenDuplicateGridTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ObjectPositionInfo info)
            {
                switch (info.ContainerType)
                {
                    case ContainerTypes.Grid:
                        {
                            return ScreenDuplicateGridTemplate;
                        }

                    case ContainerTypes.Dock:
                        {
                            return ScreenDuplicateDockPanelTemplate;
                        }

                    // Canvas, and any container type not matched above, uses the canvas template;
                    // items that are not an ObjectPositionInfo get no template (null).
                    default:
                        {
                            return ScreenDuplicateCanvasTemplate;
                        }
                }
            }

            return null;
        }
    }
}
