using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Compound Statements Block ViewModel.
    /// </summary>
    public class CompoundStatementsBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Gets a value indicating whether IsValid
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Validity follows the token's error state instead of the base default of always
                // true.
                return !this.Model.HasError;
            }
        }

        /// <summary>
        /// Gets LuaStatements.
        /// </summary>
        public string LuaStatements
        {
            get
            {
                return this.Model.LuaStatements;
            }
        }

        /// <summary>
        /// Gets or sets Statements
        /// </summary>
        public string Statements
        {
            get
            {
                return this.Model.Statements;
            }

            set
            {
                this.Model.Statements = value;
                // Both values are derived from Statements, so bindings are told to refresh them
                // after every set.
                OnPropertyChanged(() => this.LuaStatements);
                OnPropertyChanged(() => this.IsValid);
            }
        }

        /// <summary>
        /// Gets the model
        /// </summary>
        private CompoundStatementsToken Model
        {
            get
            {
                return this.GetModel<CompoundStatementsToken>();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompoundStatementsBlockViewModel" /> class.
        /// </summary>
        /// <param name="token">The model.</param>
        public CompoundStatementsBlockViewModel(AbstractToken token)
            : base(token)
        {
            // Statements are rebuilt from the token before the first binding reads them.
            this.Model.UpdateStatements();
            OnPropertyChanged(() => this.Statements);
        }
    }
}
