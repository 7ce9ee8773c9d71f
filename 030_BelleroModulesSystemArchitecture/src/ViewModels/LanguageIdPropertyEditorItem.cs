/*
 * An editor for a property that stores a language table id as a number. At construction it starts
 * loading the current project's language tables, each paired with its font name. Value maps the
 * stored id to the matching LanguageTableItem, and maps a chosen item back to its id; bindings
 * pass through unchanged. Until loading finishes, Value yields null for ids and IsEditable is
 * false. Afterwards both change notifications are raised so the view reads them again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.PropertyInspector;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.LanguageManagement;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class LanguageIdPropertyEditorItem : SingleValuePropertyEditorItem
    {
        private IList<LanguageTableItem> _tables;

        public IList<LanguageTableItem> Tables
        {
            get => _tables;
            private set => SetProperty(ref _tables, value);
        }

        public override object Value
        {
            get
            {
                if (base.Value is BindingValue bindingValue)
                    return bindingValue;

                // Returns null when the stored value cannot be read as a long, or when no loaded
                // table has that id.
                var selectedId = PrimitiveValueConverter.TryConvertToNumber<long>(base.Value);
                return selectedId == null ? null : Tables?.FirstOrDefault(x => x.Id == selectedId);
            }

            set
            {
                // Values that are neither a table item nor a binding are ignored.
                if (value is LanguageTableItem languageTable)
                {
                    base.Value = languageTable.Id;
                }
                else if (value is BindingValue bindingObject)
                {
                    base.Value = bindingObject;
                }
            }
        }

        public LanguageIdPropertyEditorItem(PropertyEditorItemContext editorItemContext) : base(editorItemContext)
        {
            // The load is started without awaiting, so the constructor returns before Tables is
            // set.
            _ = InitializeTablesAsync();
        }

        private async Task InitializeTablesAsync()
        {
            var appEnvService = UIServiceProvider.Instance.GetDomainService<IAppEnvService>();
            // Without an open project, Tables stays null and the editor is never editable.
            if (!appEnvService.CurrentProjectId.HasValue)
                return;

            var serviceFactory = UIServiceProvider.Instance.Resolve<IServiceClientFactory>();
            var fontInfoProvider = serviceFactory.GetInstance<IFontInfoProvider>();
            // ToDictionary throws if two available fonts share an id.
            var fonts = fontInfoProvider.GetAvailableFonts().ToDictionary(f => f.Id, f => f.Name);

            var storeInfo = new StoreInfo { StoreId = appEnvService.CurrentProjectId.Value, StoreType = StoreType.Project };
            var result = await serviceFactory.GetInstance<ILanguageService>(storeInfo)
                 .GetByFilterAsync<LanguageTable>()
                 .Select(t => new LanguageTableItem(name: t.Name, font: fonts.GetValueOrDefault(t.FontType), id: t.Id))
                 .ToListAsync()
                 .ConfigureAwait(true);

            Tables = result;
            OnPropertyChanged(nameof(Value));
            OnPropertyChanged(nameof(IsEditable));
        }

        /// <summary>
        /// An empty table list also makes the property read-only.
        /// </summary>
        public override bool IsEditable => Tables?.Any() is true;

        public sealed class LanguageTableItem
        {
            public LanguageTableItem(string name, string font, long id)
            {
                Name = name;
                Font = font;
                Id = id;
            }

            public string Name { get; }

            public string Font { get; }

            public long Id { get; }
        }
    }
}
