using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Assignment Operator Block ViewModel
    /// </summary>
    public class AssignmentOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Gets the block width
        /// </summary>
        public int BlockWidth
        {
            get
            {
                // The block is 100 wider than its canvas, e.g. canvas 200 gives block 300.
                return CanvasWidth + 100;
            }
        }

        /// <summary>
        /// Gets or sets the canvas width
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
        /// Options are shared statically from the token type, so every instance binds to the same
        /// list.
        /// </summary>
        public IEnumerable<OperatorNames> OperatorNames
        {
            get
            {
                return AssignmentOperatorToken.OperatorNames;
            }
        }

        /// <summary>
        /// Gets the operator x
        /// </summary>
        public int OperatorX
        {
            get
            {
                // The operator sits 12 right of the canvas edge, e.g. canvas 200 places it at 212.
                return CanvasWidth + 12;
            }
        }

        public OperatorNames SelectedOperatorName
        {
            get
            {
                return this.Model.SelectedOperatorName;
            }

            set
            {
                this.Model.SelectedOperatorName = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected option on <see cref="WhenOvers" />
        /// </summary>
        public WhenOver SelectedWhenOver
        {
            get
            {
                return this.Model.SelectedWhenOver;
            }

            set
            {
                this.Model.SelectedWhenOver = value;
            }
        }

        /// <summary>
        /// Gets the list of types that represents the options for WhenOver.
        /// </summary>
        public IEnumerable<WhenOver> WhenOvers
        {
            get
            {
                return AssignmentOperatorToken.WhenOvers;
            }
        }

        private AssignmentOperatorToken Model
        {
            get
            {
                return GetModel<AssignmentOperatorToken>();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignmentOperatorBlockViewModel" /> class.
        /// </summary>
        /// <param name="token">The model.</param>
        public AssignmentOperatorBlockViewModel(AbstractToken token)
            : base(token)
        {
        }
    }
}
