/*
 * Backs the alarm-status-change trigger block. It offers the category and condition choices and
 * passes the user's selections straight through to the AlarmStatusChangeTriggerToken, which holds
 * the state. No change notification is raised here.
 */
using System;
using System.Collections;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class AlarmStatusChangeTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        #region Constructors
        public AlarmStatusChangeTriggerBlockViewModel(AbstractToken token) : base(token)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Every AlarmType member is offered, ordered by its underlying value as Enum.GetValues
        /// returns them, and a new array is built on each read.
        /// </summary>
        public IEnumerable AlarmCategory => Enum.GetValues(typeof(AlarmType));

        public IEnumerable Conditions => DomainLayer.Helpers.OperationItemsLists.AlarmStatusConditions;

        public AlarmType SelectedCategory
        {
            get { return Model.SelectedCategory; }
            set { Model.SelectedCategory = value; }
        }

        public string SelectedCondition
        {
            get { return Model.SelectedCondition; }
            set { Model.SelectedCondition = value; }
        }
        #endregion

        #region Private Properties

        private AlarmStatusChangeTriggerToken Model => GetModel<AlarmStatusChangeTriggerToken>();

        #endregion
    }
}
