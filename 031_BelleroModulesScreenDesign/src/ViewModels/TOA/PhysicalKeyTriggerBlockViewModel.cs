/*
 * Physical-key trigger block offering every PhysicalKeyGestureTypes value and the shared key table
 * as choices. The selected gesture and key are read from and written to the wrapped
 * PhysicalKeyTriggerToken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class PhysicalKeyTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        public PhysicalKeyTriggerBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public IEnumerable PhysicalKeyGestureTypes
        {
            // A new array is built on every read, ordered by the enum's underlying values.
            get { return Enum.GetValues(typeof(PhysicalKeyGestureTypes)); }
        }

        public IDictionary<string, PhysicalKeyTypes> PhysicalKeyTypes
        {
            // The shared table is returned as is; each string key maps to the PhysicalKeyTypes
            // value that SelectedKey stores.
            get { return OperationItemsLists.PhysicalKeyTable; }
        }

        public PhysicalKeyGestureTypes SelectedGesture
        {
            get { return Model.SelectedGesture; }
            set { Model.SelectedGesture = value; }
        }

        public PhysicalKeyTypes SelectedKey
        {
            get { return Model.SelectedKey; }
            set { Model.SelectedKey = value; }
        }

        private PhysicalKeyTriggerToken Model
        {
            get { return GetModel<PhysicalKeyTriggerToken>(); }
        }
    }
}
