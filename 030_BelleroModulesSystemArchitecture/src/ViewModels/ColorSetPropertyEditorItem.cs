/*
 * An editor that displays the colour set currently selected in the colour set service as "Id
 * Name". If the property holds a BindingValue, that binding is shown instead. The setter accepts
 * only BindingValue and silently ignores anything else.
 */
using System.Diagnostics.CodeAnalysis;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.PropertyInspector;
using Bellero.UI.Shared.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class ColorSetPropertyEditorItem : SingleValuePropertyEditorItem
    {
        public ColorSetPropertyEditorItem(PropertyEditorItemContext editorItemContext) : base(editorItemContext)
        {
        }

        [SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "<Pending>")]
        public override object Value
        {
            get
            {
                return base.Value is BindingValue ? base.Value : GetColorSetValue();
            }

            set
            {
                if (value is BindingValue)
                    base.Value = value;
            }
        }

        private static string GetColorSetValue()
        {
            var colorSetService = UIServiceProvider.Instance.GetDomainService<IColorSetService>();
            var colorId = colorSetService.SelectedColorSetNumber;
            // A negative selection number means no colour set is selected, so nothing is
            // displayed.
            if (colorId < 0)
                return null;

            var colorSet = colorSetService.GetColorSetByIndex(colorId);
            // For example, a set with Id 3 and Name "Dark" displays as "3 Dark".
            var formattedValue = $"{colorSet.Id} {colorSet.Name}";

            return formattedValue;
        }
    }
}
