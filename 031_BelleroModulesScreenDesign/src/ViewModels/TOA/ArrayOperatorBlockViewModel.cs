using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class ArrayOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        #region Constructors

        public ArrayOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets whether its "Get/Set at the same time".
        /// <para>
        /// Calculation result: Null/False
        /// </para>
        /// </summary>
        public bool IsAll
        {
            // Passes straight through to the token; the token holds the state.
            get { return Model.IsAll; }
            set { Model.IsAll = value; }
        }

        /// <summary>
        /// Gets or sets the length of the Array.
        /// <para>
        /// Calculation result: Null/False
        /// </para>
        /// </summary>
        public int Length
        {
            // Stored as given; no range check is made here, so zero or negative lengths reach the
            // token unchanged.
            get { return Model.Length; }
            set { Model.Length = value; }
        }

        /// <summary>
        /// Gets the all of array operations.
        /// </summary>
        public IEnumerable Operations => System.Enum.GetValues(typeof(ArrayOperations));

        /// <summary>
        /// Gets or sets the current selected operation for the array.
        /// </summary>
        public ArrayOperations SelectedOperation
        {
            get { return Model.SelectedOperation; }
            set { Model.SelectedOperation = value; }
        }

        #endregion

        #region Private Properties

        private ArrayOperatorToken Model => GetModel<ArrayOperatorToken>();

        #endregion
    }
}
