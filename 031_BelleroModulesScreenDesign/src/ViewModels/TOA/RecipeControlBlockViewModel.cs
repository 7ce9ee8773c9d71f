using System.Linq;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Extensions;
using System.Collections.Generic;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// The block for recipe controls; the field names it offers are fixed in a static list.
    /// </summary>
    public class RecipeControlBlockViewModel : AbstractVariableBlockViewModel<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>
    {
        /// <summary>
        /// field collection
        /// </summary>
        private static IList<string> fieldList;
        /// <summary>
        /// static constructor
        /// </summary>
        static RecipeControlBlockViewModel()
        {
            // The same fixed list of four names is shared by every instance of this block.
            fieldList = new List<string>() { "FamilyID", "GroupID", "RecipeID", "Status" };
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public RecipeControlBlockViewModel(AbstractToken token) : base(token)
        {
            // Fixes Target to "RecipeControls[1]" as soon as the block is created.
            SetSelectedNumber();
        }

		/// <summary>
        /// field list
		/// </summary>
		public IList<string> RecipeControlFieldList => fieldList;

        /// <summary>
        /// Selected number(1,2,3...)
        /// </summary>
        public int SelectedNumber
        {
            // Always 1, which matches the fixed index that SetSelectedNumber writes.
            get { return GetSelectedNumber(); }
            set
            {
                // The value passed in is ignored, and Target is set back to "RecipeControls[1]".
                SetSelectedNumber();
            }
        }

        /// <summary>
        /// Selected property
        /// </summary>
        public string SelectedProperty
        {
            get { return Model.Property; }
            set { Model.Property = value; }
        }
        /// <summary>
        /// Value
        /// </summary>
        public override string Value { get; set; }

        /// <summary>
        /// Get the selected number from model
        /// </summary>
        /// <returns>Number</returns>
        private int GetSelectedNumber()
        {
            // A fixed value; the model is not read.
            return 1;
        }

        /// <summary>
        /// Set the selected number to Model
        /// </summary>
        private void SetSelectedNumber()
        {
            // The index is always 1, whatever number was chosen.
            this.Model.Target = "RecipeControls[1]";
        }
    }
}
