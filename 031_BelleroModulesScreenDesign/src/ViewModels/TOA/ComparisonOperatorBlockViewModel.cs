/*
 * Backs the comparison operator block. The view shows operators as symbols, while the
 * ComparisonOperatorToken stores them as ComparisonType values.
 * OperationItemsLists.ComparisonTable maps each symbol to a type. SymbolToType looks a symbol up
 * by key, and TypeToSymbol searches by value. The two convert in each direction at the getter and
 * setter of SelectedOperatorType.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    ///     view model for comparison operator.
    /// </summary>
    public class ComparisonOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        #region Constructors
        public ComparisonOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the comparison operator types.
        /// </summary>
        public IEnumerable<string> OperatorTypes => OperationItemsLists.ComparisonTable.Select(x => x.Key).ToArray();

        /// <summary>
        ///     Selected operator type.
        /// </summary>
        public string SelectedOperatorType
        {
            // The getter converts the stored type to its symbol and the setter converts back, so
            // the view works only with table keys.
            get { return TypeToSymbol(Model.SelectedOperatorType); }
            set { Model.SelectedOperatorType = SymbolToType(value); }
        }

        #endregion

        #region Private Properties

        private ComparisonOperatorToken Model => GetModel<ComparisonOperatorToken>();

        #endregion

        #region Public methods

        public static ComparisonType SymbolToType(string type)
        {
            // An unknown or empty symbol falls back to Equal rather than throwing.
            if (!OperationItemsLists.ComparisonTable.ContainsKey(type))
            {
                return ComparisonType.Equal;
            }

            // Reached only for a key the table contains, so the indexer cannot fail here.
            return OperationItemsLists.ComparisonTable[type];
        }

        public static string TypeToSymbol(ComparisonType type)
        {
            // Returns the first symbol whose value matches the type. If no entry matches,
            // FirstOrDefault yields a default pair and the result is null.
            return OperationItemsLists.ComparisonTable.FirstOrDefault(x => x.Value == type).Key;
        }

        #endregion
    }
}
