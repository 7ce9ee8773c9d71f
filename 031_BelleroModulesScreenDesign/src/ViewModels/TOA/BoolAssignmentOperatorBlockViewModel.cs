using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Bool Assignment Operator Block ViewModel.
    /// </summary>
    public sealed class BoolAssignmentOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Gets or sets the CanvasWidth
        /// </summary>
        public int CanvasWidth
        {
            get
            {
                return Model.CanvasWidth;
            }

            set
            {
                Model.CanvasWidth = value;
            }
        }

        /// <summary>
        /// Gets the list of types that represents the options for Operators
        /// </summary>
        public IEnumerable<BoolOperatorTypes> Operators
        {
            get
            {
                // Shared static options from the token type, the same list for every instance.
                return BoolAssignmentOperatorToken.Operators;
            }
        }

        /// <summary>
        /// Gets or sets the selected option on <see cref="Operators" />
        /// </summary>
        public BoolOperatorTypes SelectedOperatorType
        {
            get
            {
                return Model.SelectedOperatorType;
            }

            set
            {
                Model.SelectedOperatorType = value;
            }
        }

        /// <summary>
        /// Gets the Model.
        /// </summary>
        private BoolAssignmentOperatorToken Model
        {
            get
            {
                return GetModel<BoolAssignmentOperatorToken>();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolAssignmentOperatorBlockViewModel" /> class.
        /// </summary>
        /// <param name="token">The model.</param>
        public BoolAssignmentOperatorBlockViewModel(AbstractToken token)
            : base(token)
        {
        }
    }
}
