/*
 * Attaches a boolean property to BlockElement that wires or unwires the element's data bindings to
 * its DataContext whenever the value changes. Setting it true binds the element's items, id,
 * connection points, background, comment fields and resource key to named source properties.
 * Setting it false clears the bindings listed in the false branch and resets the resource target
 * value. Every element reuses the same two static converter instances. A private extension helper
 * builds each Binding from a path, mode, converter and parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Bellero.Modules.ScreenDesign.Scripting.Controls;
using Bellero.Modules.ScreenDesign.Scripting.Converters;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public static class BlockItemBindings
    {
        /// <summary>
        /// The default is false, so no bindings exist until XAML or code sets it true;
        /// OnSetBindingsChanged then runs on each real change of value.
        /// </summary>
        public static readonly DependencyProperty SetBindingsProperty =
            DependencyProperty.RegisterAttached("SetBindings", typeof(bool), typeof(BlockItemBindings), new FrameworkPropertyMetadata(false, OnSetBindingsChanged));
        private static readonly StringToBrushConverter StringToBrushConverter = new StringToBrushConverter();
        private static readonly ConnectionPointConverter ConnectionPointConverter = new ConnectionPointConverter();

        public static bool GetSetBindings(BlockElement element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));
            return (bool) element.GetValue(SetBindingsProperty);
        }

        public static void SetSetBindings(BlockElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));
            element.SetValue(SetBindingsProperty, value);
        }

        private static void OnSetBindingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only BlockElement targets are handled; a change on any other object is ignored.
            if (!(d is BlockElement blockElement))
                return;

            // False detaches the element from its data; ClearBinding on a property that has no
            // binding does nothing.
            if (!(bool)e.NewValue)
            {
                BindingOperations.ClearBinding(blockElement, BlockElement.ItemsSourceProperty);
                BindingOperations.ClearBinding(blockElement, BlockElement.ElementIdProperty);
                BindingOperations.ClearBinding(blockElement, BlockElement.StrokeLineJoinProperty);
                BindingOperations.ClearBinding(blockElement, BlockElement.ShowCommentProperty);
                BindingOperations.ClearBinding(blockElement, BlockElement.CommentProperty);
                BindingOperations.ClearBinding(blockElement, BlockElement.BackgroundProperty);
                BindingOperations.ClearBinding(blockElement, Panel.ZIndexProperty);
                BindingOperations.ClearBinding(blockElement, BlockResourceBinding.KeyProperty);
                // TargetProperty was given as a local value, not a binding, so it is reset with
                // ClearValue rather than ClearBinding.
                blockElement.ClearValue(BlockResourceBinding.TargetPropertyProperty);
            }
            else
            {
                blockElement.SetBinding(BlockElement.ItemsSourceProperty, "PropertyEditors");
                // OneTime reads UniqueId, ConnectionPoints and Label once when the binding
                // resolves and does not follow later changes to those source properties.
                blockElement.SetBinding(BlockElement.ElementIdProperty, "UniqueId", BindingMode.OneTime);
                blockElement.SetBinding(BlockElement.PrimaryPointsProperty, "ConnectionPoints", BindingMode.OneTime, ConnectionPointConverter);
                // The element's Background at the moment of attaching is passed to the converter
                // as its parameter.
                blockElement.SetBinding(BlockElement.BackgroundProperty, "Color", BindingMode.OneWay, StringToBrushConverter, blockElement.Background);
                // TwoWay lets edits to the comment and its visibility on the element flow back to
                // the source object.
                blockElement.SetBinding(BlockElement.CommentProperty, "Comment", BindingMode.TwoWay);
                blockElement.SetBinding(BlockElement.ShowCommentProperty, "ShowComment", BindingMode.TwoWay);
                blockElement.SetBinding(BlockElement.ItemsSourceProperty, "PropertyEditors");
                blockElement.SetBinding(BlockResourceBinding.KeyProperty, "Label", BindingMode.OneTime);
                // Names TextProperty as the target that BlockResourceBinding pairs with the Label
                // key bound above.
                blockElement.SetValue(BlockResourceBinding.TargetPropertyProperty, BlockElement.TextProperty);
            }
        }

        private static void SetBinding(this BlockElement element, DependencyProperty property, string sourceProperty, BindingMode mode = BindingMode.OneWay, IValueConverter converter = null, object parameter = null)
        {
            // With no Source set, the path resolves against the element's DataContext; the
            // defaults give a plain OneWay binding with no converter.
            element.SetBinding(property, new Binding(sourceProperty) { Mode =  mode, Converter = converter, ConverterParameter = parameter });
        }
    }
}
