using System.ComponentModel;
using System.Windows.Input;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Microsoft.Practices.Prism.Commands;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Abstract Base class for Variable Getter and Setter Block ViewModels.
    /// </summary>
    /// <typeparam name="T1">The type on the parent.</typeparam>
    /// <typeparam name="T2">The second type argument of the variable token.</typeparam>
    public abstract class AbstractVariableBlockViewModel<T1, T2> : AbstractActionBlockViewModel
        where T1 : IEventSubscribeBase
        where T2 : IEventSubscribeBase
    {
        /// <summary>
        /// Cached display text for target and property; subclasses read it, and it is rebuilt on
        /// every token change.
        /// </summary>
        protected string stringValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractVariableBlockViewModel{T1, T2}" /> class.
        /// </summary>
        /// <param name="token">The variable token.</param>
        public AbstractVariableBlockViewModel(AbstractToken token)
            : base(token)
        {
            // Filled before any change event, so Value has something to show right after
            // construction.
            this.stringValue = this.Model.GetTargetAndPropertyString();
            this.UpdateBindingTarget = new DelegateCommand<object>(this.UpdateBinding);
        }

        /// <summary>
        /// Gets or sets the UpdateBindingTarget command
        /// </summary>
        public ICommand UpdateBindingTarget { get; set; }

        /// <summary>
        /// Gets or sets Property
        /// </summary>
        public string Property
        {
            get
            {
                return this.Model.Property;
            }

            set
            {
                this.Model.Property = value;
            }
        }

        /// <summary>
        /// Gets or sets Target
        /// </summary>
        public string Target
        {
            get
            {
                return this.Model.Target;
            }

            set
            {
                this.Model.Target = value;
            }
        }

        /// <summary>
        /// Gets or sets Value
        /// </summary>
        public abstract string Value
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the model for this ViewModel.
        /// </summary>
        protected VariableToken<T1, T2> Model
        {
            get
            {
                return this.GetModel<VariableToken<T1, T2>>();
            }
        }

        /// <summary>
        /// Method that is invoked when an property changes in the Model.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="e">Event Arguments.</param>
        protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            // Any token property change rebuilds the string, since target or property may have
            // changed, and then Value is raised.
            this.stringValue = this.Model.GetTargetAndPropertyString();
            this.OnPropertyChanged(() => this.Value);
        }

        /// <summary>
        /// Method that is executed when UpdateBindingTarget command is invoked.
        /// </summary>
        /// <param name="sender">The sending object</param>
        protected virtual void UpdateBinding(object sender)
        {
        }
    }
}
