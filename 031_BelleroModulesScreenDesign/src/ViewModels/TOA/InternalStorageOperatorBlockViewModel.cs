/*
 * Internal-storage action block that passes the selected operation through to its
 * InternalStorageOperatorToken. Every InternalStorageOperations value is offered as the choice
 * list.
 */
using System;
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class InternalStorageOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        public InternalStorageOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public InternalStorageOperatorToken Model => GetModel<InternalStorageOperatorToken>();

        public InternalStorageOperations SelectedOperation
        {
            get { return Model.SelectedOperation; }
            set { Model.SelectedOperation = value; }
        }

        /// <summary>
        /// Filled once per instance when the object is built; Enum.GetValues orders the members by
        /// their underlying values.
        /// </summary>
        public IEnumerable InternalStorageList { get; } = Enum.GetValues(typeof(InternalStorageOperations));
    }
}
