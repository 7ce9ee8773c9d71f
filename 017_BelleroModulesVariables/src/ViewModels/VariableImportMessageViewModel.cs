/*
 * Builds an import summary dialog from an ImportResult. The loaders fill the section strings of a
 * VariableImportMessageModel, those strings become rows with localized, counted titles, and the
 * rows are filtered by a chosen message type. The constructor runs the loaders in a fixed order.
 * The summary rows capture the strings and titles at that moment, so later changes to the model do
 * not reach them. Choosing an entry in Types reapplies the row filter through the default
 * collection view. Copy and export build the same text from the live properties and send it to the
 * clipboard or a text file, and Close sets DialogResult to true.
 */
using Bellero.Core.TabManagement;
using Bellero.Core.ApplicationServices;
using Domain.Core.Common;
using Domain.Core.ImportExport;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Bellero.Modules.Variables.Views;
using Bellero.Core.Localization;
using Prism.Commands;
using EnumLocalizationHelper = Bellero.Infrastructure.Helpers.EnumHelper;
using System.Windows.Threading;
using Domain.Core.AlarmManagement;
using Bellero.UI.Shared.Common;
using System.Linq.Expressions;

namespace Bellero.Modules.Variables.ViewModels
{
    using Bellero.Logging.Services;

    public class VariableImportMessageViewModel : DialogViewModelBase
    {
        #region Private Members

        /// <summary>
        /// The caller's model is written to: the constructor's loaders replace its group,
        /// invalid-item and Others strings, and the text properties below read them back.
        /// </summary>
        private readonly VariableImportMessageModel _model;
        /// <summary>
        /// Source of every count and name list. ImportedItems is keyed by ObjectType for created
        /// groups, and InvalidItems by string keys such as "Name" or "ScanRateUpdate".
        /// </summary>
        private readonly ImportResult _importResult;
        private bool? _dialogResult;
        private JaldeMex.BrandIdentity.Controls.StatusControl.ControlStatus copyStatus;

        #endregion

        public override DialogContext DialogContext { get; protected set; } = new DialogContext();

        #region Public Constructors

        /// <summary>
        /// Filter categories offered in Types, in declaration order. Each Description is a
        /// localization key, not display text. All must stay the first value, because the default
        /// selection is Types.First().
        /// </summary>
        public enum ImportMessageTypes
        {
            [System.ComponentModel.Description("ALL_TYPES")]
            All,
            [System.ComponentModel.Description("CREATED_GROUPS_AFTER_IMPORT")]
            GroupsCreated,
            [System.ComponentModel.Description("UPDATED_GROUPS_AFTER_IMPORT")]
            GroupsUpdated,
            [System.ComponentModel.Description("ALL_INVALID_TYPES")]
            InvalidTypes,
            [System.ComponentModel.Description("INVALID_STRUCTURE_DEF")]
            InvalidStructure,
            [System.ComponentModel.Description("VARIABLE_IMPORT_INVALID_NAME")]
            VariableInvalidName,
            [System.ComponentModel.Description("APPLICATION_LIMIT_EXCEEDED")]
            LimitExceeded,
            [System.ComponentModel.Description("OTHERS")]
            Others
        }

        public VariableImportMessageViewModel(VariableImportMessageModel model, ImportResult importResult)
        {
            _model = model;
            _importResult = importResult;
            DialogTitle = $"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TBL_IMPORT_LABEL")}" + " " +
                          $"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_SUMMARY")}";

            // All three commands can always execute.
            this.CloseCommand = new DelegateCommand(CloseInteraction, () => true);
            this.CopyDetailsCommand = new DelegateCommand(CopyDetails, () => true);
            this.ExportDetailsCommand = new DelegateCommand(ExportDetails, () => true);

            // Order matters. Types must exist before PopulateVariableImportSummary calls
            // Types.First(), and every model string must be loaded before the rows capture them,
            // otherwise the rows would hold empty or stale text.
            LoadTypesCollection();
            LoadOthersSectionValues();
            LoadLocalizedValueForGroupsCreated();
            LoadLocalizedValueForGroupsUpdated();
            LoadLocalizedValueForInvalidVariableTypesAdded();
            LoadLocalizedValueForInvalidDataTypesAdded();
            LoadLocalizedValueForInvalidStructures();
            LoadLocalizedValueForInvalidNames();
            LoadLocalizedValueForInvalidArrayDimensions();
            PopulateVariableImportSummary();
        }

        private void PopulateVariableImportSummary()
        {
            // Eight rows, built in this order. Both invalid-type rows share InvalidTypes, so that
            // filter shows them together, and the LimitExceeded row carries the array-dimension
            // text. Titles and messages are evaluated once, here.
            VariableImportSummaryCollection = new ObservableCollection<VariableImportSummary>()
            {
                new VariableImportSummary(ImportMessageTypes.GroupsCreated, GroupsCreatedSectionTitle, _model.GroupsCreated),
                new VariableImportSummary(ImportMessageTypes.GroupsUpdated, GroupsUpdatedSectionTitle, _model.GroupsUpdated),
                new VariableImportSummary(ImportMessageTypes.InvalidTypes, InvalidDataTypesSection, _model.InvalidDataTypes),
                new VariableImportSummary(ImportMessageTypes.InvalidTypes, InvalidVariableDataTypeSection, _model.InvalidVariableDataType),
                new VariableImportSummary(ImportMessageTypes.VariableInvalidName, InvalidVariableNameSection, _model.InvalidName),
                new VariableImportSummary(ImportMessageTypes.InvalidStructure, InvalidStructureDefinitionSection, _model.InvalidStructure),
                new VariableImportSummary(ImportMessageTypes.LimitExceeded, LimitExceededSectionTitle, _model.InvalidArrayDimension),
                new VariableImportSummary(ImportMessageTypes.Others, OthersSection, _model.Others),
            };
            // Setting SelectedItem runs Filter, so the collection must be assigned first.
            // Types.First() is All, which starts with every row visible.
            this.SelectedItem = Types.First();
        }

        /// <summary>
        /// Replaces the predicate on the collection's shared default view, so every control bound
        /// to VariableImportSummaryCollection sees the same filtering. Each call discards the
        /// previous predicate.
        /// </summary>
        private void Filter(ImportMessageTypes filterType)
        {
            (CollectionViewSource.GetDefaultView(VariableImportSummaryCollection) as CollectionView).Filter = currentItem =>
            {
                // Items that are not VariableImportSummary are hidden.
                var currentSummary = currentItem as VariableImportSummary;
                if (currentSummary == null)
                {
                    return false;
                }

                if (filterType == ImportMessageTypes.All)
                {
                    return true;
                }

                // Exact type match. For example, InvalidTypes keeps both the data-type row and the
                // variable-type row.
                return currentSummary.Type == filterType;
            };
        }

        public ObservableCollection<VariableImportSummary> VariableImportSummaryCollection { get; private set; }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// InvalidStructure, LimitExceeded and InvalidWstringVariable, which is never filled here,
        /// count only through their own checks.
        /// </summary>
        public bool CanShowDialog()
        {
            // True as soon as any one of the nine strings has text. The || chain stops at the
            // first non-empty one.
            return !string.IsNullOrEmpty(InvalidName) ||
                !string.IsNullOrEmpty(Others) ||
                !string.IsNullOrEmpty(InvalidDataTypes) ||
                !string.IsNullOrEmpty(InvalidVariableDataType) ||
                !string.IsNullOrEmpty(GroupsCreated) ||
                !string.IsNullOrEmpty(GroupsUpdated) ||
                !string.IsNullOrEmpty(InvalidStructure) ||
                !string.IsNullOrEmpty(LimitExceeded) ||
                !string.IsNullOrEmpty(InvalidWstringVariable);
        }

        #endregion Public methods

        #region Private Methods

        private void CloseInteraction()
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Appends one line per name as "name - (typeName)", each ended by Environment.NewLine. For
        /// example, names Fast and Slow with label L give the lines "Fast - (L)" and "Slow - (L)".
        /// </summary>
        private static void BuildGroupString(System.Text.StringBuilder builder, System.Collections.Generic.IEnumerable<string> valuesToAdd, string typeName)
        {
            foreach (var name in valuesToAdd)
            {
                builder.AppendLine($"{name} - ({typeName})");
            }
        }

        /// <summary>
        /// Builds the created-groups block from ImportedItems in the order scan rates, logging
        /// groups, alarm groups. A missing or empty list adds nothing, so an import that created no
        /// groups leaves the string empty.
        /// </summary>
        private void LoadLocalizedValueForGroupsCreated()
        {
            _model.GroupsCreated = string.Empty;
            var builder = new System.Text.StringBuilder();
            // TryGetValue plus Any skips both a missing key and an empty list.
            if (_importResult.ImportSummary.ImportedItems.TryGetValue(ObjectType.ScanRate, out var scanRateList)
                && scanRateList.Any())
            {
                BuildGroupString(builder, scanRateList.Select(x => x.Name), VariableUiHelper.GetLocalizedText("DCLM_SCAN_RATE_LABEL", "Bellero.Variable.Localization"));
            }

            if (_importResult.ImportSummary.ImportedItems.TryGetValue(ObjectType.LoggingGroup, out var loggingGroupList)
                && loggingGroupList.Any())
            {
                BuildGroupString(builder, loggingGroupList.Select(x => x.Name), VariableUiHelper.GetLocalizedText("LOGGING_GROUP", "Bellero.Variable.Localization"));
            }

            if (_importResult.ImportSummary.ImportedItems.TryGetValue(ObjectType.AlarmGroup, out var alarmGroupList)
                && alarmGroupList.Any())
            {
                BuildGroupString(builder, alarmGroupList.Select(x => x.Name), VariableUiHelper.GetLocalizedText("ALARM_GROUP", "Bellero.Variable.Localization"));
            }

            _model.GroupsCreated = builder.ToString();
        }

        /// <summary>
        /// Same layout as the created block, but the updated groups come from InvalidItems under
        /// the ScanRateUpdate, LoggingGroupUpdate and AlarmGroupUpdate keys.
        /// </summary>
        private void LoadLocalizedValueForGroupsUpdated()
        {
            _model.GroupsUpdated = string.Empty;
            var builder = new System.Text.StringBuilder();
            if (_importResult.ImportSummary.InvalidItems.TryGetValue("ScanRateUpdate", out var updatedScanRateList)
                && updatedScanRateList.Any())
            {
                BuildGroupString(builder, updatedScanRateList.Select(x => x.Name), VariableUiHelper.GetLocalizedText("DCLM_SCAN_RATE_LABEL", "Bellero.Variable.Localization"));
            }

            if (_importResult.ImportSummary.InvalidItems.TryGetValue("LoggingGroupUpdate", out var loggingGroupList)
                && loggingGroupList.Any())
            {
                BuildGroupString(builder, loggingGroupList.Select(x => x.Name), VariableUiHelper.GetLocalizedText("LOGGING_GROUP", "Bellero.Variable.Localization"));
            }

            if (_importResult.ImportSummary.InvalidItems.TryGetValue("AlarmGroupUpdate", out var alarmGroupList)
                && alarmGroupList.Any())
            {
                BuildGroupString(builder, alarmGroupList.Select(x => x.Name), VariableUiHelper.GetLocalizedText("ALARM_GROUP", "Bellero.Variable.Localization"));
            }

            _model.GroupsUpdated = builder.ToString();
        }

        /// <summary>
        /// Joins the rejected names with newlines, with no trailing newline. When the key is absent
        /// the field stays empty. The four loaders below follow the same pattern for their own
        /// keys.
        /// </summary>
        private void LoadLocalizedValueForInvalidVariableTypesAdded()
        {
            _model.InvalidVariableDataType = string.Empty;
            if (_importResult.ImportSummary.InvalidItems.TryGetValue("VariableDataType", out var invalidVariables))
            {
                _model.InvalidVariableDataType = string.Join(Environment.NewLine, invalidVariables.Select(x => x.Name));
            }
        }

        private void LoadLocalizedValueForInvalidDataTypesAdded()
        {
            _model.InvalidDataTypes = string.Empty;
            if (_importResult.ImportSummary.InvalidItems.TryGetValue("DataType", out var invalidDataTypes))
            {
                _model.InvalidDataTypes = string.Join(Environment.NewLine, invalidDataTypes.Select(x => x.Name));
            }
        }

        private void LoadLocalizedValueForInvalidStructures()
        {
            _model.InvalidStructure = string.Empty;
            if (_importResult.ImportSummary.InvalidItems.TryGetValue("Structure", out var invalidStructures))
            {
                _model.InvalidStructure = string.Join(Environment.NewLine, invalidStructures.Select(x => x.Name));
            }
        }

        private void LoadLocalizedValueForInvalidNames()
        {
            _model.InvalidName = string.Empty;
            if (_importResult.ImportSummary.InvalidItems.TryGetValue("Name", out var localizedNames))
            {
                _model.InvalidName = string.Join(Environment.NewLine, localizedNames.Select(x => x.Name));
            }
        }

        private void LoadLocalizedValueForInvalidArrayDimensions()
        {
            _model.InvalidArrayDimension = string.Empty;
            if (_importResult.ImportSummary.InvalidItems.TryGetValue("ArrayDimension", out var arrayError))
            {
                _model.InvalidArrayDimension = string.Join(Environment.NewLine, arrayError.Select(x => x.Name));
            }
        }

        /// <summary>
        /// Concatenates four optional blocks (WString, Xsy, UnityPro, string length) and then the
        /// ignored-folders text. Empty categories add nothing, so the result is empty when none
        /// apply.
        /// </summary>
        private void LoadOthersSectionValues()
        {
            var othersSection = GetOthersLocalizedItems("WStringVariable", "INVALID_WSTRING_VARIABLE");
            othersSection += GetOthersLocalizedItems("XsyVariable", "VARIABLE_TYPE_COMPLEX_INVALIDXSYADDRESS");
            othersSection += GetOthersLocalizedItems("UnityProVariable", "ADDRESS_EMPTY_XSY_ARRAY_VARIABLE");
            othersSection += GetOthersLocalizedItems("InvalidStringLength", "EXCEEDING_MAX_LIMIT_OF_VARIABLE");

            if (_importResult.ImportSummary.InvalidItems.TryGetValue("IgnoredFolders", out var ignoredFolders) && ignoredFolders.Any())
            {
                var value = LocalizationTextProvider.Default.GetLocalizedText("Bellero.FeedbackZone.Localization", "INFO_FOLDERS_NOTIMPORTED");
                // Folder names go one per line, wrapped in a leading and trailing newline. The
                // result is passed as the first format argument to the localized template.
                var ignoredFoldersText = System.Environment.NewLine + string.Join(System.Environment.NewLine, ignoredFolders.Select(x => x.Name)) + System.Environment.NewLine;

                othersSection += string.Format(value, ignoredFoldersText);
            }

            _model.Others = othersSection;
        }

        /// <summary>
        /// Returns a block made of the localized message and ":", then one name per line and a
        /// final newline. For example, key WStringVariable with names A and B gives the message
        /// text, ":", then lines A and B. Returns an empty string when the key is missing or its
        /// list is empty.
        /// </summary>
        private string GetOthersLocalizedItems(string importType, string errorMessage)
        {
            if (_importResult.ImportSummary.InvalidItems.TryGetValue(importType, out var list)
                && list.Any())
            {
                var errorMessageText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", errorMessage);

                return errorMessageText + ":" + Environment.NewLine + string.Join(Environment.NewLine, list.Select(x => x.Name)) + Environment.NewLine;
            }

            return string.Empty;
        }

        /// <summary>
        /// Count shown in the Others title. It sums the WStringVariable, XsyVariable,
        /// UnityProVariable and IgnoredFolders entries, read through GetValues.
        /// </summary>
        private int GetOtherItemsCount()
        {
            return _importResult.ImportSummary.InvalidItems.GetValues("WStringVariable").Count +
                _importResult.ImportSummary.InvalidItems.GetValues("XsyVariable").Count +
                _importResult.ImportSummary.InvalidItems.GetValues("UnityProVariable").Count +
                _importResult.ImportSummary.InvalidItems.GetValues("IgnoredFolders").Count;
        }

        /// <summary>
        /// Asks for a .txt path and writes the same text that CopyDetails produces. The whole text
        /// goes in as a single list element, so File.WriteAllLines adds one final line break.
        /// Cancelling writes nothing.
        /// </summary>
        private void ExportDetails()
        {
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                // Any failure, whether from the dialog or the write, is swallowed: the user sees
                // no error and CopyStatus is not touched.
                try
                {
                    saveFileDialog.Filter = @"Text Files|*.txt";
                    saveFileDialog.CheckPathExists = true;
                    saveFileDialog.DefaultExt = ".txt";
                    // Pre-fills the name box with the pattern text.
                    saveFileDialog.FileName = "*.txt";
                    saveFileDialog.DereferenceLinks = false;
                    saveFileDialog.CheckFileExists = false;
                    // Restores the process's current directory after the dialog closes.
                    saveFileDialog.RestoreDirectory = true;

                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var dataToExport = GetCopiedDetails();
                        System.IO.File.WriteAllLines(saveFileDialog.FileName, new System.Collections.Generic.List<string> { dataToExport.ToString() });
                    }
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Copies the summary text to the clipboard. On success, CopyStatus becomes Success for the
        /// bound status control.
        /// </summary>
        private void CopyDetails()
        {
            try
            {
                // Passing true asks the clipboard to keep the text after the application exits.
                // Clipboard access can throw while another process holds it, which lands in the
                // catch.
                System.Windows.Clipboard.SetDataObject(GetCopiedDetails().ToString(), true);
                CopyStatus = JaldeMex.BrandIdentity.Controls.StatusControl.ControlStatus.Success;
            }
            catch (Exception ex)
            {
                // The failure is logged, then shown as an application-busy message. If no
                // IMessageDialogService resolves, the ?. skips the dialog and only the log entry
                // remains.
                LogService.LogFatal(LogService.GetExceptionMessage(ex));
                var message = new MessageDialogInfo
                {
                    Message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_APPLICATIONBUSY_TRYAGAIN"),
                    DialogButtons = MessageDialogButtonGroup.Ok,
                    Image = MessageDialogImage.Error,
                    Title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_ERRORS_WARNING")
                };
                UIServiceProvider.Instance.Resolve<IMessageDialogService>()?.ShowMessageDialog(message, null);
            }
        }

        /// <summary>
        /// Assembles the copy and export text section by section. Each title is followed directly
        /// by its body with nothing between them, then two '\n' characters, while the bodies
        /// themselves use Environment.NewLine. The order is created, updated, data types, variable
        /// types, structures, names, limit exceeded, others.
        /// </summary>
        private System.Text.StringBuilder GetCopiedDetails()
        {
            var dataBuilder = new System.Text.StringBuilder();

            dataBuilder.Append(GroupsCreatedSectionTitle);
            dataBuilder.Append(GroupsCreated);
            dataBuilder.Append('\n');
            dataBuilder.Append('\n');

            // Groups Updated
            dataBuilder.Append(GroupsUpdatedSectionTitle);
            dataBuilder.Append(GroupsUpdated);
            dataBuilder.Append('\n');
            dataBuilder.Append('\n');

            // Invalid Variable's Type Added
            dataBuilder.Append(InvalidDataTypesSection);
            dataBuilder.Append(InvalidDataTypes);
            dataBuilder.Append('\n');
            dataBuilder.Append('\n');

            dataBuilder.Append(InvalidVariableDataTypeSection);
            dataBuilder.Append(InvalidVariableDataType);
            dataBuilder.Append('\n');
            dataBuilder.Append('\n');

            // Invalid Structures
            dataBuilder.Append(InvalidStructureDefinitionSection);
            dataBuilder.Append(InvalidStructure);
            dataBuilder.Append('\n');
            dataBuilder.Append('\n');

            // Invalid Name
            dataBuilder.Append(InvalidVariableNameSection);
            dataBuilder.Append(InvalidName);
            dataBuilder.Append('\n');
            dataBuilder.Append('\n');

            dataBuilder.Append(LimitExceededSectionTitle);
            dataBuilder.Append(LimitExceeded);
            dataBuilder.Append('\n');
            dataBuilder.Append('\n');

            // Others
            dataBuilder.Append(OthersSection);
            dataBuilder.Append(Others);
            dataBuilder.Append('\n');
            dataBuilder.Append('\n');

            return dataBuilder;
        }

        public DelegateCommand CopyDetailsCommand { get; }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand ExportDetailsCommand { get; set; }

        public DelegateCommand CloseCommand { get; set; }

        public string ContentWidthHeight { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Set to true by CloseInteraction, the Close command's handler.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                SetProperty(ref _dialogResult, value);
            }
        }

        public DelegateCommand LoadCommand { get; set; }

        public string DialogTitle { get; set; }

        /// <summary>
        /// Recomputed on every read by adding the three ImportedItems counts. For example, 2 scan
        /// rates, 1 alarm group and 0 logging groups give "&lt;text&gt; : (3)".
        /// </summary>
        public string GroupsCreatedSectionTitle
        {
            get
            {
                var value = _importResult.ImportSummary.ImportedItems[ObjectType.ScanRate].Count +
                    _importResult.ImportSummary.ImportedItems[ObjectType.AlarmGroup].Count +
                    _importResult.ImportSummary.ImportedItems[ObjectType.LoggingGroup].Count;
                return $"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "GROUPS_CREATION_INFORMATION")} : ({value})";
            }
        }

        /// <summary>
        /// Same pattern, summing the counts under the three update keys of InvalidItems.
        /// </summary>
        public string GroupsUpdatedSectionTitle
        {
            get
            {
                var value = _importResult.ImportSummary.InvalidItems["ScanRateUpdate"].Count +
                    _importResult.ImportSummary.InvalidItems["AlarmGroupUpdate"].Count +
                    _importResult.ImportSummary.InvalidItems["LoggingGroupUpdate"].Count;
                return $"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "GROUPS_UPDATE_INFORMATION")} : ({value})";
            }
        }

        /// <summary>
        /// Counts the ArrayDimension entries. Its body is LimitExceeded, which reads the model's
        /// InvalidArrayDimension text.
        /// </summary>
        public string LimitExceededSectionTitle
            => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "ARRAYDIMENSION_LIMIT_EXCEEDED") + " : (" +
                _importResult.ImportSummary.InvalidItems.GetValues("ArrayDimension").Count + ")";

        /// <summary>
        /// Title of the others block, with the count from GetOtherItemsCount.
        /// </summary>
        public string OthersSection
            => VariableUiHelper.GetLocalizedText("OTHERS", "Bellero.Variable.Localization") + ": (" +
                GetOtherItemsCount() + ")";

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public JaldeMex.BrandIdentity.Controls.StatusControl.ControlStatus CopyStatus
        {
            get { return copyStatus; }
            set
            {
                this.copyStatus = value;
                OnPropertyChanged(nameof(CopyStatus));
            }
        }

        /// <summary>
        /// These section titles share the form "localized text : (count)". The count comes from the
        /// InvalidItems key whose names fill that section's body.
        /// </summary>
        public string InvalidDataTypesSection
            => VariableUiHelper.GetLocalizedText("VARIABLETYPE_DATATYPE_INVALID", "Bellero.Variable.Localization") + ": (" +
                _importResult.ImportSummary.InvalidItems.GetValues("DataType").Count + ")";

        public string InvalidStructureDefinitionSection
            => VariableUiHelper.GetLocalizedText("STRUCTURE_WITH_NO_ELEMENTS", "Bellero.Variable.Localization") + " : (" +
                _importResult.ImportSummary.InvalidItems.GetValues("Structure").Count + ")";

        public string InvalidVariableDataTypeSection
            => VariableUiHelper.GetLocalizedText("VARIABLETYPE_INVALID", "Bellero.Variable.Localization") + " : (" +
                _importResult.ImportSummary.InvalidItems.GetValues("VariableDataType").Count + ")";

        public string InvalidVariableNameSection
            => VariableUiHelper.GetLocalizedText("VARIABLE_NOTIMPORTED_INVALIDNAME", "Bellero.Variable.Localization") + " : (" +
                _importResult.ImportSummary.InvalidItems.GetValues("Name").Count + ")";

        /// <summary>
        /// The body properties below read the model strings filled by the constructor's loaders, so
        /// they hold their final text once construction ends.
        /// </summary>
        public string GroupsCreated => _model?.GroupsCreated;

        public string GroupsUpdated => _model?.GroupsUpdated;

        public string InvalidDataTypes => _model?.InvalidDataTypes;

        public string InvalidStructure => _model?.InvalidStructure;

        public string InvalidWstringVariable => _model?.InvalidWStringVariable;

        public string InvalidVariableDataType => _model.InvalidVariableDataType;

        /// <summary>
        /// Maps the limit-exceeded section onto the array-dimension text.
        /// </summary>
        public string LimitExceeded => _model.InvalidArrayDimension;

        public string InvalidName => _model?.InvalidName;

        public string Others => _model?.Others;

        private EnumValueDefinition _selectedItem;

        /// <summary>
        /// Choosing an entry re-filters the rows. A null selection, or one without a Value, keeps
        /// the current filter.
        /// </summary>
        public EnumValueDefinition SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                SetProperty(ref _selectedItem, value);
                if (value?.Value != null)
                {
                    // LoadTypesCollection stored Value as a boxed ImportMessageTypes, so the cast
                    // back is direct.
                    Filter((ImportMessageTypes)value.Value);
                }
            }
        }

        /// <summary>
        /// Builds one entry per enum value in declaration order, so All comes first.
        /// </summary>
        private void LoadTypesCollection()
        {
            var types = new List<EnumValueDefinition>();
            foreach (var enumValue in Enum.GetValues(typeof(ImportMessageTypes)))
            {
                // The Parse round-trip yields the value as a boxed ImportMessageTypes object for
                // EnumValueDefinition.Value.
                var typedEnumValue = Enum.Parse(typeof(ImportMessageTypes), enumValue.ToString());
                // The Description attribute supplies the localization key, for example ALL_TYPES
                // for All. The displayed Name is its localized text.
                var localizationKey = EnumLocalizationHelper.GetEnumDescriptionAttributeValue(typedEnumValue);
                var localizedValue = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", localizationKey);
                types.Add(new EnumValueDefinition { Name = localizedValue, Value = typedEnumValue });
            }

            this.Types = types;
        }

        public IEnumerable<EnumValueDefinition> Types { get; set; }

        #endregion
    }
}
