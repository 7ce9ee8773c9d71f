using System;
using System.Collections; 

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// RecipeOperator ViewModel    
    /// </summary>
    public class RecipeOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RecipeOperatorBlockViewModel(AbstractToken token) : base(token) { }

        /// <summary>
        /// Contents
        /// </summary>
        public IEnumerable Contents
        {
            get { return Enum.GetValues(typeof(RecipeContents)); }
        }

        /// <summary>
        /// whether to show the recipe's elements
        /// </summary>
        public bool ContentsVisibility
        {
            get
            {
                // The contents selector is shown only for Delete.
                return SelectedOperation == RecipeOperations.Delete;
            }
        }

        /// <summary>
        /// Operations
        /// </summary>
        public IEnumerable Operations
        {
            // Every RecipeOperations value is offered, in declaration order.
            get { return Enum.GetValues(typeof(RecipeOperations)); }
        }

        /// <summary>
        /// Selected content
        /// </summary>
        public RecipeContents SelectedContent
        {
            get { return Model.SelectedContent; }
            set { Model.SelectedContent = value; }
        }

        /// <summary>
        /// Selected operation
        /// </summary>
        public RecipeOperations SelectedOperation
        {
            get { return Model.SelectedOperation; }
            set
            {
                Model.SelectedOperation = value;
                // ContentsVisibility is computed from SelectedOperation, so it is raised here as
                // well.
                OnPropertyChanged(() => ContentsVisibility);
            }
        }

        /// <summary>
        /// Model
        /// </summary>
        private RecipeOperatorToken Model
        {
            get { return this.GetModel<RecipeOperatorToken>(); }
        }

        /// <summary>
        /// Token property changed handler
        /// </summary>
        protected override void OnTokenPropertyChangedInternal(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes made on the token directly, not through this setter, also refresh whether
            // the contents are visible.
            if (e.PropertyName == "SelectedOperation")
                OnPropertyChanged("ContentsVisibility");
        }
    }
}
