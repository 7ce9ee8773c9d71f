/*
 * Code-behind for the inspector view: it installs the shared property item command bindings and,
 * whenever the data context is a PropertyInspectorViewModel, listens for its RequestColumnResize
 * event to reapply the properties control's column sizes. Both steps rerun on every data context
 * change, and the handler moves from the old view model to the new one.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Bellero.Core;
using Bellero.Core.Controls;
using Bellero.Modules.PropertyInspector.ViewModels;

namespace Bellero.Modules.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for PropertyInspectorView.xaml
    /// </summary>
    public partial class PropertyInspectorView : ScreenSpecificView
    {
        public PropertyInspectorView()
        {
            InitializeComponent();

            DataContextChanged += OnDataContextChanged;

            ApplyCommandBindings();
            // Hooks a DataContext that is already set when the constructor runs.
            HookEvents(null, DataContext);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ApplyCommandBindings();
            HookEvents(e.OldValue, e.NewValue);
        }

        private void ApplyCommandBindings()
        {
            // Clearing first keeps repeated calls from stacking duplicate bindings, and also drops
            // any other bindings on this view.
            CommandBindings.Clear();
            foreach (CommandBinding commandBinding in PropertyItemCommands.GetCommandBindings())
            {
                CommandBindings.Add(commandBinding);
            }
        }

        private void HookEvents(object oldContext, object newContext)
        {
            if (oldContext is PropertyInspectorViewModel oldContextVm)
            {
                oldContextVm.RequestColumnResize -= OnRequestColumnResize;
            }

            if (newContext is PropertyInspectorViewModel newContextVm)
            {
                // Removing before adding keeps a single subscription even if the same view model
                // is hooked twice.
                newContextVm.RequestColumnResize -= OnRequestColumnResize;
                newContextVm.RequestColumnResize += OnRequestColumnResize;
            }
        }

        private void OnRequestColumnResize(object sender, EventArgs e)
        {
            // Queued at Loaded priority, so the resize runs after pending higher-priority layout
            // and render work instead of inside the event.
            Dispatcher.InvokeAsync(PropertiesControl.ApplyColumnSizes, DispatcherPriority.Loaded);
        }
    }
}
