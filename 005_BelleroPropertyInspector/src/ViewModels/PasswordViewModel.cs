/*
 * Edits a user's password property and hides the text whenever that user's password is stored
 * hashed. For a hashed password the getter shows "*" and IsShowPassword reads false. Writing a new
 * password converts it and records undo, either through the focus manager's delegate or through a
 * PasswordPropertyUpdateCommand that also remembers the hashed flag; it then clears the flag and
 * notifies under the parent or property name. The show-password state is shared through an event
 * aggregator: ShowPassword publishes the current state, and every subscribed instance, this one
 * included, takes it in UpdatePassword.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.Infrastructure.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Linq.Expressions;
using DomainServicesIFactoryAggregator =
    Bellero.DomainLayer.Interface.Services.IFactoryAggregator;
using DomainServicesITargetService =
    Bellero.DomainLayer.Interface.Services.ITargetService;
using DomainPropertyMarkerIPropertyMarkerContainer =
    Bellero.DomainLayer.Interface.Services.PropertyMarker.IPropertyMarkerContainer;

namespace Bellero.PropertyInspector.ViewModels
{
    public class PasswordViewModel : AbstractPropertyViewModel
    {
        private readonly IEventAggregator _aggregator;

        /// <summary>
        /// Null when the edited object is not an IUser; IsHashedPassword then reads false.
        /// </summary>
        private IUser _userObject;
        public bool _isShowPassword;
        bool IsHashedPassword
        {
            get
            {
                if (this._userObject != null)
                {
                    return this._userObject.IsHashedPassword;
                }
                else
                {
                    return false;
                }
                
            }
            
        }

        public PasswordViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject userObject, IScreenFocusManager focusManager,
            DomainServicesIFactoryAggregator factoryAggregator, DomainServicesITargetService targetService,
            DomainPropertyMarkerIPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, userObject, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            this._userObject = userObject as IUser;

            this._aggregator = unityContainer.Resolve<IEventAggregator>();
            // The null-conditional call skips subscribing if the aggregator returns no event. The
            // handler keeps this instance's show flag in step with the other instances.
            this._aggregator.GetEvent<ShowPasswordEvent>()?.Subscribe(this.UpdatePassword);

            this.ShowPasswordCommand = new DelegateCommand(this.ShowPassword, this.CanShowPassword);
        }

        public bool IsShowPassword
        { 
            get { 
                // A hashed password is never revealed, whatever the stored show flag says.
                return _isShowPassword && !IsHashedPassword; 
            } 
            set 
            { 
                _isShowPassword = value; 
            } 
        }

        public string Password
        {
            get
            {
                if (IsHashedPassword)
                {
                    // A hashed value is masked as a single "*", so neither its length nor its
                    // content is displayed.
                    return "*";
                }
                else
                {
                    return this.PasswordPropertyValue;
                }
            }

            set
            {
                // Any new text stores a plain password, so the hashed flag is cleared in every
                // branch.
                if (!Equals(PasswordPropertyValue, value))
                {
                    // The check above compares against the stored value, not the masked getter, so
                    // typing "*" over a hashed password still counts as a change. Old and new text
                    // are converted through the property's Type for the undo record.
                    var oldValue = DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetPropertyValue(this.PasswordPropertyValue, this.Type);
                    var newValue = DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetPropertyValue(value, this.Type);
                    if (this.UndoGroup != null)
                    {
                        if (this.FocusManager?.UpdateUndoStack != null)
                        {
                            // In this branch the focus manager records undo, and the new value is
                            // written straight into the object's property collection.
                            this.FocusManager.UpdateUndoStack(this.GraphicObject, this.Property?.GetFullName(), oldValue, newValue);
                            this._userObject.IsHashedPassword = false;
                            this.GraphicObject.Properties[this.Property.Name] = newValue;
                        }
                        else
                        {
                            // The command captures the current hashed flag before the next line
                            // clears it, so undo can restore the flag. This branch does not write
                            // the value itself; that is left to the pushed command.
                            PasswordPropertyUpdateCommand command = new PasswordPropertyUpdateCommand(this.GraphicObject, this.Property, oldValue, newValue,
                                this.FocusManager, this.IsHashedPassword, false);
                            this._userObject.IsHashedPassword = false;                            
                            this.UndoGroup.Push(command, default, true);
                        }
                    }
                    else
                    {
                        // Without an undo group no history is kept, and the value is written
                        // directly.
                        if (this._userObject != null)
                        {
                            this._userObject.IsHashedPassword = false;
                        }
                        this.GraphicObject.Properties[this.Property.Name] = newValue;
                    }

                    // A parent named X gives the notice "P_X" and a checked item; a property
                    // without a parent notifies under its own name and unchecks the item.
                    if (this.Property.Parent != null)
                    {
                        var name = "P_" + this.Property.Parent.Name;
                        this.OnPropertyModified(new System.ComponentModel.PropertyChangedEventArgs(name));
                        this.IsChecked = true;
                    }
                    else
                    {
                        this.IsChecked = false;
                        this.OnPropertyModified(new System.ComponentModel.PropertyChangedEventArgs(this.Property.Name));
                    }
                }
            }
        }

        public string PasswordPropertyValue
        {
            get
            {
                if (this.Property.Value is IValueContainer _)
                {
                    // The stored data is turned into text with ToString; a value that is not a
                    // container gives null.
                    return ((IValueContainer) this.Property.Value).Data.ToString();
                }

                return null;
            }
        }

        public DelegateCommand ShowPasswordCommand { get; }


        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Model changes, including a change to the hashed flag, can alter both the masked text
            // and whether the text may be shown.
            this.OnPropertyChanged(() => this.Password);
            this.OnPropertyChanged(() => this.IsShowPassword);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this._userObject = null;
        }

        private void ShowPassword()
        {
            // Publishes the effective state, which is false for a hashed password, so a hashed
            // instance never switches the other instances to showing.
            this._aggregator.GetEvent<ShowPasswordEvent>().Publish(this.IsShowPassword);
        }

        private bool CanShowPassword()
        {
            return true;
        }

        private void UpdatePassword(bool e)
        {
            // Stores the raw flag, while the IsShowPassword getter still masks it for hashed
            // passwords, so one shared event can reveal plain passwords while hashed ones stay
            // hidden.
            this._isShowPassword = e;

            this.OnPropertyChanged(() => this.IsShowPassword);
        }
    }
}
