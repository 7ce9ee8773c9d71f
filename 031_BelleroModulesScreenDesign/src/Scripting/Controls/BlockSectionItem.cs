/*
 * An ItemsControl that forms one section of the script editor and keeps a read-only IsSelected
 * flag in step with that editor. Any item that is already a BlockElementPresenter or BlockElement
 * is used as its own container; every other item is wrapped in a new BlockElementPresenter. The
 * editor is looked up again on each use through Utils.GetEditor. Mouse presses are passed to the
 * editor in the preview phase. A left click on the section, or an items change once the section is
 * loaded, clears the editor's selected block. Selection is settled during arrange, on the first
 * arrange and again whenever DataContext has been replaced.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Point = System.Windows.Point;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Represents a control that contains a collection of <see cref="BlockElement"/>.
    /// </summary>
    public class BlockSectionItem : ItemsControl
    {
        /// <summary>
        /// The key is private, so only this class can write IsSelected.
        /// </summary>
        private static readonly DependencyPropertyKey IsSelectedPropertyKey;
        public static readonly DependencyProperty IsSelectedProperty;
        /// <summary>
        /// Defaults to -1.
        /// </summary>
        public static readonly DependencyProperty IndexProperty;

        /// <summary>
        /// Together with _item, lets ArrangeOverride skip the editor lookup until the section has
        /// been updated once or gets a new DataContext.
        /// </summary>
        private bool _updatedSelectionFirstTime;
        private object _item;

        /// <summary>
        /// Gets a value indicating whether the section is selected.
        /// </summary>
        public bool IsSelected => (bool)GetValue(IsSelectedProperty);

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public int Index
        {
            get => (int)GetValue(IndexProperty);
            set => SetValue(IndexProperty, value);
        }

        /// <summary>
        /// Null when the template has no PART_ItemsHost, or when that part is not a
        /// BlockSectionPanel.
        /// </summary>
        internal BlockSectionPanel ItemsHost { get; private set; }

        static BlockSectionItem()
        {
            IsSelectedPropertyKey = DependencyProperty.RegisterReadOnly(
                nameof(IsSelected),
                typeof(bool),
                typeof(BlockSectionItem),
                new FrameworkPropertyMetadata(false));
            IsSelectedProperty = IsSelectedPropertyKey.DependencyProperty;

            IndexProperty = DependencyProperty.Register(
                nameof(Index),
                typeof(int),
                typeof(BlockSectionItem),
                new FrameworkPropertyMetadata(-1));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(BlockSectionItem), new FrameworkPropertyMetadata(typeof(BlockSectionItem)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockSectionItem"/> class.
        /// </summary>
        public BlockSectionItem()
        {
            ((INotifyCollectionChanged)Items).CollectionChanged += OnCollectionChanged;
        }
        
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes made before the section is loaded, such as the initial fill, leave the
            // editor's block selection untouched.
            if (IsLoaded)
            {
                var editor = Utils.GetEditor(this);
                editor?.SetSelectedBlock(null);
            }
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            // The as-cast yields null instead of throwing when the part is missing or has another
            // type.
            ItemsHost = GetTemplateChild("PART_ItemsHost") as BlockSectionPanel;

            base.OnApplyTemplate();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // A left click that reaches the section clears the selected block before the base
            // handling runs.
            var editor = Utils.GetEditor(this);
            editor?.SetSelectedBlock(null);

            base.OnMouseLeftButtonDown(e);
        }

        /// <inheritdoc />
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Forwarded whenever the left or right button is held. A middle press made while the
            // left button is down therefore also reaches the editor.
            if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
            {
                var editor = Utils.GetEditor(this);
                editor?.HandleMouseDown(this, e);
            }

            base.OnPreviewMouseDown(e);
        }

        internal void SetSelectedInternal(bool value)
        {
            if (value)
            {
                SetValue(IsSelectedPropertyKey, true);
                return;
            }

            // ClearValue restores the default of false instead of storing a local false.
            ClearValue(IsSelectedPropertyKey);
        }

        /// <inheritdoc />
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The DataContext check is a reference comparison. If the last update returned early,
            // the flag is still false, so the next arrange tries again.
            if (!_updatedSelectionFirstTime || _item != DataContext)
            {
                UpdateIsSelected();
            }

            return base.ArrangeOverride(arrangeBounds);
        }

        private void UpdateIsSelected()
        {
            var editor = Utils.GetEditor(this);
            // With no editor or a negative index, the method returns before marking the update
            // done, so the next arrange retries.
            if (editor == null)
                return;

            var index = editor.GetSectionIndex(this);
            if (index < 0)
                return;

            // For example, index 2 with SelectedSectionIndex 2 makes this section selected and
            // registers it with the editor as the selected section.
            var isSelected = index == editor.SelectedSectionIndex;
            SetValue(IsSelectedPropertyKey, isSelected);
            if (isSelected)
            {
                editor.SetSelectedSectionInternal(this);
            }

            _item = DataContext;
            _updatedSelectionFirstTime = true;
        }

        /// <inheritdoc />
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already presenters or BlockElements are used as they are. Every other
            // item gets the BlockElementPresenter created below.
            return item is BlockElementPresenter or BlockElement;
        }
        
        /// <inheritdoc />
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new BlockElementPresenter();
        }
    }
}
