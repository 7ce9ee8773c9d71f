namespace Bellero.Modules.Variables.Views.Selectors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Bellero.Infrastructure.Defines;
    using Bellero.Modules.Variables.Interfaces;
    using Bellero.Modules.Variables.ViewModels;

    /// <summary>
    /// Main variables table template selector
    /// </summary>
    public class VariablesTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets data template for all symbol
        /// </summary>
        public DataTemplate AllSymbolDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets data template for array folder 
        /// </summary>
        public DataTemplate ArrayDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets data template for structure folder 
        /// </summary>
        public DataTemplate StructureDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets data template for symboltable
        /// </summary>
        public DataTemplate SymbolDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template for usertype
        /// </summary>
        public DataTemplate UserDefinedDataTypeDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets data template for variables table
        /// </summary>
        public DataTemplate VariablesDataTemplate { get; set; }

        /// <summary>
        /// An item that is not an IVariablesTabViewModel gets no template. An unlisted ItemType
        /// falls back to the variables table template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(!(item is IVariablesTabViewModel variablesTabViewModel))
            {
                return null;
            }

            switch (variablesTabViewModel.ItemType)
            {
                case VariableUniverseItems.VariableTable:
                    return this.VariablesDataTemplate;
                case VariableUniverseItems.UserType:
                    return this.UserDefinedDataTypeDataTemplate;
                case VariableUniverseItems.AllSymbolsTable:
                    return this.AllSymbolDataTemplate;
                case VariableUniverseItems.Structure:
                    return this.StructureDataTemplate;
                case VariableUniverseItems.Array:
                    return this.ArrayDataTemplate;
                case VariableUniverseItems.SymbolTable:
                    return this.SymbolDataTemplate;
                default:
                    return this.VariablesDataTemplate;
            }
        }
    }
}
