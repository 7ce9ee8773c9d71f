/*
 * Backs the cast expression block. It offers the cast types from CastExpressionToken and stores
 * the chosen type name on the token, with no validation or notification here.
 */
using System.Collections;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class CastExpressionBlockViewModel : AbstractActionBlockViewModel
    {
        #region Constructors

        public CastExpressionBlockViewModel(AbstractToken token) : base(token)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The list is static on the token type, so every cast block offers the same choices.
        /// </summary>
        public IEnumerable CastTypes => CastExpressionToken.CastTypes;

        /// <summary>
        /// Gets or sets the current selected type for the cast expression.
        /// </summary>
        public string SelectedCastType
        {
            get { return Model.SelectedCastType; }
            set { Model.SelectedCastType = value; }
        }

        #endregion

        #region Private Properties

        private CastExpressionToken Model => GetModel<CastExpressionToken>();

        #endregion
    }
}
