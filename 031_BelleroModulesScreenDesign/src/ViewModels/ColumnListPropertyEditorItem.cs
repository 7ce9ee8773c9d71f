/*
 * Property editor item for a comma-separated, ordered list of column ids that is stored on a
 * single object under "$Available" plus the property name, and is edited through a column selector
 * dialog. The static command passes the item to its instance method. That method builds the column
 * catalogue from the column property definition, marks the stored ids visible in their stored
 * order, hides the rest, and shows the dialog. It writes the new order back as a patch only when
 * OK was pressed, at least one column is visible and the order changed. For AlarmSummary objects,
 * the AlarmMode value chooses the column definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Controls;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Prism.Commands;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ColumnListPropertyEditorItem : ListPropertyEditorItem
    {
        public ColumnListPropertyEditorItem(PropertyEditorItemContext propertyEditorItemContext)
            : base(propertyEditorItemContext)
        {
        }

        /// <summary>
        /// Editing is disabled for the ColumnListReadOnlyEditor presentation even when the base
        /// allows it.
        /// </summary>
        public override bool IsEditable => base.IsEditable && PresentationType != "ColumnListReadOnlyEditor";

        private const string AlarmSummary = "AlarmSummary";
        private const string AlarmModeProperty = "AlarmMode";
        private const string ColumnsActiveProperty = "ColumnsActive";
        private const string ColumnsHistoricalProperty = "ColumnsHistorical";

        public static ICommand ShowColumnsSelectorDialogCommand { get; } =
            new DelegateCommand<ColumnListPropertyEditorItem>(OnShowColumnsSelectorDialog);

        /// <summary>
        /// The command parameter is the item itself. A null parameter does nothing.
        /// </summary>
        private static async void OnShowColumnsSelectorDialog(ColumnListPropertyEditorItem item)
        {
            if (item == null)
            {
                return;
            }

            await item.OnShowColumnsSelectorDialog();
        }

        /// <summary>
        /// Awaited from an async void call site, so exceptions from the patch
        /// surface on the dispatcher.
        /// </summary>
        private async Task OnShowColumnsSelectorDialog()
        {
            // Throws before any dialog opens unless exactly one object is selected.
            var point = GetPropertyObject();
            var vm = new ColumnListPropertySelectorDialogViewModel()
            {
                FrozenColumnsVisibility = Visibility.Collapsed
            };
            // Example: a property named Columns reads and writes "$AvailableColumns".
            string currentPropertyName = $"$Available{Name}";
            string property = point.GetValueOrDefault(currentPropertyName, string.Empty);
            // Duplicate ids are dropped and first occurrences keep their order. An empty stored
            // string yields one empty id, which matches no column.
            var availableColumns = property?.Split(',').Distinct().ToList() ?? new List<string>();
            PrepareColumns(vm, availableColumns);

            // The visible-count check repeats the dialog's own OK guard.
            bool isDialogResultPositive = ShowDialog(vm).DialogResult == true && vm.VisibleColumns.Count > 0;
            // Example: stored "A,B" and a dialog result of A,B returns here. A result of B,A
            // writes "B,A".
            if (!isDialogResultPositive || availableColumns.SequenceEqual(vm.VisibleColumns.Select(c => c.Id.ToString())))
            {
                // User clicked cancel or nothing was changed, do nothing
                return;
            }
            string newProperty = string.Join(",", vm.VisibleColumns.Select(c => c.Id.ToString()));
            var patchParams =
                ApplyPatchParams.Create(new[] { point }, currentPropertyName, newProperty);
            await AppContextProvider.CurrentContext.ApplyPatchAsync(patchParams);
        }

        /// <summary>
        /// Zero selected objects throw as well.
        /// </summary>
        private PropertyObject GetPropertyObject()
        {
            if (Context.PropertyObjects.Count != 1)
            {
                throw new NotSupportedException("Configuration is not supported for multiple objects.");
            }

            return Context.PropertyObjects[0];
        }

        /// <summary>
        /// Every child of the definition becomes a column. Its header is localized from the child's
        /// LocalizationKey, its id is the default value of the child's "Name" sub-property, and it
        /// starts invisible.
        /// </summary>
        private void PrepareColumns(ColumnSelectorDialogViewModel viewModel,
            IEnumerable<string> availableColumns)
        {
            PropertyDefinition columnsDefinition = GetColumnsDefinition();
            if (columnsDefinition == null)
            {
                return;
            }

            List<ColumnInfo> columns = columnsDefinition.Children
                .Select(c =>
                {
                    var header = LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization",
                        c.LocalizationKey);
                    var id = c.Children["Name"].DefaultValue.ToString();
                    return viewModel.CreateColumnInfo(header, false, 0, id);
                }).ToList();
            
            // Visible columns follow the stored order, and stored ids with no matching definition
            // child are dropped. The lazy Select marks matched columns visible while AddRange
            // enumerates it, so the hidden filter below must run after this call.
            viewModel.VisibleColumns.AddRange(availableColumns
                .Select(availableColumn =>
                {
                    var item = columns.FirstOrDefault(c => availableColumn.Equals(c.Id));
                    if (item != null)
                    {
                        item.IsVisible = true;
                    }

                    return item;
                })
                .Where(c => c != null));

            var hiddenColumns = columns.Where(c => c.IsVisible == false).ToList();
            
            viewModel.HiddenColumns.AddRange(hiddenColumns);
            // Only the hidden columns are added to OriginalOrderedColumns.
            viewModel.OriginalOrderedColumns.AddRange(hiddenColumns);
        }

        /// <summary>
        /// Example: an AlarmSummary with AlarmMode 1 uses the ColumnsActive definition and
        /// AlarmMode 2 uses ColumnsHistorical. Any other mode, including the default 0 when
        /// AlarmMode is not set, and every other subtype use the primary definition.
        /// </summary>
        private PropertyDefinition GetColumnsDefinition()
        {
            PropertyObject propertyObject = GetPropertyObject();
            if (propertyObject.SubType != AlarmSummary)
            {
                return Context.GetPrimaryPropertyDefinition();
            }

            int alarmMode = propertyObject.GetValueOrDefault(AlarmModeProperty, 0);
            string propertyName = alarmMode switch
            {
                1 => ColumnsActiveProperty,
                2 => ColumnsHistoricalProperty,
                _ => null,
            };

            if (propertyName is null)
            {
                return Context.GetPrimaryPropertyDefinition();
            }

            var service = UIServiceProvider.Instance.GetDomainService<IPropertyDefinitionStore>();
            return service.GetPropertyDefinition(propertyObject.Type, AlarmSummary, propertyName, null);
        }

        /// <summary>
        /// Opens the dialog centred on the application's main window, sized to its content and not
        /// resizable, with OK and Cancel buttons.
        /// </summary>
        private static DialogContext ShowDialog(ColumnSelectorDialogViewModel viewModel)
        {
            var dlg = new ColumnSelectorDialog();
            var dialogOptions = new DialogOptions()
            {
                DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "DLG_COL_SELECTOR_TITLE"),
                IsDraggable = true,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowOkButton = true,
                ShowCancelButton = true,
                StartupLocation = WindowStartupLocation.CenterOwner,
                MinWidth = dlg.MinWidth,
                MinHeight = dlg.MinHeight,
                WindowStyle = WindowStyle.ToolWindow,
                ResizeMode = ResizeMode.NoResize
            };
            DialogViewInfo dialogInfo = new DialogViewInfo(dlg, viewModel, dialogOptions);
            return UIServiceProvider.Instance.Resolve<IApplicationService>().DialogService.ShowDialog(dialogInfo, global::System.Windows.Application.Current.MainWindow);
        }
    }

    /// <summary>
    /// Keeps the OK command disabled while no column is visible.
    /// </summary>
    internal class ColumnListPropertySelectorDialogViewModel : ColumnSelectorDialogViewModel
    {
        protected override bool CanExecuteOkCommand(object obj)
        {
            return VisibleColumns.Count > 0;
        }
    }
}
