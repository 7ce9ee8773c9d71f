/*
 * A templated control that exposes a property inspector's state as dependency properties for its
 * template to bind. It raises a bubbling Search routed event when the template's search button is
 * clicked, or when Enter is pressed in the search box while SearchText holds non-blank text. It
 * can also scroll a given item into view. OnApplyTemplate wires up the named template parts and
 * caches the scroll viewer, while the properties tab control is looked up lazily on first use, so
 * ScrollIntoView relies on the template having been applied. Every collection-typed CLR setter
 * ignores null, leaving the previous collection in place.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;
using Bellero.PropertyInspector.ViewModels.TabInfo;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.PropertyInspector.Views
{
    [CoverageExclude]
    public class PropertyInspectorCustomControl : Control
    {
        #region folder level variable declaration

        /// <summary>
        /// Set from the template part named "ScrollViewer" each time the template is applied; it
        /// stays null if the template has no such part, and ScrollIntoView's deferred callback
        /// measures and scrolls against it.
        /// </summary>
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Backing field for the lazy lookup below; only a non-null result is kept, so while the
        /// lookup finds nothing, each access searches the template again.
        /// </summary>
        private TabControl _tabControl;
        private TabControl tabControl
        {
            get { return _tabControl ?? (_tabControl = GetPropertiesControl()); }
        }

        /// <summary>
        /// Bubbling lets any ancestor of the control handle Search, not just code holding a
        /// reference to it.
        /// </summary>
        public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent("Search", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PropertyInspectorCustomControl));

        /// <summary>
        /// Wrapping AddHandler and RemoveHandler lets code subscribe with += and still receive the
        /// routed event, including when it was raised by a descendant.
        /// </summary>
        public event RoutedEventHandler Search
        {
            add { AddHandler(SearchEvent, value); }
            remove { RemoveHandler(SearchEvent, value); }
        }

        #endregion

        #region Constructor

        [CoverageExclude]
        static PropertyInspectorCustomControl()
        {
           // Points the default style key at this type, so WPF looks for a theme style keyed by
           // PropertyInspectorCustomControl; that style's template supplies the named parts this
           // class searches for.
           DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyInspectorCustomControl), new FrameworkPropertyMetadata(typeof(PropertyInspectorCustomControl)));
        }

        /// <summary>
        /// Each part is found by name and cast with as, so a missing part or one of another type is
        /// skipped rather than throwing.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Button btnSearch = this.Template.FindName("SearchButton", this) as Button;
            if (btnSearch != null)
                btnSearch.Click += SearchButton_Click;
            TextBox txtSearchBox = this.Template.FindName("SearchTextBox", this) as TextBox;
            if (txtSearchBox != null)
                txtSearchBox.KeyDown += SearchTextBox_KeyDown;
            scrollViewer = Template.FindName("ScrollViewer", this) as ScrollViewer;
        }

        /// <summary>
        /// Raises Search only for the Return key and only when SearchText is non-blank; for
        /// example, a SearchText of "   " raises nothing. SearchText is read from this control's
        /// dependency property rather than from the text box, so it holds whatever the template's
        /// binding has pushed by the time the key arrives.
        /// </summary>
        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            var uiElement = sender as TextBox;
            if (uiElement != null)
            {
                // The text box's templated parent is the control whose template contains it; if
                // the text box is used outside a template, this is null and nothing is raised.
                var uiComponent = uiElement.TemplatedParent as PropertyInspectorCustomControl;
                if ((uiComponent != null) && (e.Key == Key.Return) &&
                    (!string.IsNullOrEmpty(SearchText)) &&
                    (!string.IsNullOrWhiteSpace(SearchText)))
                {
                    // The event starts at the templated parent and bubbles up from there, with
                    // this control given as the reported source.
                    uiComponent.RaiseEvent(new RoutedEventArgs(SearchEvent, this));
                }
            }
        }

        /// <summary>
        /// Unlike the Enter path, a click raises Search whatever SearchText holds, including an
        /// empty string.
        /// </summary>
        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            var uiElement = sender as Button;
            if (uiElement != null)
            {
                var uiComponent = uiElement.TemplatedParent as PropertyInspectorCustomControl;
                if (uiComponent != null)
                {
                    uiComponent.RaiseEvent(new RoutedEventArgs(SearchEvent, this));
                }
            }
        }

        #endregion

        #region Dependency Property CLR Accessors

        /// <summary>
        /// Assigning null through this setter is ignored; bindings set the dependency property
        /// directly and bypass this check.
        /// </summary>
        public ObservableCollection<FirstLevelTabInfo> TabItems
        {
            get { return (ObservableCollection<FirstLevelTabInfo>)GetValue(TabItemsProperty); }
            set
            {
                var tabInfos = value;
                if (tabInfos != null) SetValue(TabItemsProperty, tabInfos);
            }
        }

        [CoverageExclude]
        public static readonly DependencyProperty TabItemsProperty =
            DependencyProperty.Register("TabItems", typeof(ObservableCollection<FirstLevelTabInfo>), typeof(PropertyInspectorCustomControl), new PropertyMetadata(null));

        /// <summary>
        /// False until set; the template can bind to it to choose what to show.
        /// </summary>
        public bool ArePropertiesAvailable
        {
            get
            {
                return (bool)GetValue(ArePropertiesAvailableProperty);
            }

            set
            {
                SetValue(ArePropertiesAvailableProperty, value);
            }
        }

        /// <summary>
        /// The default is false; WPF rejects a default that does not match the property type when
        /// registering it.
        /// </summary>
        public static readonly DependencyProperty ArePropertiesAvailableProperty =
            DependencyProperty.Register("ArePropertiesAvailable", typeof(bool), typeof(PropertyInspectorCustomControl), new PropertyMetadata(false));


        #region Search TextBox

        /// <summary>
        /// Starts as an empty string, so pressing Enter raises nothing until text has reached this
        /// property.
        /// </summary>
        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        public static readonly DependencyProperty SearchTextProperty =
        DependencyProperty.Register("SearchText", typeof(string), typeof(PropertyInspectorCustomControl), new PropertyMetadata(string.Empty));

        public string SearchWatermarkText
        {
            get { return (string)GetValue(SearchWatermarkTextProperty); }
            set { SetValue(SearchWatermarkTextProperty, value); }
        }
        public static readonly DependencyProperty SearchWatermarkTextProperty =
    DependencyProperty.Register("SearchWatermarkText", typeof(string), typeof(PropertyInspectorCustomControl), new PropertyMetadata("Search..."));

        public string NoSearchResultsMessage
        {
            get { return (string)GetValue(NoSearchResultsMessageProperty); }
            set { SetValue(NoSearchResultsMessageProperty, value); }
        }
        public static readonly DependencyProperty NoSearchResultsMessageProperty =
        DependencyProperty.Register("NoSearchResultsMessage", typeof(string), typeof(PropertyInspectorCustomControl), new PropertyMetadata("No properties match your search text"));

        #endregion

        #region Name
        /// <summary>
        /// Both name flags default to true, so name display and editing are on unless a host turns
        /// them off.
        /// </summary>
        public bool IsNameEditEnabled
        {
            get
            {
                return (bool)GetValue(IsNameEditEnabledProperty);
            }

            set
            {
                SetValue(IsNameEditEnabledProperty, value);
            }
        }

        public static readonly DependencyProperty IsNameEditEnabledProperty =
            DependencyProperty.Register("IsNameEditEnabled", typeof(bool), typeof(PropertyInspectorCustomControl), new PropertyMetadata(true));

        public bool CanShowName
        {
            get
            {
                return (bool)GetValue(CanShowNameProperty);
            }

            set
            {
                SetValue(CanShowNameProperty, value);
            }
        }

        public static readonly DependencyProperty CanShowNameProperty =
            DependencyProperty.Register("CanShowName", typeof(bool), typeof(PropertyInspectorCustomControl), new PropertyMetadata(true));

        #endregion

        #region Description

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(PropertyInspectorCustomControl), new PropertyMetadata(string.Empty));

        public bool IsDescriptionExpanded
        {
            get { return (bool)GetValue(IsDescriptionExpandedProperty); }
            set { SetValue(IsDescriptionExpandedProperty, value); }
        }

        /// <summary>
        /// BindsTwoWayByDefault makes a binding to this property write changes back to its source
        /// without an explicit Mode, so expanding or collapsing in the UI updates the bound model.
        /// </summary>
        public static readonly DependencyProperty IsDescriptionExpandedProperty =
            DependencyProperty.Register("IsDescriptionExpanded", typeof(bool), typeof(PropertyInspectorCustomControl),
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });


        public bool IsInSearchMode
        {
            get { return (bool)GetValue(IsInSearchModeProperty); }
            set { SetValue(IsInSearchModeProperty, value); }
        }

        /// <summary>
        /// Two-way by default for the same reason, so search-mode changes made in the UI reach the
        /// bound model.
        /// </summary>
        public static readonly DependencyProperty IsInSearchModeProperty =
            DependencyProperty.Register("IsInSearchMode", typeof(bool), typeof(PropertyInspectorCustomControl),
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });

        #endregion

        #region Object and Search Properties
        /// <summary>
        /// Like the other collection setters, a null assignment is dropped and the current
        /// collection is kept.
        /// </summary>
        public ObservableCollection<AbstractPropertyViewModel> PrimaryObjectProperties
        {
            get { return (ObservableCollection<AbstractPropertyViewModel>)GetValue(PrimaryObjectPropertiesProperty); }
            set
            {
                var primaryObjectProperties = value;
                if (primaryObjectProperties != null) SetValue(PrimaryObjectPropertiesProperty, primaryObjectProperties);
            }
        }

        [CoverageExclude]
        public static readonly DependencyProperty PrimaryObjectPropertiesProperty =
            DependencyProperty.Register("PrimaryObjectProperties", typeof(ObservableCollection<AbstractPropertyViewModel>),
            typeof(PropertyInspectorCustomControl), new PropertyMetadata(null));

        /// <summary>
        /// A null assignment is dropped, so clearing results means supplying an empty collection
        /// rather than null.
        /// </summary>
        public ObservableCollection<AbstractPropertyViewModel> SearchResults
        {
            get { return (ObservableCollection<AbstractPropertyViewModel>)GetValue(SearchResultsProperty); }
            set
            {
                var searchResults = value;
                if (searchResults != null) SetValue(SearchResultsProperty, searchResults);
            }
        }

        [CoverageExclude]
        public static readonly DependencyProperty SearchResultsProperty =
            DependencyProperty.Register("SearchResults", typeof(ObservableCollection<AbstractPropertyViewModel>),
            typeof(PropertyInspectorCustomControl), new PropertyMetadata(null));
        #endregion

        /// <summary>
        /// Defaults to false; it has no effect in this class and is read only by whatever binds to
        /// it.
        /// </summary>
        public bool ShowOnlySelectedObjectProperties
        {
            get { return (bool)GetValue(ShowOnlySelectedObjectPropertiesProperty); }
            set { SetValue(ShowOnlySelectedObjectPropertiesProperty, value); }
        }

        [CoverageExclude]
        public static readonly DependencyProperty ShowOnlySelectedObjectPropertiesProperty =
            DependencyProperty.Register("ShowOnlySelectedObjectProperties", typeof(bool), typeof(PropertyInspectorCustomControl), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to false, so the template's search UI state starts off unless a host enables
        /// it.
        /// </summary>
        public bool ShowSearch
        {
            get { return (bool)GetValue(ShowSearchProperty); }
            set { SetValue(ShowSearchProperty, value); }
        }

        public static readonly DependencyProperty ShowSearchProperty =
            DependencyProperty.Register("ShowSearch", typeof(bool), typeof(PropertyInspectorCustomControl), new PropertyMetadata(false));

        /// <summary>
        /// A null assignment is dropped, keeping the previous collection.
        /// </summary>
        public ObservableCollection<AbstractPropertyViewModel> SelectedObjectProperties
        {
            get { return (ObservableCollection<AbstractPropertyViewModel>)GetValue(SelectedObjectPropertiesProperty); }
            set
            {
                var selectedObjectProperties = value;
                if (selectedObjectProperties != null) SetValue(SelectedObjectPropertiesProperty, selectedObjectProperties);
            }
        }

        [CoverageExclude]
        public static readonly DependencyProperty SelectedObjectPropertiesProperty =
            DependencyProperty.Register("SelectedObjectProperties", typeof(ObservableCollection<AbstractPropertyViewModel>), typeof(PropertyInspectorCustomControl), new PropertyMetadata(null));

        /// <summary>
        /// The default of 0 matches the int type of this property.
        /// </summary>
        public int ParentTabSelectedIndex
        {
            get { return (int)GetValue(ParentTabSelectedIndexProperty); }
            set { SetValue(ParentTabSelectedIndexProperty, value); }
        }

        [CoverageExclude]
        public static readonly DependencyProperty ParentTabSelectedIndexProperty =
            DependencyProperty.Register("ParentTabSelectedIndex", typeof(int), typeof(PropertyInspectorCustomControl), new PropertyMetadata(0));

        /// <summary>
        /// Unlike the collection properties, this setter accepts null, so the selection can be
        /// cleared.
        /// </summary>
        public IPropertyObject SelectedPropertyObject 
        {
            get { return (IPropertyObject)GetValue(SelectedPropertyObjectProperty); }
            set { SetValue(SelectedPropertyObjectProperty, value); }
        }

        [CoverageExclude]
        public static readonly DependencyProperty SelectedPropertyObjectProperty =
            DependencyProperty.Register("SelectedPropertyObject", typeof(IPropertyObject), typeof(PropertyInspectorCustomControl), new PropertyMetadata(null));

        [CoverageExclude]
        public bool ShowTabbedView
        {
            get { return (bool)GetValue(ShowTabbedViewProperty);  }
            set { SetValue(ShowTabbedViewProperty, value); }
        }

        /// <summary>
        /// The default of false matches the bool type of this property.
        /// </summary>
        [CoverageExclude]
        public static readonly DependencyProperty ShowTabbedViewProperty =
            DependencyProperty.Register("ShowTabbedView", typeof(bool), typeof(PropertyInspectorCustomControl), new PropertyMetadata(false));

        [CoverageExclude]
        public ObservableCollection<AbstractPropertyViewModel> FavoriteProperties
        {
            // A null assignment is dropped, keeping the previous collection.
            get { return (ObservableCollection<AbstractPropertyViewModel>)GetValue(FavoritePropertiesProperty); }
            set
            {
                var favProperties = value;
                if (favProperties != null) SetValue(FavoritePropertiesProperty, favProperties);
            }
        }

        [CoverageExclude]
        public static readonly DependencyProperty FavoritePropertiesProperty =
            DependencyProperty.Register("FavoriteProperties", typeof(ObservableCollection<AbstractPropertyViewModel>),
            typeof(PropertyInspectorCustomControl), new PropertyMetadata(null));
        #endregion

        /// <summary>
        /// Finds the template part named "AllProperties", then returns the first TabControl named
        /// "Properties" among its visual descendants, or null if there is none.
        /// </summary>
        private TabControl GetPropertiesControl()
        {
            return VisualHelpers.FindVisualChildren<TabControl>(Template.FindName("AllProperties", this) as
                                                                Control).FirstOrDefault(x => x.Name == "Properties");
        }

        /// <summary>
        /// Throws at once if the properties tab control cannot be found. Otherwise it queues the
        /// scroll at ApplicationIdle priority, which runs after pending layout and render work, so
        /// the item's container has been generated and positioned before it is measured.
        /// </summary>
        public void ScrollIntoView(object dataContext)
        {
            if (null == tabControl)
                throw new System.InvalidOperationException("Tab Control Not Found");

            Dispatcher.BeginInvoke(() =>
            {
                // Find associated objectUI container for the selected item.

                var container = VisualHelpers.FindVisualChild<ContentPresenter>(tabControl, dataContext);

                // When no presenter is found for the data item, the call ends silently without
                // scrolling.
                if (null != container)
                {
                    // Bring the TabItem to view within the scroll viewer.

                    GeneralTransform transform = container.TransformToAncestor(scrollViewer);
                    // The container's top left corner in scroll viewer coordinates, added to the
                    // current offset, gives the vertical offset; a container 120 units below the
                    // viewer's top scrolls 120 units further down.
                    Point position = transform.Transform(new Point(0, 0));
                    // Y is negative for a container above the visible area, so the same sum
                    // scrolls up as well as down; either way the container's top ends level with
                    // the viewer's top.
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + position.Y);
                }
            }, DispatcherPriority.ApplicationIdle);
        }
    }
}
