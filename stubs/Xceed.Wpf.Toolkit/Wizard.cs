// Stand-in for Xceed.Wpf.Toolkit's Wizard and WizardPage (outside library, not served by NuGet): pages shown one at a
// time; Next and Back move along the pages (a page's NextPage/PreviousPage when set, else the following/preceding
// page), and a Next or Back handler can cancel the move.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.Core;

namespace Xceed.Wpf.Toolkit
{
    public class WizardPage : ContentControl
    {
        public static readonly DependencyProperty NextPageProperty = DependencyProperty.Register(
            "NextPage", typeof(WizardPage), typeof(WizardPage), new PropertyMetadata(null));

        public static readonly DependencyProperty PreviousPageProperty = DependencyProperty.Register(
            "PreviousPage", typeof(WizardPage), typeof(WizardPage), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(WizardPage), new PropertyMetadata(null));

        public WizardPage NextPage
        {
            get => (WizardPage)GetValue(NextPageProperty);
            set => SetValue(NextPageProperty, value);
        }

        public WizardPage PreviousPage
        {
            get => (WizardPage)GetValue(PreviousPageProperty);
            set => SetValue(PreviousPageProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }

    public class Wizard : ItemsControl
    {
        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register(
            "CurrentPage", typeof(WizardPage), typeof(Wizard), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCurrentPageChanged));

        public static readonly RoutedEvent NextEvent = EventManager.RegisterRoutedEvent(
            "Next", RoutingStrategy.Bubble, typeof(CancelRoutedEventHandler), typeof(Wizard));

        public static readonly RoutedEvent PreviousEvent = EventManager.RegisterRoutedEvent(
            "Previous", RoutingStrategy.Bubble, typeof(CancelRoutedEventHandler), typeof(Wizard));

        public static readonly RoutedEvent FinishEvent = EventManager.RegisterRoutedEvent(
            "Finish", RoutingStrategy.Bubble, typeof(CancelRoutedEventHandler), typeof(Wizard));

        public static readonly RoutedEvent CancelEvent = EventManager.RegisterRoutedEvent(
            "Cancel", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Wizard));

        public static readonly RoutedCommand NextCommand = new RoutedCommand("Next", typeof(Wizard));
        public static readonly RoutedCommand BackCommand = new RoutedCommand("Back", typeof(Wizard));
        public static readonly RoutedCommand FinishCommand = new RoutedCommand("Finish", typeof(Wizard));
        public static readonly RoutedCommand CancelCommand = new RoutedCommand("Cancel", typeof(Wizard));

        public Wizard()
        {
            // Next and Back are enabled only when a next or previous page exists, whereas the
            // toolkit's Wizard also consults the current page's CanSelectNextPage and
            // CanSelectPreviousPage.
            CommandBindings.Add(new CommandBinding(NextCommand, (s, e) => GoNext(), (s, e) => e.CanExecute = GetNext() != null));
            CommandBindings.Add(new CommandBinding(BackCommand, (s, e) => GoBack(), (s, e) => e.CanExecute = GetPrevious() != null));
            // Finish and Cancel only raise their events in this stub. The toolkit's Wizard also
            // closes the window holding it when FinishButtonClosesWindow or
            // CancelButtonClosesWindow is true, which is their default.
            CommandBindings.Add(new CommandBinding(FinishCommand, (s, e) => RaiseEvent(new CancelRoutedEventArgs(FinishEvent, this))));
            CommandBindings.Add(new CommandBinding(CancelCommand, (s, e) => RaiseEvent(new RoutedEventArgs(CancelEvent, this))));
            Template = CreateDefaultTemplate();
        }

        public event CancelRoutedEventHandler Next
        {
            add => AddHandler(NextEvent, value);
            remove => RemoveHandler(NextEvent, value);
        }

        public event CancelRoutedEventHandler Previous
        {
            add => AddHandler(PreviousEvent, value);
            remove => RemoveHandler(PreviousEvent, value);
        }

        public event CancelRoutedEventHandler Finish
        {
            add => AddHandler(FinishEvent, value);
            remove => RemoveHandler(FinishEvent, value);
        }

        public event RoutedEventHandler Cancel
        {
            add => AddHandler(CancelEvent, value);
            remove => RemoveHandler(CancelEvent, value);
        }

        public WizardPage CurrentPage
        {
            get => (WizardPage)GetValue(CurrentPageProperty);
            set => SetValue(CurrentPageProperty, value);
        }

        /// <summary>Raises Next, then (unless a handler cancels) moves to the page after the current one.</summary>
        public void GoNext()
        {
            var args = new CancelRoutedEventArgs(NextEvent, this);
            RaiseEvent(args);
            var next = GetNext();
            if (!args.Cancel && next != null)
            {
                CurrentPage = next;
            }
        }

        /// <summary>Raises Previous, then (unless a handler cancels) moves to the page before the current one.</summary>
        public void GoBack()
        {
            var args = new CancelRoutedEventArgs(PreviousEvent, this);
            RaiseEvent(args);
            var previous = GetPrevious();
            if (!args.Cancel && previous != null)
            {
                CurrentPage = previous;
            }
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is WizardPage;

        protected override DependencyObject GetContainerForItemOverride() => new WizardPage();

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (CurrentPage == null || !Items.Contains(CurrentPage))
            {
                CurrentPage = Items.OfType<WizardPage>().FirstOrDefault();
            }
            else
            {
                OnCurrentPageChanged(this, new DependencyPropertyChangedEventArgs(CurrentPageProperty, null, CurrentPage));
            }
        }

        /// <summary>Only the current page is shown.</summary>
        private static void OnCurrentPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            foreach (var page in ((Wizard)d).Items.OfType<WizardPage>())
            {
                page.Visibility = ReferenceEquals(page, e.NewValue) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private static ControlTemplate CreateDefaultTemplate()
        {
            var root = new FrameworkElementFactory(typeof(DockPanel));
            var buttons = new FrameworkElementFactory(typeof(StackPanel));
            buttons.SetValue(DockPanel.DockProperty, Dock.Bottom);
            buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            buttons.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            foreach (var (text, command) in new[] { ("< Back", BackCommand), ("Next >", NextCommand), ("Finish", FinishCommand), ("Cancel", CancelCommand) })
            {
                var button = new FrameworkElementFactory(typeof(Button));
                button.SetValue(ContentControl.ContentProperty, text);
                button.SetValue(ButtonBase.CommandProperty, command);
                button.SetValue(MarginProperty, new Thickness(4));
                buttons.AppendChild(button);
            }

            root.AppendChild(buttons);
            root.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            return new ControlTemplate(typeof(Wizard)) { VisualTree = root };
        }

        private WizardPage GetNext()
        {
            var current = CurrentPage;
            if (current == null)
            {
                return Items.OfType<WizardPage>().FirstOrDefault();
            }

            return current.NextPage ?? Items.OfType<WizardPage>().SkipWhile(p => !ReferenceEquals(p, current)).Skip(1).FirstOrDefault();
        }

        private WizardPage GetPrevious()
        {
            var current = CurrentPage;
            if (current == null)
            {
                return null;
            }

            return current.PreviousPage ?? Items.OfType<WizardPage>().TakeWhile(p => !ReferenceEquals(p, current)).LastOrDefault();
        }
    }
}
