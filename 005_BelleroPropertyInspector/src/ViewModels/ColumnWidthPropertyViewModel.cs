/*
 * Checks that a column-width value is star-sizing text before passing it to the general property
 * write path. The Data setter turns the incoming value into text and tests it against a pattern.
 * Only on a match does it forward the original value to the inherited setter, which stores it,
 * records undo and raises notifications. Input that fails the check is dropped with no message.
 */
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.SharedInterfaces.Interfaces;
using System.Text.RegularExpressions;

namespace Bellero.PropertyInspector.ViewModels
{
    public class ColumnWidthPropertyViewModel : PropertyViewModel
    {
        /// <summary>
        /// Accepts an optional positive integer with no leading zero, followed by an optional star.
        /// For example, "2", "2*", "*" and "10" match, while "0", "02*", "1.5" and "*2" do not.
        /// </summary>
        private static readonly Regex StarSizeRegEx = new Regex(@"^([1-9][0-9]*)?\*?$", RegexOptions.Compiled);

        #region Constructor
        
        public ColumnWidthPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
                                            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }
        #endregion

        public override object Data
        {
            get { return (Property.Value as IValueContainer)?.Data; }

            set
            {
                if (Equals(Data, value))
                {
                    return;
                }

                if (value == null)
                {
                    return;
                }

                // The text form is only used for the check. For example, a boxed int 3 becomes
                // "3", passes, and the original int is what is forwarded.
                var input = value.ToString();
                if (string.IsNullOrEmpty(input))
                {
                    return;
                }

                if (!StarSizeRegEx.IsMatch(input))
                {
                    return;
                }

                base.Data = value;
            }
        }
    }
}
