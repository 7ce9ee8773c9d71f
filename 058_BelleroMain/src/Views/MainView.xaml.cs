/*
 * Code-behind for the main view. It exposes the XAML-named docking manager through a dependency
 * property and satisfies the IView DataContext contract by forwarding to the control's own
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Main.Views
{
    public partial class MainView : UserControl, IView
    {
        /// <summary>
        /// docking manager property
        /// </summary>
        public static readonly DependencyProperty DockingManagerProperty =
            DependencyProperty.Register("DockingManager",
                typeof(Xceed.Wpf.AvalonDock.DockingManager), typeof(MainView),
                new PropertyMetadata(null));

        public MainView()
        {
            InitializeComponent();
            // The named element exists only after InitializeComponent, so the assignment must come
            // after that call.
            DockingManager = _dockingManager;
            
        }

        /// <summary>
        /// docking manager property
        /// </summary>
        public Xceed.Wpf.AvalonDock.DockingManager DockingManager
        {
            get
            {
                return (Xceed.Wpf.AvalonDock.DockingManager)GetValue(DockingManagerProperty);
            }
            set
            {
                SetValue(DockingManagerProperty, value);
            }
        }

        /// <summary>
        /// The explicit interface member forwards to the inherited DataContext, so values set
        /// through IView reach the WPF bindings.
        /// </summary>
        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
