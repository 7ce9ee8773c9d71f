using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Bellero.Common.AttachCommandBehavior;
using Xceed.Wpf.DataGrid;

namespace Bellero.Modules.LanguageTable
{
	/// <summary>
	/// Class for creating dataGrid cell
	/// </summary>
	[Utilities.CoverageExcludeAttribute]
	public sealed class TemplateCreator
	{
		/// <summary>
		/// Static factory only; it is never instantiated.
		/// </summary>
		private TemplateCreator() { }

		/// <summary>
		///     Creates cell for LanguageTable list table templates
		/// </summary>
		/// <param name="regionName">Region Name</param>
		/// <param name="regionId">Region Id</param>
		public static DataTemplate CreateTextBoxCellContentTemplate ( string regionName, int regionId )
		{
			// Define the DataTemplate and specify the type of object it is for.
			var template = new DataTemplate ();

			// Create a factory for a DataTemplate.
			var factory = new FrameworkElementFactory ( typeof ( System.Windows.Controls.TextBox ) );

			// Add the DataTemplate to the visual tree of the factory... 
			// you set templates to CellContentTemplate, CellEditTemplate or MouseOverTemplate from here.
			template.VisualTree = factory;

			//Set the binding for the TextBox DataContext property.
			factory.SetBinding ( FrameworkElement.DataContextProperty, GetDataContextBindingForRegionValue () );

			//// Set the binding for the TextBox Text property.
			factory.SetBinding ( TextBox.TextProperty, GetTextBindingForRegionValue ( regionName, regionId ) );

			//// Set the wrapping.
             factory.SetValue ( TextBox.TextWrappingProperty, TextWrapping.NoWrap );

			// Attach the command behavior to LostKeyboardFocus
			factory.SetValue ( CommandBehavior.EventProperty, "LostKeyboardFocus" );

			// The fixed height of 25 keeps one visible line, although Alt+Enter can add more
			// lines.
			factory.SetValue ( FrameworkElement.HeightProperty,25.0);

			// Clearing Style keeps the TextBox from taking an implicit style from the grid or
			// theme.
			factory.SetValue ( FrameworkElement.StyleProperty, null );

			// For multilibe text

			factory.SetValue ( AttachedBehaviorClass.AltEnterDependencyProperty, true );
			
			// Return the cell factory for CellContentTemplate
			return template;
		}

		/// <summary>
		///     Create binding for the cell text
		/// </summary>
		/// <param name="regionName">Region Name</param>
		/// <param name="regionId">Region Id</param>
		public static Binding GetTextBindingForRegionValue ( string regionName, int regionId )
		{
			// Binding
			var settingBinding = new Binding
			                     {
				                     Path = new PropertyPath ( "Item[(0)]", Convert.ToInt32 ( regionId ) ),
				                     FallbackValue = "[Empty]",
				                     Mode = BindingMode.TwoWay
			                     };
			// The stray semicolon is an empty statement and has no effect.
			;

			// The path parameter is the language id, so each column indexes the row's Item by its
			// own regionId; regionName is not used. If the index cannot be resolved, "[Empty]" is
			// shown.
			return settingBinding;
		}

		/// <summary>
		///    Create Context binding for the cell 
		/// </summary>
		public static Binding GetDataContextBindingForRegionValue ()
		{
			// Binding
			var settingBinding = new Binding
			                     {
				                     // Bind to a source
				                     RelativeSource = new RelativeSource ( RelativeSourceMode.FindAncestor, typeof ( DataRow ), 1 ),
                                     Path = new PropertyPath ("DataContext")
			                     };
			// The DataContext is taken from the nearest Xceed DataRow, so the text path resolves
			// against the row item and not against the cell.
			;

			return settingBinding;
		}

		/// <summary>
		///     Create CommandBehaviorBinding binding for the cell 
		/// </summary>
		public static Binding GetCommandBehaviorBindingForRecipeValue ()
		{
			// Binding
			var settingBinding = new Binding
			                     {
				                     RelativeSource = new RelativeSource ( RelativeSourceMode.FindAncestor, typeof ( DataGridControl ), 1 ),
				                     Path = new PropertyPath ( "DataContext.Commands.LanguageTextChangeCommand" )
			                     };

			// Resolves LanguageTextChangeCommand from the DataContext of the nearest
			// DataGridControl, so it is shared by every cell.
			return settingBinding;
		}

		/// <summary>
		///     Create Tag binding for the cell 
		/// </summary>
		public static Binding GetTagBindingForRegionName ( string regionName )
		{
			// Binding
			var settingBinding = new Binding
			                     {
				                     Path = new PropertyPath ( "Text" ),
				                     FallbackValue = "<Empty>",
				                     Mode = BindingMode.OneWay
			                     };

			// Binds the element's own Text one way; regionName is not used, and "<Empty>" is shown
			// when the binding fails.
			return settingBinding;
		}

		/// <summary>
		///     Create multiBinding binding for the cell 
		/// </summary>
		public static MultiBinding GetMultipleBindingCommandParameter ()
		{
			// Binding
			var multiBinding = new MultiBinding
			                   {
				                   Bindings =
				                   {
					                   new Binding ( "DataContext" )
					                   {
						                   // All three parts bind to the element itself, so the
						                   // converter receives its DataContext, Text and Tag in
						                   // that order.
						                   RelativeSource = new RelativeSource ( RelativeSourceMode.Self )
					                   },
					                   new Binding ( "Text" )
					                   {
						                   RelativeSource = new RelativeSource ( RelativeSourceMode.Self )
					                   },
					                   new Binding ( "Tag" )
					                   {
						                   RelativeSource = new RelativeSource ( RelativeSourceMode.Self )
					                   }
				                   },
				                   NotifyOnSourceUpdated = true
			                   }
                              // No converter is set here; one must be added before this
                              // MultiBinding can produce a single value.
                              ;

			return multiBinding;
		}
	}
}
