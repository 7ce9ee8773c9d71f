namespace Bellero.Infrastructure.DependencyProperties
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// Defines the <see cref="AttachedProperties" />.
    /// </summary>
    public class AttachedProperties : UserControl
    {
        /// <summary>
        /// The ContextProperty,
        /// With this property, for the Shell Regions to change the Content to the view, according to the domain context.
        /// </summary>
        public static readonly DependencyProperty ContextProperty =
            DependencyProperty.RegisterAttached(
                "Context",
                typeof(object),
                typeof(AttachedProperties),
                new PropertyMetadata(
                    null,
                    OnContextChanged));

        /// <summary>
        /// Defines the VirtualSelectionItemsCountProperty.
        /// </summary>
        public static readonly DependencyProperty VirtualSelectionItemsCountProperty =
            DependencyProperty.RegisterAttached(
                "VirtualSelectionItemsCount",
                typeof(int),
                typeof(AttachedProperties),
                new FrameworkPropertyMetadata(
                    default(int),
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions
                        .BindsTwoWayByDefault,
                    null,
                    null,
                    false,
                    UpdateSourceTrigger.PropertyChanged));

        /// <summary>
        /// When the Context is changed by other view, publish the ContextChangedEvent and update view
        /// The view resolve is by UnityContainer
        /// </summary>
        /// <param name="targetLocation"> targetLocation refers to the view to be democatived. </param>
        /// <param name="e"> provides for event data.</param>
        private static void OnContextChanged(DependencyObject targetLocation, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the context (null) leaves the current content in place; nothing is
            // published and the view is not swapped.
            if (e.NewValue == null)
            {
                return;
            }

            var original = targetLocation as ContentControl;
            // Both the container and the aggregator can be null here; in that case nothing is
            // published and the content never changes, without any error.
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            var eventMaster = container?.Resolve<IEventAggregator>();

            // If the newValue is a IDocument instance, we consider it is a document switch which means
            // the UI confected to the domain will change only when to another document.
            var documentId = string.Empty;
            // Only an IDocument supplies a document id; any other context is published with an
            // empty id, so receivers can tell a document switch from other context changes.
            if (e.NewValue is IDocument newDocument)
            {
                documentId = newDocument.Id;
            }

            // The event carries a callback rather than a view, so the subscriber picks the view
            // type and this method only resolves and places it. If no subscriber invokes the
            // callback, the content stays as it was.
            eventMaster?.GetEvent<ContextChangedEvent>().Publish(new ContextChangedEventArgs(
                e.NewValue.ToString(),
                documentId,
                (viewType) =>
                {
                    // Resolve by name returns a new instance per call unless the type was
                    // registered otherwise, so each callback may replace the content with a fresh
                    // view.
                    var view = container?.Resolve<object>(viewType);
                    // The callback is built for any target, but only a ContentControl can show the
                    // resolved view; on other elements it resolves and then discards it.
                    if (original != null)
                    {
                        {
                            original.Content = view;
                        }
                    }
                }));
        }

        #region Properties

        /// <summary>
        /// Here is a fake working method because the UserControl need a code behind,
        /// In fact the properties will all used in XAML.
        /// </summary>
        /// <param name="obj"> Param is target DependencyObject. </param>
        /// <returns> Returns the context. </returns>
        public static object GetContext(DependencyObject obj)
        {
            return obj.GetValue(ContextProperty);
        }

        /// <summary>
        /// Here is a fake working method because the UserControl need a code behind,
        /// In fact the properties will all used in XAML.
        /// </summary>
        /// <param name="obj"> Param is target DependencyObject. </param>
        /// <returns> Returns the virtual selection items count. </returns>
        public static int GetVirtualSelectionItemsCount(DependencyObject obj)
        {
            // The cast holds because the property is registered as int;
            // SetVirtualSelectionItemsCount takes object, so a non-int value fails there, at
            // SetValue, rather than here.
            return (int)obj.GetValue(VirtualSelectionItemsCountProperty);
        }

        /// <summary>
        /// Here is a fake working method because the UserControl need a code behind,
        /// In fact the properties will all used in XAML.
        /// </summary>
        /// <param name="obj"> Param is target DependencyObject. </param>
        /// <param name="value"> Param is context value. </param>
        public static void SetContext(DependencyObject obj, object value)
        {
            obj.SetValue(ContextProperty, value);
        }

        /// <summary>
        /// Here is a fake working method because the UserControl need a code behind,
        /// In fact the properties will all used in XAML.
        /// </summary>
        /// <param name="obj"> Param is target DependencyObject. </param>
        /// <param name="value"> Param is virtual selection items count value. </param>
        public static void SetVirtualSelectionItemsCount(DependencyObject obj, object value)
        {
            obj.SetValue(VirtualSelectionItemsCountProperty, value);
        }

        #endregion
    }
}
