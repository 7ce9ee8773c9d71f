/*
 * Attached to an Xceed DataGridControl, builds and maintains one unbound column per language
 * region of a LanguageTableViewModel. When the grid's DataContext becomes such a view model, the
 * behavior subscribes to its region pasted, added, removed and refresh events. Each handler calls
 * UpdateColumns, and the paste, remove and refresh handlers first clear the region columns,
 * refresh also dropping the items source. UpdateColumns wraps LanguageTexts in a
 * DataGridCollectionView and appends columns for regions not yet shown, with templates chosen by
 * region ID 1 to 32. It also registers item properties for filtering and sorting. Static factories
 * build the bindings that route header control events to commands on the grid's DataContext.
 */
using Bellero.Common.AttachCommandBehavior;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.Infrastructure.Comparers;
using Bellero.Modules.LanguageTable.Constants;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interactivity;
using Xceed.Wpf.DataGrid;
using DataGridCollectionView = Xceed.Wpf.DataGrid.DataGridCollectionView;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    /// <summary>
    /// this class Apply different bindings to the data -representation panel of the Language editor view (DataGridControl).
    /// </summary>
    [CoverageExclude]
    public class DataGridBehavior : Behavior<DataGridControl>
    {
        ///  overall ViewModel for the Language editor page.
        ///  
        public LanguageTableViewModel ViewModel { get => (LanguageTableViewModel)GetValue(ViewModelProperty); set => SetValue(ViewModelProperty, value); }

        /// <summary>
        /// internal model
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
           "ViewModel", typeof(LanguageTableViewModel), typeof(DataGridBehavior), new PropertyMetadata(ViewModelChangedCallback));

        /// <summary>
        /// Bind on generic level, in this case it will apply to the regions grid.
        /// <para> used for the generation of the Region's ColumnHead and Cells</para>
        /// </summary>
        public static Binding GetBindingForRegionUpdate()
        {
            // FindAncestor with level 1 resolves to the nearest enclosing DataGridControl. The
            // command therefore comes from the grid's DataContext, even though each header
            // control's own DataContext is set to its region. CreateTextBoxTemplate attaches this
            // command to the region name TextBox.
            return new Binding
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGridControl), 1),
                Path = new PropertyPath("DataContext.RegionNameUpdate"),
            };
        }

        ///<summary>
        /// Binding for Font change into the regions grid.
        ///<para>Bind on generic level, in this case it will apply to the regions grid.</para>
        ///<para>Used for load and apply specific font per region.</para>
        ///</summary>
        public static Binding GetCommandBehaviorBindingForFontType()
        {
            // Same ancestor lookup as GetBindingForRegionUpdate, reaching the
            // FontTypeSelectionChanged command on the grid's DataContext. CreateComboBoxTemplate
            // attaches it to the font ComboBox's SelectionChanged event.
            return new Binding
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGridControl), 1),
                Path = new PropertyPath("DataContext.FontTypeSelectionChanged"),
            };
        }

        /// <summary>
        /// it will apply to the regions grid. ( To create Radio button for each Region )
        /// </summary>
        public static Binding GetCommandBehaviorBindingForRegion()
        {
            // Same ancestor lookup, reaching the RegionSelected command on the grid's DataContext.
            // CreateCheckBoxTemplate attaches it to the header RadioButton's Click event.
            return new Binding
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGridControl), 1),
                Path = new PropertyPath("DataContext.RegionSelected"),
            };
        }

        /// <summary>
        /// When Font type change for specific Language Region , this Binder will update all cells
        /// contents with Font type. 
        /// </summary>
        /// <returns></returns>
        public static MultiBinding GetMultipleBindingCommandParameterForFontType()
        {
            // A new converter instance is created on every call, so each header control gets its
            // own. The MultiBinding hands TransConverter the bound values in the order they are
            // added below.
            TransConverter langConverter = new TransConverter();
            MultiBinding mBind = new MultiBinding
            {
                Converter = langConverter,
            };

            // RelativeSource Self binds to the element carrying the command behavior, here the
            // font ComboBox. Its DataContext is the ILanguageRegion fixed in
            // CreateComboBoxTemplate.
            Binding bind = new Binding("DataContext")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
            };
            mBind.Bindings.Add(bind);

            // Second value is the ComboBox's SelectedItem, one of the entries of the font list
            // snapshot taken in CreateComboBoxTemplate.
            bind = new Binding("SelectedItem")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
            };
            mBind.Bindings.Add(bind);

            mBind.NotifyOnSourceUpdated = true;

            return mBind;
        }

        /// <summary>
        /// Triggered when User Filings the TextBox of the Language Table Header
        /// </summary>
        public static MultiBinding GetMultipleBindingCommandParameterForRegionName()
        {
            // Builds the parameter for the region name TextBox command from four values in this
            // order: the TextBox's DataContext (its region), its current Text, its Tag, and the
            // TextBox itself.
            TransConverter langConverter = new TransConverter();
            MultiBinding mBind = new MultiBinding
            {
                Converter = langConverter,
            };

            Binding bind = new Binding("DataContext")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
            };
            mBind.Bindings.Add(bind);

            bind = new Binding("Text")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
            };
            mBind.Bindings.Add(bind);

            bind = new Binding("Tag")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
            };
            mBind.Bindings.Add(bind);

            // A Binding with no path and a Self source yields the element itself, so the converter
            // receives the TextBox object as the fourth value.
            bind = new Binding()
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
            };

            mBind.Bindings.Add(bind);

            mBind.NotifyOnSourceUpdated = true;

            return mBind;
        }

        /// <summary>
        /// Trigger when the User clicked the RadioButton of the Language Table Header
        /// </summary>
        public static MultiBinding GetMultipleBindingCommandParameterForSelectRegion()
        {
            // Parameter for the header RadioButton's Click command: the button's DataContext (its
            // region) followed by its IsChecked value, combined by
            // PropertyValueChangedDataConverter.
            PropertyValueChangedDataConverter langConverter = new PropertyValueChangedDataConverter();
            MultiBinding mBind = new MultiBinding
            {
                Converter = langConverter,
            };

            Binding bind = new Binding("DataContext")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
            };
            mBind.Bindings.Add(bind);

            bind = new Binding("IsChecked")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.Self),
            };
            mBind.Bindings.Add(bind);

            mBind.NotifyOnSourceUpdated = true;

            return mBind;
        }

        /// <summary>
        /// Trigger when the User Changed the View Model
        /// </summary>
        private static void ViewModelChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// editor content panel is loaded, assign some events handlers using the object, following the MVVM. 
        /// </summary>
        protected override void OnAttached()
        {
            // Subscriptions made here are removed in OnDetaching. DataContextChanged is what
            // actually wires the view model, since the Loaded handler has an empty body.
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.DataContextChanged += AssociatedObject_DataContextChanged;

            base.OnAttached();
        }

        /// <summary>
        /// Changed the content , attach new events handlers.
        /// </summary>
        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as-cast leaves ViewModel null when the new DataContext is not a
            // LanguageTableViewModel, which skips the subscriptions below. Setting this dependency
            // property also invokes ViewModelChangedCallback.
            ViewModel = e.NewValue as LanguageTableViewModel;

            if (ViewModel != null)
            {
                // In this class these four handlers are the only callers of UpdateColumns. No
                // region column is built until the view model raises one of these events.
                ViewModel.LanguageRegionPasted += ViewModel_LanguageRegionPasted;
                ViewModel.LanguageRegionAdded += ViewModel_LanguageRegionAdded;
                ViewModel.LanguageRegionRemoved += ViewModel_LanguageRegionRemoved;
                ViewModel.RefreshPage += ViewModel_RefreshPage;
            }
        }

        /// <summary>
        /// redundant event method.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// editor content panel content is ready , detach it´s events.
        /// </summary>
        protected override void OnDetaching()
        {
            // Mirrors OnAttached and removes the handlers from the view model currently held in
            // ViewModel.
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.DataContextChanged -= AssociatedObject_DataContextChanged;

            if (ViewModel != null)
            {
                ViewModel.LanguageRegionPasted -= ViewModel_LanguageRegionPasted;
                ViewModel.LanguageRegionAdded -= ViewModel_LanguageRegionAdded;
                ViewModel.LanguageRegionRemoved -= ViewModel_LanguageRegionRemoved;
                ViewModel.RefreshPage -= ViewModel_RefreshPage;
            }

            base.OnDetaching();
        }

        /// <summary>
        /// Remove all the region Columns headers
        /// </summary>
        private void RemoveColumns()
        {
            // Column 0 is kept and every later column is removed. Nothing happens while the
            // behavior is not attached.
            if (AssociatedObject != null)
            {
                // Iterating from the end keeps the remaining indices valid while removing. With 4
                // columns it removes indices 3, 2, then 1 and leaves column 0.
                for (int i = AssociatedObject.Columns.Count - 1; i >= 1; i--)
                {
                    AssociatedObject.Columns.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Loads the DataGridCollectionView with date
        /// from the LanguageText collection
        /// </summary>
        private void SetItemSource()
        {
            // The view is built only once. While ItemsSource is already a DataGridCollectionView
            // this returns, and ViewModel_RefreshPage clears ItemsSource through ResetItemSource
            // to force a new one. Past this check ViewModel must be non-null, since LanguageTexts
            // is read below.
            if (AssociatedObject.ItemsSource is DataGridCollectionView) return;

            // The view is created over ViewModel.LanguageTexts with ILanguageText as the item
            // type.
            DataGridCollectionView collectionview =
                 new DataGridCollectionView(ViewModel.LanguageTexts, typeof(ILanguageText), false, false);

            // ItemProperties is emptied so the view starts with none. UpdateColumns adds one per
            // region, and SetSortingForLanguageId adds the Id property.
            collectionview.ItemProperties.Clear();

            // Assigned only after the properties are cleared, so the grid never sees the view's
            // initial property set.
            AssociatedObject.ItemsSource = collectionview;
        }

        /// <summary>
        /// Resets the table by removing
        ///the Itemssource
        ///i.e. assigning it to NULL
        /// </summary>
        private void ResetItemSource()
        {
            // With ItemsSource null, the next SetItemSource call builds a fresh
            // DataGridCollectionView. The item properties and auto-filter mode of the old view are
            // dropped with it.
            AssociatedObject.ItemsSource = null;
        }

        /// <summary>
        /// Updates the region columns
        /// </summary>
        private void UpdateColumns()
        {
            // Collects the FieldName of every column already in the grid, including the column 0
            // that RemoveColumns keeps, so regions already shown are skipped below.
            List<string> columnIds = new List<string>();

            if (AssociatedObject == null) return;

            foreach (Xceed.Wpf.DataGrid.ColumnBase column in AssociatedObject.Columns)
            {
                columnIds.Add(column.FieldName);
            }

            // SetItemSource runs after the AssociatedObject check and before any column is added,
            // so the view exists when item properties are registered below.
            SetItemSource();
            // One comparer instance is shared by every region item property created in this pass.
            AlphanumericComparer comparer = new AlphanumericComparer();

            foreach (ILanguageRegion languageRegion in ViewModel.ColumnsHeaderInfoList)
            {
                // Null entries in ColumnsHeaderInfoList get no column.
                if (languageRegion == null) continue;

                // Matching uses the region ID as invariant-culture text, the same string used as
                // FieldName below. Example: with region columns 1 and 2 present and regions 1, 2
                // and 3 listed, only region 3 gets a new column, with FieldName 3.
                if (columnIds.Contains(languageRegion.ID.ToString(CultureInfo.InvariantCulture))) continue;

                UnboundColumn regionColumn = new UnboundColumn();

                regionColumn.FieldName = languageRegion.ID.ToString(CultureInfo.InvariantCulture);
                regionColumn.Title = languageRegion.Name;
                regionColumn.Visible = true;
                regionColumn.MinWidth = 290;
                regionColumn.MaxWidth = 350;
                // MapLanguageTextTemplate also stores the region in its numbered slot of
                // ViewModel.LanguageTableModel, and it returns null for IDs outside 1 to 32. These
                // template lookups run before the try block, so a FindResource key absent from the
                // resources throws out of UpdateColumns.
                regionColumn.CellContentTemplate = MapLanguageTextTemplate(languageRegion);
                regionColumn.TitleTemplate = MapLanguageRegionTemplate(languageRegion);
                // The filter style dictionary is loaded from PackUri.DataFilterStyle once for each
                // new column.
                ResourceDictionary rs = new ResourceDictionary()
                { Source = new Uri(PackUri.DataFilterStyle, UriKind.Absolute) };

                if (regionColumn.FieldName != null)
                    try
                    {
                        // A missing key yields null, which casts to a null style. A value of
                        // another type makes the cast throw, and the catch below then skips adding
                        // this column.
                        var x = rs["AutoFilterControlStyleModified"];

                        regionColumn.AutoFilterControlStyle = (Style)x;

                        // The next line reaches the view through regionColumn.DataGridControl,
                        // which is read only after the column has been added to the grid.
                        AssociatedObject.Columns.Add(regionColumn);

                        if (regionColumn.DataGridControl.ItemsSource is DataGridCollectionView dataViewForColumn)
                        {

                            // With And mode, a row stays visible only if it passes the auto
                            // filters of every column.
                            dataViewForColumn.AutoFilterMode = AutoFilterMode.And;

                            // The property is named by the region's display Name and reads the
                            // row's indexer with the region ID. For ID 7 the ValuePath is Item[7].
                            DataGridItemProperty newLanguageTextColumn =
                            new DataGridItemProperty(languageRegion.Name, typeof(string))
                            {
                                SortComparer = comparer,
                                ValuePath = $"Item[{languageRegion.ID}]",
                            };

                            // Item properties are keyed by region Name, not ID. If two regions
                            // share a Name, only the first one processed gets a property.
                            bool alreadyExist = dataViewForColumn.ItemProperties.Any(ip => ip.Name.Equals(newLanguageTextColumn.Name));

                            if (!alreadyExist)
                            {
                                dataViewForColumn.ItemProperties.Add(newLanguageTextColumn);

                                // The same view is assigned back to ItemsSource after its
                                // properties change.
                                AssociatedObject.ItemsSource = dataViewForColumn;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception in this block is caught and only its message is read, so
                        // the loop continues with the next region. An exception before Columns.Add
                        // leaves that region without a column.
                        var msgs = ex.Message;
                    }
            }

            // Runs at the end of every pass and adds the Id sort property once the grid has at
            // least one region column.
            SetSortingForLanguageId();
        }

        /// <summary>
        /// Specific contents binding for the HeadColumn of every region into
        /// the Advance Editor Table.
        /// </summary>
        private DataTemplate CreateTitleTemplate(ILanguageRegion languageRegion)
        {
            // Builds a header template whose vertical stack holds one horizontal row: the
            // selection RadioButton, the region ID text, the editable name TextBox and the font
            // ComboBox, in that order. Each child factory fixes its DataContext to this region
            // instead of inheriting it.
            DataTemplate headerContentTemplate = new DataTemplate();

            var panelfactoryHead = new FrameworkElementFactory(typeof(StackPanel));
            panelfactoryHead.Name = "ColumnHead";

            panelfactoryHead.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);

            var panelRightAwwit = new FrameworkElementFactory(typeof(StackPanel));
            panelRightAwwit.Name = "firstRow";
            panelRightAwwit.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            panelRightAwwit.AppendChild(CreateCheckBoxTemplate(languageRegion));
            panelRightAwwit.AppendChild(CreateTextBlockTemplate(languageRegion));
            panelRightAwwit.AppendChild(CreateTextBoxTemplate(languageRegion));
            panelRightAwwit.AppendChild(CreateComboBoxTemplate(languageRegion));

            panelfactoryHead.AppendChild(panelRightAwwit);

            headerContentTemplate.VisualTree = panelfactoryHead;
            headerContentTemplate.VisualTree.SetValue(StackPanel.HorizontalAlignmentProperty, HorizontalAlignment.Left);

            return headerContentTemplate;
        }

        /// <summary>
        /// To create a ComboBox Object, here we pass font type collection and load it to ComboBox.
        /// And also apply Binding and Events
        /// </summary>
        private FrameworkElementFactory CreateComboBoxTemplate(ILanguageRegion languageRegion)
        {
            // ToList takes a snapshot of FontList when the template is created, so fonts added to
            // FontList later do not appear in this ComboBox. ViewModel must be set before this
            // runs.
            var lstFontType = ViewModel.FontList.ToList();

            FrameworkElementFactory pimpactCombo = new FrameworkElementFactory(typeof(ComboBox));
            pimpactCombo.SetValue(StackPanel.VerticalAlignmentProperty, VerticalAlignment.Center);
            pimpactCombo.SetValue(StackPanel.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            pimpactCombo.SetValue(StackPanel.WidthProperty, 150.0);
            pimpactCombo.SetValue(ComboBox.MaxHeightProperty, 26.0);
            pimpactCombo.SetValue(ItemsControl.ItemsSourceProperty, lstFontType);
            // Items display their FontName, and SelectedValuePath uses the same member. The
            // two-way SelectedValue binding therefore matches the region's FontName against the
            // font entries by name.
            pimpactCombo.SetValue(ItemsControl.DisplayMemberPathProperty, "FontName");
            pimpactCombo.SetBinding(Selector.SelectedValueProperty, CreateBindingForFontType());
            pimpactCombo.SetValue(Selector.SelectedValuePathProperty, "FontName");
            pimpactCombo.SetValue(FrameworkElement.StyleProperty, null);
            // DataContext is the region itself, which both the FontName binding and the command
            // parameter's DataContext binding read.
            pimpactCombo.SetValue(StackPanel.DataContextProperty, languageRegion);
            // SelectionChanged runs the FontTypeSelectionChanged command of the grid's
            // DataContext, with a parameter built from the region and the selected font.
            pimpactCombo.SetValue(CommandBehavior.EventProperty, "SelectionChanged");
            pimpactCombo.SetValue(CommandBehavior.CommandProperty, GetCommandBehaviorBindingForFontType());
            pimpactCombo.SetValue(CommandBehavior.CommandParameterProperty, GetMultipleBindingCommandParameterForFontType());

            return pimpactCombo;
        }

        /// <summary>
        /// To create a TextBlock Object , here we pass region Id to TexBlock.
        /// </summary>
        private static FrameworkElementFactory CreateTextBlockTemplate(ILanguageRegion languageRegion)
        {
            FrameworkElementFactory textRegionIdHeader = new FrameworkElementFactory(typeof(TextBlock));
            textRegionIdHeader.SetValue(StackPanel.VerticalAlignmentProperty, VerticalAlignment.Center);
            textRegionIdHeader.SetValue(StackPanel.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            textRegionIdHeader.SetValue(StackPanel.DataContextProperty, languageRegion);
            // The ID text is set once as a fixed value, not bound, so it does not follow later
            // changes to the region's ID.
            textRegionIdHeader.SetValue(TextBlock.TextProperty, languageRegion.ID.ToString(CultureInfo.InvariantCulture));

            return textRegionIdHeader;
        }

        /// <summary>
        /// To create a TextBox Object , here we enable property to update Name
        /// </summary>
        private static FrameworkElementFactory CreateTextBoxTemplate(ILanguageRegion languageRegion)
        {
            FrameworkElementFactory textBoxRegion = new FrameworkElementFactory(typeof(TextBox));
            textBoxRegion.SetValue(StackPanel.VerticalAlignmentProperty, VerticalAlignment.Center);
            textBoxRegion.SetValue(StackPanel.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            textBoxRegion.SetValue(StackPanel.DataContextProperty, languageRegion);
            // Equal minimum and maximum fix the box at 50 wide, and input is capped at 255
            // characters.
            textBoxRegion.SetValue(StackPanel.MinWidthProperty, 50.0);
            textBoxRegion.SetValue(StackPanel.MaxWidthProperty, 50.0);
            textBoxRegion.SetValue(TextBox.MaxLengthProperty, 255);
            textBoxRegion.SetValue(TextBox.MaxHeightProperty, 26.0);
            textBoxRegion.SetValue(TextBox.NameProperty, "regionText");
            textBoxRegion.SetValue(TextBox.TextWrappingProperty, TextWrapping.NoWrap);

            //Create Binding for the TextBox.
            var textBoxBinding = new Binding();
            // Two-way binding to the region's Name. Because no UpdateSourceTrigger is set,
            // TextBox.Text pushes to its source on losing focus by default.
            textBoxBinding.Path = new PropertyPath("Name");
            textBoxBinding.Mode = BindingMode.TwoWay;

            textBoxRegion.SetBinding(TextBox.TextProperty, textBoxBinding);

            //Create Event for the TextBox
            textBoxRegion.SetValue(CommandBehavior.EventProperty, "SelectionChanged");
            // The RegionNameUpdate command runs on the TextBox's SelectionChanged event, with the
            // region, text, tag and the TextBox itself as parameter.
            textBoxRegion.SetValue(CommandBehavior.CommandProperty, GetBindingForRegionUpdate());
            textBoxRegion.SetValue(CommandBehavior.CommandParameterProperty, GetMultipleBindingCommandParameterForRegionName());

            return textBoxRegion;
        }

        /// <summary>
        /// To create a CheckBox Object , here we define RadioButton and assign CheckBox styles.
        /// And also apply Binding and Events
        /// </summary>
        private static FrameworkElementFactory CreateCheckBoxTemplate(ILanguageRegion languageRegion)
        {
            // A RadioButton styled through the NormalCheckBoxStyle resource, set as a resource
            // reference so it resolves once the element is in the tree.
            FrameworkElementFactory radioButton = new FrameworkElementFactory(typeof(RadioButton));
            radioButton.SetValue(StackPanel.VerticalAlignmentProperty, VerticalAlignment.Center);
            radioButton.SetValue(StackPanel.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            radioButton.SetResourceReference(FrameworkElement.StyleProperty, "NormalCheckBoxStyle");
            radioButton.SetValue(StackPanel.DataContextProperty, languageRegion);

            // Every header button shares GroupName Group1, so checking one region's button
            // unchecks the others in that group.
            radioButton.SetValue(RadioButton.GroupNameProperty, "Group1");

            // IsChecked is bound two-way through the converter, so the button state and the bound
            // selection flag are kept in step.
            var checkBoxBinding = CreateBindingForRegionSelection();

            radioButton.SetBinding(RadioButton.IsCheckedProperty, checkBoxBinding);
            radioButton.SetValue(StackPanel.MinWidthProperty, 15.0);
            radioButton.SetValue(StackPanel.MaxWidthProperty, 15.0);
            // This Top value replaces the Center alignment set earlier on the same property.
            radioButton.SetValue(StackPanel.VerticalAlignmentProperty, VerticalAlignment.Top);

            // Click, not Checked, runs the RegionSelected command, with the region and its
            // IsChecked value as parameter.
            radioButton.SetValue(CommandBehavior.EventProperty, "Click");
            radioButton.SetValue(CommandBehavior.CommandProperty, GetCommandBehaviorBindingForRegion());
            radioButton.SetValue(CommandBehavior.CommandParameterProperty, GetMultipleBindingCommandParameterForSelectRegion());

            return radioButton;
        }

        /// <summary>
        /// Mapping For Column regions 
        /// </summary>
        private DataTemplate MapLanguageTable(ILanguageRegion region)
        {
            // Resolves the header template for IDs 1 to 20 from the grid's resources, and any
            // other ID returns null. Keys are looked up exactly as written, so each must match a
            // resource key; FindResource throws when no resource has that key.
            switch (region.ID)
            {
                case 1:
                    return AssociatedObject.FindResource("LanguageRegionTemplate") as DataTemplate;

                case 2:
                    return AssociatedObject.FindResource("LanguageRegionTwoTemplate") as DataTemplate;

                case 3:
                    return AssociatedObject.FindResource("LanguageRegionThreeTemplate") as DataTemplate;

                case 4:
                    return AssociatedObject.FindResource("LanguageRegionFourTemplate") as DataTemplate;

                case 5:
                    return AssociatedObject.FindResource("LanguageRegionFiveTemplate") as DataTemplate;

                case 6:
                    return AssociatedObject.FindResource("LanguageRegionSixTemplate") as DataTemplate;

                case 7:
                    return AssociatedObject.FindResource("LanguageRegionSevenTemplate") as DataTemplate;

                case 8:
                    return AssociatedObject.FindResource("LanguageReionEightTemplate") as DataTemplate;

                case 9:
                    return AssociatedObject.FindResource("LanguageReionNineTemplate") as DataTemplate;

                case 10:
                    return AssociatedObject.FindResource("LanguageReionTenTemplate") as DataTemplate;

                case 11:
                    return AssociatedObject.FindResource("LanguageReionElevenTemplate") as DataTemplate;

                case 12:
                    return AssociatedObject.FindResource("LanguageReionTWelveTemplate") as DataTemplate;

                case 13:
                    return AssociatedObject.FindResource("LanguageReionThirteenTemplate") as DataTemplate;

                case 14:
                    return AssociatedObject.FindResource("LanguageReionFourteenTemplate") as DataTemplate;

                case 15:
                    return AssociatedObject.FindResource("LanguageReionFifteenTemplate") as DataTemplate;

                case 16:
                    return AssociatedObject.FindResource("LanguageReionSixteenTemplate") as DataTemplate;

                case 17:
                    return AssociatedObject.FindResource("LanguageReionSeventeenTemplate") as DataTemplate;

                case 18:
                    return AssociatedObject.FindResource("LanguageReionEighteenTemplate") as DataTemplate;

                case 19:
                    return AssociatedObject.FindResource("LanguageReionNineteenTemplate") as DataTemplate;

                case 20:
                    return AssociatedObject.FindResource("LanguageReionTwentyTemplate") as DataTemplate;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Mapping For Data regions
        /// </summary>
        private DataTemplate MapLanguageText(ILanguageRegion region)
        {
            // Besides returning the cell template, each case assigns the region to the matching
            // slot of ViewModel.LanguageTableModel, from TableFirst for ID 1 to TableTwenty for ID
            // 20. An ID outside 1 to 20 sets no slot and returns null.
            switch (region.ID)
            {
                case 1:
                    ViewModel.LanguageTableModel.TableFirst = region;
                    return AssociatedObject.FindResource("LanguageTextTemplate") as DataTemplate;

                case 2:
                    ViewModel.LanguageTableModel.TableTwo = region;
                    return AssociatedObject.FindResource("LanguageTextTwoTemplate") as DataTemplate;

                case 3:
                    ViewModel.LanguageTableModel.TableThree = region;
                    return AssociatedObject.FindResource("LanguageTextThreeTemplate") as DataTemplate;

                case 4:
                    ViewModel.LanguageTableModel.TableFour = region;
                    return AssociatedObject.FindResource("LanguageTextFourTemplate") as DataTemplate;

                case 5:
                    ViewModel.LanguageTableModel.TableFive = region;
                    return AssociatedObject.FindResource("LanguageTextFiveTemplate") as DataTemplate;

                case 6:
                    ViewModel.LanguageTableModel.TableSix = region;
                    return AssociatedObject.FindResource("LanguageTextSixTemplate") as DataTemplate;

                case 7:
                    ViewModel.LanguageTableModel.TableSeven = region;
                    return AssociatedObject.FindResource("LanguageTextSevenTemplate") as DataTemplate;

                case 8:
                    ViewModel.LanguageTableModel.TableEight = region;
                    return AssociatedObject.FindResource("LanguageTextEightTemplate") as DataTemplate;

                case 9:
                    ViewModel.LanguageTableModel.TableNine = region;
                    return AssociatedObject.FindResource("LanguageTextNineTemplate") as DataTemplate;

                case 10:
                    ViewModel.LanguageTableModel.TableTen = region;
                    return AssociatedObject.FindResource("LanguageTextTenTemplate") as DataTemplate;

                case 11:
                    ViewModel.LanguageTableModel.TableEleven = region;
                    return AssociatedObject.FindResource("LanguageTextElevenTemplate") as DataTemplate;

                case 12:
                    ViewModel.LanguageTableModel.TableTwelve = region;
                    return AssociatedObject.FindResource("LanguageTextTwelveTemplate") as DataTemplate;

                case 13:
                    ViewModel.LanguageTableModel.TableThirteen = region;
                    return AssociatedObject.FindResource("LanguageTextThirteenTemplate") as DataTemplate;

                case 14:
                    ViewModel.LanguageTableModel.TableFourteen = region;
                    return AssociatedObject.FindResource("LanguageTextFourteenTemplate") as DataTemplate;

                case 15:
                    ViewModel.LanguageTableModel.TableFifteen = region;
                    return AssociatedObject.FindResource("LanguageTextFifteenTemplate") as DataTemplate;

                case 16:
                    ViewModel.LanguageTableModel.TableSixteen = region;
                    return AssociatedObject.FindResource("LanguageTextSixteenTemplate") as DataTemplate;

                case 17:
                    ViewModel.LanguageTableModel.TableSeventeen = region;
                    return AssociatedObject.FindResource("LanguageTextSeventeenTemplate") as DataTemplate;

                case 18:
                    ViewModel.LanguageTableModel.TableEighteen = region;
                    return AssociatedObject.FindResource("LanguageTextEighteenTemplate") as DataTemplate;

                case 19:
                    ViewModel.LanguageTableModel.TableNineteen = region;
                    return AssociatedObject.FindResource("LanguageTextNineteenTemplate") as DataTemplate;

                case 20:
                    ViewModel.LanguageTableModel.TableTwenty = region;
                    return AssociatedObject.FindResource("LanguageTextTwentyTemplate") as DataTemplate;

                default:
                    return null;
            }
        }

        ///<summary>
        /// To Load specific column content depend on its region
        ///<para>Fisrt 20 languages , just like a normal language table.</para>
        ///</summary>
        private DataTemplate MapLanguageTextTemplate(ILanguageRegion languageRegion)
        {
            // IDs below 21, including zero and negatives, go to MapLanguageText, which returns
            // null for anything under 1. IDs of 21 and above go to MapLanguageMoreText. Example:
            // ID 22 sets TableTwentyTwo and yields LanguageTextTwentyTwoTemplate, while ID 40
            // yields null.
            if (languageRegion.ID < 21)
            {
                return MapLanguageText(languageRegion);
            }
            else
            {
                return MapLanguageMoreText(languageRegion);
            }
        }

        ///<summary>
        /// To Load specific column content depend on
        /// its region
        ///<para>21 to 32 languages regions.</para>
        ///</summary>
        private DataTemplate MapLanguageMoreText(ILanguageRegion region)
        {
            // Same pattern as MapLanguageText for IDs 21 to 32, filling TableTwentyOne through
            // TableThirtyTwo. IDs above 32 set no slot and return null, which leaves the column
            // with a null CellContentTemplate.
            switch (region.ID)
            {
                case 21:
                    ViewModel.LanguageTableModel.TableTwentyOne = region;
                    return AssociatedObject.FindResource("LanguageTextTwentyOneTemplate") as DataTemplate;

                case 22:
                    ViewModel.LanguageTableModel.TableTwentyTwo = region;
                    return AssociatedObject.FindResource("LanguageTextTwentyTwoTemplate") as DataTemplate;

                case 23:
                    ViewModel.LanguageTableModel.TableTwentyThree = region;
                    return AssociatedObject.FindResource("LanguageTextTwentyThreeTemplate") as DataTemplate;

                case 24:
                    ViewModel.LanguageTableModel.TableTwentyFour = region;
                    return AssociatedObject.FindResource("LanguageTextTwentyFourTemplate") as DataTemplate;

                case 25:
                    ViewModel.LanguageTableModel.TableTwentyFive = region;
                    return AssociatedObject.FindResource("LanguageTextTwentyFiveTemplate") as DataTemplate;

                case 26:
                    ViewModel.LanguageTableModel.TableTwentySix = region;
                    return AssociatedObject.FindResource("LanguageTextTwentySixTemplate") as DataTemplate;

                case 27:
                    ViewModel.LanguageTableModel.TableTwentySeven = region;
                    return AssociatedObject.FindResource("LanguageTextTwentySevenTemplate") as DataTemplate;

                case 28:
                    ViewModel.LanguageTableModel.TableTwentyEight = region;
                    return AssociatedObject.FindResource("LanguageTextTwentyEightTemplate") as DataTemplate;

                case 29:
                    ViewModel.LanguageTableModel.TableTwentyNine = region;
                    return AssociatedObject.FindResource("LanguageTextTwentyNineTemplate") as DataTemplate;

                case 30:
                    ViewModel.LanguageTableModel.TableThirty = region;
                    return AssociatedObject.FindResource("LanguageTextThirtyTemplate") as DataTemplate;

                case 31:
                    ViewModel.LanguageTableModel.TableThirtyOne = region;
                    return AssociatedObject.FindResource("LanguageTextThirtyOneTemplate") as DataTemplate;

                case 32:
                    ViewModel.LanguageTableModel.TableThirtyTwo = region;
                    return AssociatedObject.FindResource("LanguageTextThirtyTwoTemplate") as DataTemplate;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Mapping For Column regions
        ///<para>Fisrt 20 languages , just like a normal language table.</para>
        /// </summary>
        private DataTemplate MapLanguageRegionTemplate(ILanguageRegion languageRegion)
        {
            // Same split at 21 as MapLanguageTextTemplate, but these header lookups change no
            // model state.
            if (languageRegion.ID < 21)
            {
                return MapLanguageTable(languageRegion);
            }
            else
            {
                return MapLanguageMoreTable(languageRegion);
            }
        }

        /// <summary>
        /// Mapping For Column regions
        ///<para> 21 to 32 languages regions.</para>
        /// </summary>
        private DataTemplate MapLanguageMoreTable(ILanguageRegion region)
        {
            // Header template keys for IDs 21 to 32. Any other ID gives null, leaving the column
            // with a null TitleTemplate.
            switch (region.ID)
            {
                case 21:
                    return AssociatedObject.FindResource("LanguageReionTwentyOneTemplate") as DataTemplate;

                case 22:
                    return AssociatedObject.FindResource("LanguageReionTwentyTwoTemplate") as DataTemplate;

                case 23:
                    return AssociatedObject.FindResource("LanguageReionTwentyThreeTemplate") as DataTemplate;

                case 24:
                    return AssociatedObject.FindResource("LanguageReionTwentyFourTemplate") as DataTemplate;

                case 25:
                    return AssociatedObject.FindResource("LanguageReionTwentyFiveTemplate") as DataTemplate;

                case 26:
                    return AssociatedObject.FindResource("LanguageReionTwentySixTemplate") as DataTemplate;

                case 27:
                    return AssociatedObject.FindResource("LanguageReionTwentySevenTemplate") as DataTemplate;

                case 28:
                    return AssociatedObject.FindResource("LanguageReionTwentyEightTemplate") as DataTemplate;

                case 29:
                    return AssociatedObject.FindResource("LanguageReionTwentyNineTemplate") as DataTemplate;

                case 30:
                    return AssociatedObject.FindResource("LanguageReionTthirtyTemplate") as DataTemplate;

                case 31:
                    return AssociatedObject.FindResource("LanguageReionThirtyOneTemplate") as DataTemplate;

                case 32:
                    return AssociatedObject.FindResource("LanguageReionThirtyTwoTemplate") as DataTemplate;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Update Columns when LanguageRegion Added
        /// </summary>
        private void ViewModel_LanguageRegionAdded(object sender, EventArgs e)
        {
            // Adding only appends: existing columns stay, and UpdateColumns adds columns for
            // regions not yet shown.
            UpdateColumns();
        }

        /// <summary>
        /// Update columns when LanguageRegion column pasted
        /// </summary>
        private void ViewModel_LanguageRegionPasted(object sender, EventArgs e)
        {
            // Columns are cleared first so UpdateColumns recreates a column for every current
            // region. The existing view and its item properties are kept, so a property whose
            // region Name is already registered is not added again.
            RemoveColumns();
            UpdateColumns();
        }

        /// <summary>
        /// Update Columns when LanguageRegion Removed
        /// </summary>
        private void ViewModel_LanguageRegionRemoved(object sender, EventArgs e)
        {
            // Clearing first is what drops the removed region's column, since UpdateColumns only
            // adds. The removed region's item property stays in the kept view.
            RemoveColumns();
            UpdateColumns();
        }

        /// <summary>
        /// To Refresh complete Page
        /// </summary>
        private void ViewModel_RefreshPage(object sender, EventArgs e)
        {
            // Full rebuild in a fixed order: clear the columns, set ItemsSource to null so
            // SetItemSource builds a new view with fresh item properties, then recreate the
            // columns. Without ResetItemSource the old view and its properties would be reused.
            RemoveColumns();
            ResetItemSource();
            UpdateColumns();
        }

        /// <summary>
        /// Two-way binding of the selected font to the FontName of the Language Region.
        /// </summary>
        private static BindingBase CreateBindingForFontType()
        {
            // Binds the ComboBox's SelectedValue to the region's FontName in both directions.
            return new Binding
            {
                Path = new PropertyPath("FontName"),
                Mode = BindingMode.TwoWay,
            };
        }

        /// <summary>
        /// To create RadioButton , when user selects RediButton(Only one Radio button selection) then IsSelected
        /// property updates on each LanguageRegion object. Using Binding with Converter
        /// </summary>
        private static BindingBase CreateBindingForRegionSelection()
        {
            // A new converter is created for each binding. Because the binding is two-way, a user
            // check flows back through the converter's reverse conversion to the source.
            IsSelectedToBollConverter langConverter = new IsSelectedToBollConverter();
            return new Binding
            {
                Path = new PropertyPath("DataContext.IsSelected"),
                Mode = BindingMode.TwoWay,
                Converter = langConverter,
            };
        }

        /// <summary>
        /// Adds the alphanumeric sorting of the language id to the table
        /// </summary>
        private void SetSortingForLanguageId()
        {
            // Needs at least one region column besides column 0; with only column 0 nothing is
            // added.
            if (AssociatedObject.Columns.Count <= 1) return;

            // The view is reached through column 1's DataGridControl, which refers to the grid
            // itself once the column has been added.
            var itemSource = AssociatedObject.Columns[1]?.DataGridControl?.ItemsSource;

            if (itemSource == null) return;

            DataGridCollectionView dataViewForColumn = itemSource as DataGridCollectionView;
            // The Id property gets its own AlphanumericComparer and is added at most once per
            // view. After ResetItemSource the new view receives it again on the next
            // UpdateColumns.
            DataGridItemProperty newLanguageTextColumn =
            new DataGridItemProperty(DataGridFieldTitles.Id, typeof(string)) { SortComparer = new AlphanumericComparer() };

            if (dataViewForColumn == null) return;

            var dataViewProperties = dataViewForColumn.ItemProperties;
            // Matching by the DataGridFieldTitles.Id name prevents a duplicate, since this method
            // runs after every UpdateColumns pass.
            bool alreadyExist = dataViewProperties.Any(ip => ip.Name.Equals(DataGridFieldTitles.Id));

            if (alreadyExist) return;

            dataViewProperties.Add(newLanguageTextColumn);

            AssociatedObject.ItemsSource = dataViewForColumn;
        }
    }
}
