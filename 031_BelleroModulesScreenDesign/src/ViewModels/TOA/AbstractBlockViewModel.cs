using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services;
using Bellero.Modules.ScreenDesign.ViewModels.TOA.UndoableCommands;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Abstract Base class for all Block ViewModels
    /// </summary>
    public abstract class AbstractBlockViewModel : BindableBase, IDisposable, IToken, IDictionarySerializer
    {
        /// <summary>
        /// Set after the first "CurrentScreen" change, so that first change does not mark the
        /// screen as modified.
        /// </summary>
        private bool isLoadedFirst;
        private double left;
        private double top;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractBlockViewModel" /> class.
        /// </summary>
        /// <param name="token">The Abstract Token which this ViewModel wraps.</param>
        public AbstractBlockViewModel(AbstractToken token)
        {
            // Token must not be null here, because the next lines subscribe to its events straight
            // away.
            this.Token = token;
            this.isLoadedFirst = false;
            // Each token change is routed through OnTokenPropertyChanged, which records undo and
            // marks the screen modified; Dispose(true) removes this handler.
            this.Token.PropertyChanged += this.OnTokenPropertyChanged;
            // The view model listens to its own change notifications so that screen switches and
            // selection changes can be handled.
            this.PropertyChanged += this.AbstractBlockViewModel_PropertyChanged;
        }

        private void AbstractBlockViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The first "CurrentScreen" notification only arms the flag; each later one adds the
            // root screen of this block to the modified set.
            if (e.PropertyName == "CurrentScreen")
            {
                if (this.isLoadedFirst)
                {
                    // The last ancestor of the parent node is taken as the root, which holds the
                    // screen; any null along the chain passes null on.
                    var screenModel = this.ParentNode?.Ancestors()?.LastOrDefault()?.Screen;
                    ScreenGeneratorHelper.Instance.AddModifiedScreen(screenModel);
                }

                this.isLoadedFirst = true;
            }
            else if (e.PropertyName == "SelectedObjectName")
            {
                // A new selected object name can change which references resolve, so all
                // validation on the token is run again.
                this.Token?.ValidateAll();
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="AbstractBlockViewModel" /> class.
        /// </summary>
        ~AbstractBlockViewModel()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Gets a value indicating whether HasError
        /// </summary>
        public bool HasError
        {
            get
            {
                // With no token the block reports an error rather than passing as valid.
                return this.Token?.HasError ?? true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsAllowedEmpty
        /// </summary>
        public bool IsAllowedEmpty
        {
            get
            {
                return this.Token?.IsAllowedEmpty ?? false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsLocalOnly
        /// </summary>
        public bool IsLocalOnly
        {
            get
            {
                return this.Token?.IsLocalOnly ?? false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this view model is a trigger block
        /// </summary>
        public virtual bool IsTrigger
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this view is valid
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets Left
        /// </summary>
        public double Left
        {
            get
            {
                return this.left;
            }

            set
            {
                this.SetProperty(ref this.left, value);
            }
        }

        /// <summary>
        /// Gets Name
        /// </summary>
        public string Name
        {
            get
            {
                return this.Token.Name;
            }
        }

        /// <summary>
        /// Gets a value indicating whether data must be saved to binding import/export.
        /// </summary>
        public bool NeedSaveBindingData
        {
            get
            {
                return this.Token?.NeedSaveBindingData ?? false;
            }
        }

        /// <summary>
        /// Gets or sets the parent as a TokenNode
        /// </summary>
        public TokenNode ParentNode
        {
            get
            {
                return this.Token.ParentNode;
            }

            set
            {
                this.Token.ParentNode = value;
            }
        }

        /// <summary>
        /// Gets the ScriptNode
        /// </summary>
        public virtual ScriptNode ScriptNode
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to suppress the pushing of an undo command for this token.
        /// </summary>
        public bool SuppressStack { get; set; }

        /// <summary>
        /// Gets the model.
        /// </summary>
        public AbstractToken Token { get; private set; }

        /// <summary>
        /// Gets or sets the id of this Token.
        /// </summary>
        public int TokenId { get; set; }

        /// <summary>
        /// Gets or sets Top
        /// </summary>
        public double Top
        {
            get
            {
                return this.top;
            }

            set
            {
                this.SetProperty(ref this.top, value);
            }
        }

        /// <summary>
        /// Gets or sets the Type of this block.
        /// </summary>
        public TokenTypes Type
        {
            get
            {
                return this.Token.Type;
            }

            set
            {
                this.Token.Type = value;
            }
        }

        /// <summary>
        /// Gets or sets the group that the token belongs to.
        /// </summary>
        public IUndoRedoGroup UndoRedoGroup { get; set; }

        /// <summary>
        /// Gets or sets the validation ID.
        /// </summary>
        public string ValidationID { get; set; }

        /// <summary>
        /// Method to clone an AbstractBlockViewModel.
        /// </summary>
        public IToken Clone()
        {
            // The copy is a new block of the same kind over a clone of the token, at this block's
            // place, so a change made through it leaves this block as it is.
            var clone = BlockViewModelFactory.Create(this.Token.Clone());
            clone.Left = this.Left;
            clone.Top = this.Top;
            return clone;
        }

        /// <summary>
        /// Dispose all resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the binding ID path
        /// </summary>
        /// <returns>Binding ID path.</returns>
        public string GetBindingID()
        {
            return this.Token.GetBindingID();
        }

        /// <summary>
        /// Gets the dictionary containing the binding save data.
        /// </summary>
        /// <returns>Dictionary containing binding related data.</returns>
        public IDictionary<string, object> GetBindingSaveDictionary()
        {
            return this.Token.GetBindingSaveDictionary();
        }

        /// <summary>
        /// Gets the dictionary for the <see cref="AbstractBlockViewModel" />
        /// </summary>
        /// <returns>Dictionary containing the data.</returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            return this.Token.GetSaveDictionary();
        }

        /// <summary>
        /// Implementation for cloning this blocks children.
        /// </summary>
        /// <param name="node">The node being cloned.</param>
        /// <param name="parent">The parent this block should assigned to.</param>
        public virtual void HandleCloneChildren(TokenNode node, ref TokenNode parent)
        {
        }

        /// <summary>
        /// Implementation for deleting this blocks children.
        /// </summary>
        /// <param name="node">The child node being deleted.</param>
        /// <param name="parent">The parent node being deleted from.</param>
        /// <param name="index">The index of the parent being deleted from .</param>
        public virtual void HandleDeleteChildren(TokenNode node, ref TokenNode parent, int index)
        {
            // The removed child's place is filled with an empty node at the same index, so the
            // parent keeps its slot count and child positions.
            TOAHelper.RemoveChildToken(node);
            parent.InsertChild(index, new TokenNode());
        }

        /// <summary>
        /// Prepare the everything before Validate
        /// </summary>
        public void UpdateValidationScreenId()
        {
        }

        /// <summary>
        /// Method to validate self.
        /// </summary>
        /// <param name="isBuild">True if validation performed during build, false otherwise.</param>
        /// <param name="filter">This parameter used to filter validation based on types.</param>
        /// <returns>A boolean indicating whether or not validation was successful.</returns>
        public bool Validate(bool isBuild = true, ErrorLevels? filter = null)
        {
            return true;
        }

        /// <summary>
        /// Make model class validation and update error level
        /// </summary>
        /// <returns>Collection of ErrorInfo which describes the errors</returns>
        public IEnumerable<ErrorIdentifier> ValidateBlock()
        {
            return null;
        }

        // Protected implementation of Dispose pattern.
        protected virtual void Dispose(bool disposing)
        {
            // Handlers are removed only on an explicit Dispose; the finalizer path leaves event
            // lists alone.
            if (disposing)
            {
                this.Token.PropertyChanged -= this.OnTokenPropertyChanged;
                this.PropertyChanged -= this.AbstractBlockViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Shortcut to getting the Token as the appropriate model type.
        /// </summary>
        /// <typeparam name="T">The type of Token.</typeparam>
        /// <returns>The Token as the specified type.</returns>
        protected T GetModel<T>() where T : AbstractToken
        {
            // Throws InvalidCastException when the token is not of type T, so each subclass must
            // be built with its matching token type.
            return (T)this.Token;
        }

        /// <summary>
        /// Method to handle when something on this ViewModel's model has changed.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">Event Arguments.</param>
        protected virtual void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Method that will be called when the token has changed.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="e">Event arguments.</param>
        private void OnTokenPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes that carry old and new values are recorded for undo and mark the
            // screen; plain notifications are just forwarded.
            var changedEventArgs = e as PropertyChangedWithValueEventArgs;

            if (changedEventArgs != null)
            {
                var token = sender as AbstractToken;

                var screen = (sender as AbstractToken)?.ParentNode?.Ancestors()?.LastOrDefault();
                // Milliseconds since the DateTime epoch, e.g. 20,000 ticks gives 2 ms; it stamps
                // the undo command.
                long currentTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

                // Values are compared as objects by reference, so two equal boxed values still
                // count as a change and push a command.
                if (changedEventArgs.OldValue != changedEventArgs.NewValue && !this.SuppressStack)
                {
                    var command = new TOAUpdatePropertyCommand(
                                             screen,
                                             (IToken)sender,
                                             e.PropertyName,
                                             changedEventArgs.OldValue,
                                             changedEventArgs.NewValue,
                                             changedEventArgs.IsImpacted,
                                             currentTime);
                    // Nothing is recorded when no undo group has been assigned, for example while
                    // a block is being built.
                    this.UndoRedoGroup?.Push(command, true, false);
                }

                // Runs even when old and new values match, so any valued change marks the screen
                // as modified.
                ScreenGeneratorHelper.Instance.AddModifiedScreen(screen?.Screen);
            }

            // The token's property name is raised again on this view model, so bindings with the
            // same name update.
            base.OnPropertyChanged(e.PropertyName);
            this.OnTokenPropertyChangedInternal(sender, e);
        }
    }
}
