/*
 * Adapts any identifier type to a message view model. The base Message property is routed through
 * the supplied getter and setter delegates, each called with the stored Identifier, so the message
 * lives wherever those delegates keep it.
 */
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Multilanguage;
using System;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class GenericMessage<T> : AbstractMessageViewModel
    {
        private Func<T, IMessage> getter;
        private Action<T, IMessage> setter;

        /// <summary>
        /// Mind the argument order: the setter (action) comes before the getter (func).
        /// </summary>
        public GenericMessage(IMultiLanguageManager manager, IAlarmService alarmService, T identifier, Action<T, IMessage> action, Func<T, IMessage> func)
            : base(manager, alarmService)
        {
            this.Identifier = identifier;
            this.setter = action;
            this.getter = func;
        }

        public T Identifier { get; private set; }

        protected override IMessage Message
        {
            get
            {
                return this.getter.Invoke(this.Identifier);
            }

            set
            {
                this.setter.Invoke(this.Identifier, value);
            }
        }
    }
}
