/*
 * Logical-condition action block whose selector shows symbols while the token stores
 * LogicalConditionType values. The shared LogicalConditionTable, keyed by symbol, maps between the
 * two in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class LogicalConditionBlockViewModel : AbstractActionBlockViewModel
    {
        public LogicalConditionBlockViewModel(AbstractToken token) : base(token)
        {
        }

        /// <summary>
        /// The symbols follow the table's enumeration order, and a new array is built on every
        /// read.
        /// </summary>
        public IEnumerable<string> OperatorTypes
        {
            get { return OperationItemsLists.LogicalConditionTable.Select(x => x.Key).ToArray(); }
        }

        public string SelectedOperatorType
        {
            get { return TypeToSymbol(Model.SelectedOperatorType); }
            set { Model.SelectedOperatorType = SymbolToType(value); }
        }

        /// <summary>
        /// An unlisted symbol falls back to And instead of throwing, so the setter stores And for
        /// any text the table lacks.
        /// </summary>
        public static LogicalConditionType SymbolToType(string type)
        {
            if (!OperationItemsLists.LogicalConditionTable.ContainsKey(type))
                return LogicalConditionType.And;
            return OperationItemsLists.LogicalConditionTable[type];
        }

        /// <summary>
        /// This is a reverse lookup that scans the table. If no entry holds the value,
        /// FirstOrDefault yields the default pair, whose key is null. If several entries share a
        /// value, the first in enumeration order wins.
        /// </summary>
        public static string TypeToSymbol(LogicalConditionType type)
        {
            return OperationItemsLists.LogicalConditionTable.FirstOrDefault(x => x.Value == type).Key;
        }

        private LogicalConditionOperatorToken Model
        {
            get { return GetModel<LogicalConditionOperatorToken>(); }
        }
    }
}
