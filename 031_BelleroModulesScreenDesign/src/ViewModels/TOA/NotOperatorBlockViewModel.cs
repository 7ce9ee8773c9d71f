/*
 * NOT-operator action block whose selector shows symbols from the shared NotTable while the token
 * stores NotType values. The static helpers convert in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class NotOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        public NotOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public IEnumerable<string> OperatorTypes
        {
            get { return OperationItemsLists.NotTable.Select(x => x.Key).ToArray(); }
        }

        public string SelectedOperatorType
        {
            get { return TypeToSymbol(Model.SelectedOperatorType); }
            set { Model.SelectedOperatorType = SymbolToType(value); }
        }

        /// <summary>
        /// Unknown symbols fall back to NotType.Not, so the setter never fails on text the table
        /// lacks.
        /// </summary>
        public static NotType SymbolToType(string type)
        {
            if (!OperationItemsLists.NotTable.ContainsKey(type))
                return NotType.Not;
            return OperationItemsLists.NotTable[type];
        }

        /// <summary>
        /// Scans the table for the first entry with this value. If none matches, the default pair's
        /// key, null, is returned.
        /// </summary>
        public static string TypeToSymbol(NotType type)
        {
            return OperationItemsLists.NotTable.FirstOrDefault(x => x.Value == type).Key;
        }

        private NotOperatorToken Model
        {
            get { return GetModel<NotOperatorToken>(); }
        }
    }
}
