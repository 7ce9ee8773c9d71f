/*
 * A WPF table that shows LanguageTexts as rows and builds one editable text column per
 * LanguageRegion, each headed by a TextTableGridHeader. Assigning LanguageRegions, or changing
 * that collection, rebuilds all columns through SettingColumn. Clicks on a header select every
 * cell of its column, and header setting changes are raised again as UpdateSetting. Assigning
 * SelectedItems selects rows for texts and whole columns for regions. Font names registered with
 * AddFontList are copied into each header when columns are rebuilt, so they must be added before
 * SettingColumn runs. A static language-name-to-code map is built once, on first use.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Bellero.CommonControls.TextTable.SubControl;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.Utilities;

namespace Bellero.CommonControls.TextTable
{
    public partial class TextTableGridEx : UserControl, IDisposable
    {
        /// <summary>
        /// Language name to code map shared by every instance; filled once by EnsureInitialized on
        /// first use.
        /// </summary>
        private static Dictionary<String, String> languageModeMap;

        /// <summary>
        /// SettingColumn appends one entry per region column, recording that region's font.
        /// </summary>
        private List<ColumnInformation> columnInfo;

        /// <summary>
        /// Set true after a column is selected from a header or through SelectedItems; any cell
        /// selection change sets it back to false.
        /// </summary>
        public static readonly DependencyProperty IsColumnSelectedProperty = DependencyProperty.Register("IsColumnSelected", typeof(bool), typeof(TextTableGridEx), new FrameworkPropertyMetadata(null));

        public bool IsColumnSelected
        {
            get { return (bool)GetValue(IsColumnSelectedProperty); }
            set { SetValue(IsColumnSelectedProperty, value); }
        }

        /// <summary>
        /// Each region becomes one column, in enumeration order; changes to this property or to its
        /// collection rebuild the columns.
        /// </summary>
        public static readonly DependencyProperty LanguageRegionsProperty = DependencyProperty.Register("LanguageRegions", typeof(IEnumerable<ILanguageRegion>), typeof(TextTableGridEx), new FrameworkPropertyMetadata(default(IList<ILanguageRegion>), LanguageRegionsPropertyChangedCallback));

        public IEnumerable<ILanguageRegion> LanguageRegions
        {
            get { return (IEnumerable<ILanguageRegion>)GetValue(LanguageRegionsProperty); }
            set { SetValue(LanguageRegionsProperty, value); }
        }

        /// <summary>
        /// Row source for the grid; assigning it replaces ItemsSource without touching the columns.
        /// </summary>
        public static readonly DependencyProperty LanguageTextsProperty = DependencyProperty.Register("LanguageTexts", typeof(IEnumerable<ILanguageText>), typeof(TextTableGridEx), new FrameworkPropertyMetadata(default(IEnumerable<ILanguageText>), LanguageTextsPropertyChangedCallback));

        public IEnumerable<ILanguageText> LanguageTexts
        {
            get { return (IEnumerable<ILanguageText>)GetValue(LanguageTextsProperty); }
            set { SetValue(LanguageTextsProperty, value); }
        }

        /// <summary>
        /// Receives the grid's selected cells after a header click.
        /// </summary>
        public static readonly DependencyProperty SelectedDataColumnsProperty = DependencyProperty.Register("SelectedDataColumns", typeof(IList<DataGridCellInfo>), typeof(TextTableGridEx), new FrameworkPropertyMetadata(null));

        public IList<DataGridCellInfo> SelectedDataColumns
        {
            get { return (IList<DataGridCellInfo>)GetValue(SelectedDataColumnsProperty); }
            set { SetValue(SelectedDataColumnsProperty, value); }
        }

        /// <summary>
        /// Refreshed from the grid's selected rows whenever the row selection changes.
        /// </summary>
        public static readonly DependencyProperty SelectedDataRowsProperty = DependencyProperty.Register("SelectedDataRows", typeof(System.Collections.IList), typeof(TextTableGridEx), new FrameworkPropertyMetadata(null));

        public System.Collections.IList SelectedDataRows
        {
            get { return (System.Collections.IList)GetValue(SelectedDataRowsProperty); }
            set { SetValue(SelectedDataRowsProperty, value); }
        }

        /// <summary>
        /// Input selection: ILanguageText entries select rows and ILanguageRegion entries select
        /// columns; assigning it replaces the current selection.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(System.Collections.IList), typeof(TextTableGridEx), new FrameworkPropertyMetadata(null, SelectedItemsUpdated));

        public System.Collections.IList SelectedItems
        {
            get { return (System.Collections.IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// Moves the CollectionChanged handler from the old collection to the new one, so only the
        /// current collection triggers rebuilds, then rebuilds the columns.
        /// </summary>
        private static void LanguageRegionsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (TextTableGridEx)d;

            var oldCollection = e.OldValue as INotifyCollectionChanged;
            var newCollection = e.NewValue as INotifyCollectionChanged;

            if (oldCollection != null)
            {
                oldCollection.CollectionChanged -= grid.LanguageRegionsCollectionChanged;
            }

            if (newCollection != null)
            {
                newCollection.CollectionChanged += grid.LanguageRegionsCollectionChanged;
            }

            grid.UpdateLanguageRegions(NotifyCollectionChangedAction.Reset);
        }

        private static void LanguageTextsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextTableGridEx)d).UpdateLanguageTexts();
        }

        private static void SelectedItemsUpdated(DependencyObject d, DependencyPropertyChangedEventArgs baseValue)
        {
            ((TextTableGridEx)d).UpdateSelectedItems();
        }

        /// <summary>
        /// The action is passed on but not used; any change rebuilds every column.
        /// </summary>
        private void LanguageRegionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateLanguageRegions(e.Action);
        }

        private void UpdateLanguageRegions(NotifyCollectionChangedAction action = NotifyCollectionChangedAction.Reset)
        {
            this.SettingColumn();
        }

        private void UpdateLanguageTexts()
        {
            TableGrid.ItemsSource = LanguageTexts;
        }

        /// <summary>
        /// Clears both row and cell selection first, so that only what SelectedItems lists is
        /// selected afterwards.
        /// </summary>
        private void UpdateSelectedItems()
        {
            TableGrid.SelectedItems.Clear();
            TableGrid.SelectedCells.Clear();

            // Region entries are mapped to the last columns in order. With 5 columns and 2
            // selected regions, the first region selects column 3 and the next selects column 4. If
            // SelectedItems is null, nothing is selected.
            if (this.SelectedItems == null)
            {
                return;
            }

            // Only regions count toward the offset; texts in the list do not shift it. There must
            // be no more regions than columns, or the offset becomes negative and the column
            // indexer throws.
            int columnOffset = TableGrid.Columns.Count() - this.SelectedItems.OfType<ILanguageRegion>().Count();
            foreach (var selectedItem in SelectedItems)
            {
                // Texts are added as whole-row selections.
                if (selectedItem is ILanguageText)
                {
                    TableGrid.SelectedItems.Add(selectedItem);
                }
                else if (selectedItem is ILanguageRegion)
                {
                    foreach (var item in TableGrid.Items)
                    {
                        // Selects this column's cell in every row; with no rows, nothing is added
                        // but the flag is still set true.
                        TableGrid.SelectedCells.Add(new DataGridCellInfo(item, this.TableGrid.Columns[columnOffset]));
                        if (TableGrid.SelectedCells.Count != 0)
                        {
                            // Makes the first selected cell current, so keyboard focus starts at
                            // the top of the selection.
                            TableGrid.CurrentCell = TableGrid.SelectedCells[0];
                        }
                    }

                    // The next region maps to the next column to the right.
                    columnOffset++;
                    IsColumnSelected = true;
                }
            }
        }

        /// <summary>
        /// Handler type for UpdateSetting.
        /// </summary>
        public delegate void UpdateSettingFunction(object sender, EventArgs e);

        /// <summary>
        /// Raised with this grid as the sender whenever any column header reports a title or
        /// selection change.
        /// </summary>
        public event UpdateSettingFunction UpdateSetting;

        /// <summary>
        /// Font recorded for one column in columnInfo.
        /// </summary>
        public class ColumnInformation
        {
            public string FontName { get; set; }
        }

        /// <summary>
        /// A font name with an optional encoding; SettingColumn reads only the name.
        /// </summary>
        public class FontInformation
        {
            public System.Text.Encoding Encode { get; set; }

            public string FontName { get; set; }
        }

        /// <summary>
        /// Filled by AddFontList; its names become each header's LanguageSource.
        /// </summary>
        private List<FontInformation> fontList = new List<FontInformation>();

        public TextTableGridEx()
        {
            InitializeComponent();
            this.columnInfo = new List<ColumnInformation>();
        }

        /// <summary>
        /// Counts the current columns, which after SettingColumn equals the number of regions.
        /// </summary>
        public int ColumnCount
        {
            get { return this.TableGrid.Columns.Count; }
        }

        /// <summary>
        /// Builds the shared map on the first call and returns the same dictionary afterwards.
        /// </summary>
        public static Dictionary<String, String> LanguageMap()
        {
            if (languageModeMap == null)
            {
                EnsureInitialized();
            }

            return languageModeMap;
        }

        /// <summary>
        /// Appends without checking for duplicates; headers see the new font only after the next
        /// SettingColumn.
        /// </summary>
        public void AddFontList(string name, System.Text.Encoding encode = null)
        {
            var fontInfo = new FontInformation();
            fontInfo.FontName = name;
            fontInfo.Encode = encode;
            this.fontList.Add(fontInfo);
        }

        #region IDisposable Members

        /// <summary>
        /// Calls Dispose(true), which holds no cleanup here; it also runs when the control is
        /// unloaded.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        #endregion IDisposable Members

        /// <summary>
        /// Returns the grid's live column collection, so a caller's edits change the grid directly.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<DataGridColumn> GetTableColumn()
        {
            return this.TableGrid.Columns;
        }

        /// <summary>
        /// Rebuilds every column from LanguageRegions and resets ItemsSource. If LanguageRegions is
        /// null, no columns are added.
        /// </summary>
        public void SettingColumn()
        {
            // Columns are cleared before the rows are reassigned, so no column from an earlier
            // region set remains.
            this.TableGrid.Columns.Clear();
            TableGrid.ItemsSource = LanguageTexts;

            // The font names are copied into a list here, and each header gets its own array from
            // it.
            var fontList = new List<string>();
            foreach (var fontInfo in this.fontList)
            {
                fontList.Add(fontInfo.FontName);
            }

            if (this.columnInfo == null)
            {
                this.columnInfo = new List<ColumnInformation>();
            }

            foreach (var region in LanguageRegions ?? Enumerable.Empty<ILanguageRegion>())
            {
                // Each header takes the region's id, name and font, and raises events that this
                // grid handles.
                var header = new TextTableGridHeader() { TableId = region.ID, Title = region.Name, LanguageSource = fontList.ToArray(), SelectLanguage = region.Font };
                header.ColumnSelectFunc += this.ColumnSelectFunc;
                header.UpdateSettingFunc += this.UpdateSettingFunc;

                // Editable, unsortable and fixed in place; the binding path uses an indexer, so a
                // region with ID 7 gets path "[7]" and each row is read with key 7.
                var column = new DataGridTextColumn
                {
                    Header = header,
                    IsReadOnly = false,
                    CanUserSort = false,
                    CanUserReorder = false,
                    EditingElementStyle = (Style)this.Resources["EditingTextBoxStyle"],
                    Binding = new System.Windows.Data.Binding(System.FormattableString.Invariant($"[{region.ID}]")),
                };

                this.TableGrid.Columns.Add(column);

                // columnInfo is only appended to here and never cleared.
                var columnInfoUnit = new ColumnInformation() { FontName = region.Font };
                this.columnInfo.Add(columnInfoUnit);
            }
        }

        /// <summary>
        /// Returns the grid's live selected-item list, not a copy.
        /// </summary>
        public System.Collections.IList GetSelectedRows()
        {
            return this.TableGrid.SelectedItems;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// The null check runs again here because Add throws on a duplicate key, so the map must be
        /// filled only once.
        /// </summary>
        private static void EnsureInitialized()
        {
            if (languageModeMap == null)
            {
                languageModeMap = new Dictionary<string, string>();
                languageModeMap.Add("English", "en");
                languageModeMap.Add("Albanian", "sq");
                languageModeMap.Add("Arabic", "ar");
                languageModeMap.Add("Chinese Simplified", "zh-CN");
                languageModeMap.Add("Chinese Traditional", "zh-TW");
                languageModeMap.Add("Croatian", "hr");
                languageModeMap.Add("Czech", "cs");
                languageModeMap.Add("French", "fr");
                languageModeMap.Add("German", "de");
                languageModeMap.Add("Greek", "el");
                languageModeMap.Add("Hebrew", "iw");
                languageModeMap.Add("Hindi", "hi");
                languageModeMap.Add("Hungarian", "hu");
                languageModeMap.Add("Italian", "it");
                languageModeMap.Add("Japanese", "ja");
                languageModeMap.Add("Korean", "ko");
                languageModeMap.Add("Polish", "pl");
                languageModeMap.Add("Portuguese", "pt");
                languageModeMap.Add("Romanian", "ro");
                languageModeMap.Add("Russian", "ru");
                languageModeMap.Add("Serbian", "sr");
                languageModeMap.Add("Slovak", "sk");
                languageModeMap.Add("Slovenian", "sl");
                languageModeMap.Add("Spanish", "es");
                languageModeMap.Add("Thai", "th");
                languageModeMap.Add("Turkish", "tr");
            }
        }

        [CoverageExclude]
        private void CellTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Selects every cell in the column whose header raised the event. The flag is set false
        /// first; setting it true only at the end means the cell-change handler, which clears it,
        /// cannot leave it false.
        /// </summary>
        [CoverageExclude]
        private void ColumnSelectFunc(object sender, EventArgs e)
        {
            IsColumnSelected = false;

            if (!(sender is TextTableGridHeader header))
            {
                return;
            }

            // The index stays -1 when no column's header is the sender; then nothing is selected,
            // but focus and the flag are still updated.
            var index = -1;
            foreach (var column in TableGrid.Columns)
            {
                if (!(column.Header is TextTableGridHeader columnHeader))
                {
                    continue;
                }

                if (header.Equals(columnHeader))
                {
                    index = this.TableGrid.Columns.IndexOf(column);
                    break;
                }
            }

            if (index >= 0)
            {
                if (TableGrid.SelectedCells != null)
                {
                    TableGrid.SelectedCells.Clear();
                }

                foreach (var item in TableGrid.Items)
                {
                    TableGrid.SelectedCells?.Add(new DataGridCellInfo(item, TableGrid.Columns[index]));
                }

                if (TableGrid.SelectedCells != null && TableGrid.SelectedCells.Count != 0)
                {
                    TableGrid.CurrentCell = TableGrid.SelectedCells[0];
                }
            }

            TableGrid.Focus();
            this.SelectedDataColumns = TableGrid.SelectedCells;
            IsColumnSelected = true;
        }

        /// <summary>
        /// Keeps the custom header 12 units narrower than its column header, so a 150-wide column
        /// gets a 138-wide header.
        /// </summary>
        [CoverageExclude]
        private void ColumnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is DataGridColumnHeader dataGridColumnHeader && dataGridColumnHeader.Column != null)
            {
                if (dataGridColumnHeader.Column.Header is TextTableGridHeader columnHeader)
                {
                    columnHeader.Width = e.NewSize.Width - 12;
                }
            }
        }

        /// <summary>
        /// With Alt held, WPF reports Return in SystemKey rather than Key. The handler inserts "\r"
        /// at the caret, so "abcdef" with the caret at 3 becomes "abc\rdef" with the caret at 4,
        /// and it marks the key handled.
        /// </summary>
        [CoverageExclude]
        private void EditingTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox textBox))
            {
                return;
            }

            if (e.SystemKey == Key.Return && ((e.KeyboardDevice.Modifiers & ModifierKeys.Alt) != 0))
            {
                var index = textBox.CaretIndex;
                textBox.Text = textBox.Text.Insert(index, "\r");
                textBox.CaretIndex = index + 1;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Re-raises a header's change with this grid as the sender instead of the header.
        /// </summary>
        [CoverageExclude]
        private void UpdateSettingFunc(object sender, EventArgs e)
        {
            this.UpdateSetting?.Invoke(this, e);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Any change to the cell selection clears the column-selected flag.
        /// </summary>
        private void OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            this.IsColumnSelected = false;
        }

        /// <summary>
        /// Keeps SelectedDataRows in step with the grid's row selection.
        /// </summary>
        private void OnSelectedItemsChanged(object sender, SelectionChangedEventArgs e)
        {
            this.SelectedDataRows = this.GetSelectedRows();
        }
    }
}
