/*
 * Builds the choices for a sort-column combo box from the graphic object's default Columns list.
 * The list starts with an empty entry. Then, for each column whose Name child holds a string, it
 * adds that name paired with a localization key from a fixed table. The base StringToEnumViewModel
 * uses the returned list as its items.
 */
using System.Collections.Generic;
using System.Linq;

using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Interfaces;

using Microsoft.Practices.Unity;

using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Defines the view model for the FileManager SortColumn combo-box.
    /// </summary>
    public class FileManagerSortColumnEnumViewModel : StringToEnumViewModel
    {
        /// <summary>
        /// Name of the default property whose list elements describe the columns.
        /// </summary>
        public const string Columns = "Columns";

        public FileManagerSortColumnEnumViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        /// <summary>
        /// Localization keys of the sortable column names.
        /// </summary>
        private static readonly IDictionary<string, string> EnumValueLocalizationDictionary = new Dictionary<string, string>()
        {
            { "File", "PI_FILENAME" },
            { "Date", "PI_DATE_MODIFIED" },
            { "Size", "PI_SIZE" }
        };

        /// <summary>
        /// Returns an empty list when there is no Columns default, when its value is not a
        /// ListValue, or when its contents are null. The empty first entry is added only when
        /// contents exist. Elements that are not PropertyCollectionCore, or that have no string
        /// Name, are skipped. For example, columns File and Owner give "", File with PI_FILENAME,
        /// and Owner with no key.
        /// </summary>
        protected override IList<EnumValueModel<string>> GetItems()
        {
            var property = graphicObject?.Properties?.Defaults?.FirstOrDefault(s => s.Name == Columns);

            var sortColumns = new List<EnumValueModel<string>>();

            if (property?.Value is ListValue values)
            {
                var contents = values.Contents;

                if (contents != null)
                {
                    sortColumns.Add(new EnumValueModel<string>(string.Empty, string.Empty));

                    foreach (var value in contents)
                    {
                        var properties = (value as PropertyCollectionCore)?.Children?.ToList();

                        var nameProperty = properties?.FirstOrDefault(x => x.Name == "Name");

                        var name = (nameProperty?.Value as StringValue)?.Data as string;

                        if (name != null)
                        {
                            // A name missing from the table leaves localization null.
                            EnumValueLocalizationDictionary.TryGetValue(name, out string localization);

                            sortColumns.Add(new EnumValueModel<string>(name, localization));
                        }
                    }
                }
            }

            return sortColumns;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
