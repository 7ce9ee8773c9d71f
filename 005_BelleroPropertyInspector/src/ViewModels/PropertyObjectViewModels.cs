/*
 * Wraps property objects in view models that forward their members to the wrapped model and send
 * renames and description edits into undo history. ToViewModels picks a description-aware wrapper
 * for IDescription models and a plain wrapper for everything else. The abstract base re-raises the
 * model's property-change events under the same names and takes validation errors from the model
 * when the model reports them. The Name and Description setters write the model first and then
 * record undo, either through the focus manager's delegate or through a command pushed on the undo
 * group. Dispose unhooks the event handler and drops the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.GraphicsDrawing;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Constants;
using DomainInterfaceHelpersNameValidationHelper = Bellero.DomainLayer.Helpers.NameValidationHelper;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Creates view models for property objects.
    /// </summary>
    public static class PropertyObjectViewModelExtensions
    {
        public static IPropertyObject ToViewModels(this IPropertyObject source, IUndoRedoGroup undoGroup, IScreenFocusManager focusManager)
        {
            return CreateViewModel(source, undoGroup, focusManager);
        }

        private static IPropertyObject CreateViewModel(IPropertyObject obj, IUndoRedoGroup undoGroup, IScreenFocusManager focusManager)
        {
            // Only the IDescription check matters; every other object, including null, gets the
            // plain wrapper.
            switch (obj)
            {
                case IDescription _:
                    return new DescriptionPropertyObjectViewModel(obj, undoGroup, focusManager);
                default:
                    return new PropertyObjectViewModel(obj, undoGroup, focusManager);
            }
        }
    }

    /// <summary>
    /// Class AbstractPropertyObjectViewModel.
    /// </summary>
    public abstract class AbstractPropertyObjectViewModel : BindableBase, IPropertyObject, IDisposable, IDictionarySerializer, INotifyDataErrorInfo
    {
        #region Implementation of IPropertyObject

        public bool NameSupported
        {
            // Both accessors throw NotSupportedException, so no binding or caller may read or
            // write this member on a wrapper.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractPropertyObjectViewModel" /> class.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public AbstractPropertyObjectViewModel(IPropertyObject obj, IUndoRedoGroup undoGroup, IScreenFocusManager focusManager)
        {
            this.Model = obj;
            this.UndoRedoGroup = undoGroup;
            this.FocusManager = focusManager;
            // Re-raises the model's change notices from this wrapper; the handler stays attached
            // until Dispose.
            if (this.Model is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged += this.OnPropertyChanged;
            }
        }

        public string BaseType
        {
            get
            {
                return this.Model.BaseType;
            }

            set
            {
                this.Model.BaseType = value;
            }
        }

        /// <summary>
        /// False when the model has no validation support.
        /// </summary>
        public bool HasErrors => this.ValidateObject?.HasErrors ?? false;

        public virtual string Name
        {
            get
            {
                return this.Model.Name;
            }

            set
            {
                this.Model.Name = value;
            }
        }

        public IPropertyObject Parent
        {
            get
            {
                return this.Model.Parent;
            }
            set
            {
                this.Model.Parent = value;
            }
        }

        /// <summary>
        /// Null when the model does not implement INotifyDataErrorInfo; HasErrors and GetErrors
        /// then report no errors.
        /// </summary>
        public INotifyDataErrorInfo ValidateObject => this.Model as INotifyDataErrorInfo;

        public IPropertyCollection Properties
        {
            get
            {
                return this.Model.Properties;
            }
        }

        public ObservableCollection<IPropertyObject> PropertyObjects
        {
            get
            {
                return this.Model.PropertyObjects;
            }
            set
            {
                this.Model.PropertyObjects = value;
            }
        }

        public object Script
        {
            get
            {
                return this.Model.Script;
            }
        }

        public string Theme
        {
            get
            {
                return this.Model.Theme;
            }
            set
            {
                this.Model.Theme = value;
            }
        }

        public string Type
        {
            get
            {
                return this.Model.Type;
            }

            set
            {
                this.Model.Type = value;
            }
        }

        /// <summary>
        /// Defaults to the model's Type; subclasses may override it.
        /// </summary>
        public virtual string Identifier => this.Type;

        #endregion

        /// <summary> The model. </summary>
        protected IPropertyObject Model { get; private set; }

        /// <summary>
        /// Supplied at construction and used by the setters to decide how undo entries are
        /// recorded.
        /// </summary>
        protected IScreenFocusManager FocusManager { get; private set; }
        protected IUndoRedoGroup UndoRedoGroup { get; private set; }

        #region Implementation of IDictionarySerializer

        /// <summary>
        /// Returns null, so the wrapper contributes no saved data of its own.
        /// </summary>
        public IDictionary<string, object> GetSaveDictionary()
        {
            return null;
        }
        #endregion

        #region Implementation of IPropertyObject 

        /// <summary>
        /// Does nothing, and Insert does nothing either; child objects are not changed through the
        /// wrapper.
        /// </summary>
        public void Add(IPropertyObject model)
        {

        }

        public void Insert(int index, IPropertyObject model)
        {

        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Runs the managed cleanup path, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public IEnumerable GetErrors(string propertyName)
        {
            return this.ValidateObject?.GetErrors(propertyName);
        }

        /// <summary>
        /// Always returns false without writing anything.
        /// </summary>
        public bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            return false;
        }

        #region Implementation of INotifyDataErrorInfo

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        #endregion

        /// <summary>
        /// The handler is removed before the model reference is cleared, because afterwards the
        /// wrapper can no longer reach the model to unhook. The model is cleared only on the
        /// disposing path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.Model is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged -= this.OnPropertyChanged;
            }

            if (disposing)
            {
                this.Model = null;
            }
        }

        protected virtual void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Forwards the model's property name unchanged, so bindings on the forwarded members
            // refresh.
            this.OnPropertyChanged(e.PropertyName);
        }
    }

    /// <summary>
    /// Wrapper for IDescription models that adds an undoable Description and a stricter check on
    /// renames.
    /// </summary>
    public class DescriptionPropertyObjectViewModel : AbstractPropertyObjectViewModel, IDescription
    {
        private IDescription descriptionModel;
        public DescriptionPropertyObjectViewModel(IPropertyObject obj, IUndoRedoGroup undoGroup, IScreenFocusManager focusManager)
            :
            base(obj, undoGroup, focusManager)
        {
            // Null when the object is not an IDescription; Description then reads null.
            this.descriptionModel = obj as IDescription;
        }

        public string Description
        {
            get
            {
                return this.descriptionModel?.Description;
            }

            set
            {
                // The model is updated before undo is recorded, so the undo entry describes a
                // change that is already applied.
                if (!string.Equals(this.Description, value))
                {
                    var oldValue = this.descriptionModel.Description;
                    var changedValue = value;
                    this.descriptionModel.Description = changedValue;
                    if (this.FocusManager?.UpdateUndoStack != null)
                    {
                        // The focus manager's delegate takes precedence; otherwise a command
                        // carrying the localized "changed to" text is pushed onto the undo group.
                        this.FocusManager.UpdateUndoStack(this.Model, "Description", oldValue, changedValue);
                    }
                    else
                    {
                        var changedTo = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.ChangedTo, null, null);
                        var command = new UpdateDescriptionCommand(this.Model.Name, descriptionModel, oldValue, changedValue, this.FocusManager, "Description", changedTo);
                        this.UndoRedoGroup.Push(command);
                    }
                }
            }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {

                // A new name is taken only if it differs from the current one, is not blank, gets
                // false from NameValidation and gets null or empty from the multibyte check. Any
                // other name is ignored without notice.
                if (!string.Equals(this.Name, value) && !string.IsNullOrWhiteSpace(value) && !Infrastructure.Helpers.ValidationHelper.NameValidation(value) && string.IsNullOrEmpty(DomainInterfaceHelpersNameValidationHelper.IsValidMultiByteName(value)))
                {
                    var oldValue = this.Model.Name;
                    // The old name is kept twice because UpdateNameCommand takes it in two
                    // parameters.
                    var oldValueForUndo = this.Model.Name;
                    var changedValue = value;
                    this.Model.Name = changedValue;
                    // Name is read again after the write. If the model now holds something other
                    // than the value written, no undo entry is recorded.
                    if (string.Equals(Name, value))
                    {
                        if (this.FocusManager?.UpdateUndoStack != null)
                        {
                            this.FocusManager.UpdateUndoStack(this.Model, "Name", oldValueForUndo, changedValue);
                        }
                        else
                        {

                            var changedTo = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.ChangedTo, null, null);
                            var command = new UpdateNameCommand(this.Model, oldValue, oldValueForUndo, changedValue, this.FocusManager, "Name", changedTo);
                            this.UndoRedoGroup.Push(command);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plain wrapper for objects without a description; only its Name setter adds behaviour.
    /// </summary>
    public class PropertyObjectViewModel : AbstractPropertyObjectViewModel
    {
        public PropertyObjectViewModel(IPropertyObject obj, IUndoRedoGroup undoGroup, IScreenFocusManager focusManager) : base(obj, undoGroup, focusManager)
        {
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                // Same acceptance rules as the description wrapper's Name, but without the
                // multibyte name check.
                if (!string.Equals(this.Name, value) && !string.IsNullOrWhiteSpace(value) && !Infrastructure.Helpers.ValidationHelper.NameValidation(value))
                {
                    var oldValue = this.Model.Name;
                    var oldValueForUndo = this.Model.Name;
                    var changedValue = value;
                    this.Model.Name = changedValue;
                    // Undo is recorded only when the model actually holds the new name after the
                    // write.
                    if (string.Equals(Name, value))
                    {
                        if (this.FocusManager?.UpdateUndoStack != null)
                        {
                            this.FocusManager.UpdateUndoStack(this.Model, "Name", oldValueForUndo, changedValue);
                        }
                        else
                        {
                            var changedTo = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.ChangedTo, null, null);
                            var command = new UpdateNameCommand(this.Model, oldValue, oldValueForUndo, changedValue, this.FocusManager, "Name", changedTo);
                            this.UndoRedoGroup.Push(command);
                        }
                    }
                }
            }
        }
    }
}
