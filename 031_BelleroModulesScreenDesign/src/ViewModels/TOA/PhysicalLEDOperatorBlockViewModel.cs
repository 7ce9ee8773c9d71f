/*
 * Physical-LED action block offering every LED and every LED operation as choices. The selected
 * LED and operation are read from and written to the wrapped PhysicalLEDOperatorToken.
 */
using System;
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using PhysicalLEDOperatorToken = Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens.PhysicalLEDOperatorToken;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class PhysicalLEDOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        public PhysicalLEDOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public IEnumerable PhysicalLedOperationTypes
        {
            // Enum.GetValues builds a new array on each read, so the list always holds every
            // member, ordered by underlying value.
            get { return Enum.GetValues(typeof(PhysicalLedOperations)); }
        }

        public IEnumerable PhysicalLedTypes
        {
            // This list is built the same way for PhysicalLedTypes and feeds the choices for
            // SelectedLed.
            get { return Enum.GetValues(typeof(PhysicalLedTypes)); }
        }

        public PhysicalLedTypes SelectedLed
        {
            get { return Model.SelectedLed; }
            set { Model.SelectedLed = value; }
        }

        public PhysicalLedOperations SelectedOperation
        {
            get { return Model.SelectedOperation; }
            set { Model.SelectedOperation = value; }
        }

        private PhysicalLEDOperatorToken Model
        {
            get { return GetModel<PhysicalLEDOperatorToken>(); }
        }
    }
}
