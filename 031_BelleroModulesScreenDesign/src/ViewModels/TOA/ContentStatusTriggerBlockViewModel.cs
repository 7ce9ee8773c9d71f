using System;
using System.Collections;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

using Bellero.DomainLayer.Interface;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// Content status change view
    /// </summary>
    public class ContentStatusTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ContentStatusTriggerBlockViewModel(AbstractToken token) : base(token) { }

        /// <summary>
        /// get condition list 
        /// </summary>
        public IEnumerable Conditions
        {
            // Lists every value of the enum in declaration order, so a value added to
            // PanelConditionTypes shows up in the editor with no change here.
            get { return Enum.GetValues(typeof(PanelConditionTypes)); }
        }

        /// <summary>
        /// Selected condition type
        /// </summary>
        public PanelConditionTypes SelectedCondition
        {
            // Reads and writes go straight to the token, so this view model holds no copy of the
            // selected condition.
            get { return Model.SelectedCondition; }
            set { Model.SelectedCondition = value; }
        }

        /// <summary>
        /// Model
        /// </summary> 
        private ContentStatusTriggerToken Model
        {
            get { return this.GetModel<ContentStatusTriggerToken>(); }
        }

    }
}
