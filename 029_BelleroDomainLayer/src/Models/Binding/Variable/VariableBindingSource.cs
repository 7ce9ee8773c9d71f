/*
 * Binds to one variable of the target. The variable is described by a SourceValue dictionary that
 * names it either by id under "Expression" or, when Expression is -1, by name under
 * "VariableName", with the bound member under "Property". Synchronize resolves the variable
 * through the target's variable service and picks the named property. It then subscribes weakly to
 * PropertyChanged on the variable and on each folder above it, and forwards those changes through
 * VariableObjectUpdated. The save dictionaries write Expression -1 together with a name, so a
 * saved binding is found again by name on load. ElementName gives display text, prefixed with
 * "[undefined]" while the variable is not resolved.
 */
namespace Bellero.DomainLayer.Models.Binding.Variable
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Services;
    using Bellero.Logging;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.DomainLayer.Interface;
    #endregion

    [System.Serializable]
    internal sealed class VariableBindingSource : BindingSource, INotifyVariableBindingSource
    {
        #region Constructors


        /// <summary>
        /// Compared ordinally, so an IsBlockTrend value of "True" does not take the resolved
        /// block-trend branch.
        /// </summary>
        private const string trueString = "true";

        /// <summary>
        /// Only stores the data. SourceObject and SourceProperty stay null until Synchronize runs.
        /// </summary>
        public VariableBindingSource(IDictionary<string, object> data) 
        {
            SetSourceValue(data, false);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Returns the same text as ElementName.
        /// </summary>
        public object Data
        {
            get
            {
                return ElementName;
            }
        }

        /// <inheritdoc/>
        public string ElementName
        {
            get
            { 
                object blockTrend;
                // Resolved case: the text is the variable's full name plus "." and the property
                // name.
                if (SourceObject != null && SourceProperty != null)
                {            
                    // For block trends, the stored VariableName is expected to contain '['. Only
                    // the part before the first '[' is swapped for the variable's current name, so
                    // the index suffix is kept.
                    if (SourceValue.TryGetValue("IsBlockTrend", out blockTrend) && string.Equals((string)blockTrend, trueString, System.StringComparison.Ordinal))
                    {   
                        var variableFullName = SourceValue["VariableName"].ToString();
                        var firstNames = variableFullName.Split('[');
                        var variable =
                            TargetService?.VariableService?.FindById(
                                Convert.ToInt32(SourceValue["Expression"], CultureInfo.InvariantCulture));

                        firstNames[0] = variable != null ? variable.Name : firstNames[0];
                        // Example: VariableName "Old[2]" with the variable now named "New" and
                        // property "Value" gives "New[2].Value".
                        var valueparent = variableFullName.Substring(0, variableFullName.IndexOf('['));
                        variableFullName = variableFullName.Replace(valueparent, firstNames[0]);

                        return variableFullName + "." + SourceProperty.Name;
                    }
                    return (SourceObject as IVariable)?.FullName + "." + SourceProperty.Name;
                }
                if (SourceValue.ContainsKey("IsBlockTrend"))
                {
                    if (SourceValue["IsBlockTrend"].ToString() == true.ToString())
                    {
                        var variableName = SourceValue["VariableName"].ToString();
                        return "[undefined]" + variableName + "." + (SourceValue.ContainsKey("Property") ? SourceValue["Property"].ToString() : string.Empty);
                    }
                }

                // Unresolved case: the stored name and property are shown after "[undefined]", for
                // example "[undefined]Pump1.Value". The text ends in "." with nothing after it
                // when no Property entry exists.
                return "[undefined]" + SourceValue["VariableName"] + "." + (SourceValue.ContainsKey("Property") ? SourceValue["Property"].ToString() : string.Empty);
            }
        }

        /// <inheritdoc/>
        public IPropertyObject SourceObject { get; private set; }

        public IProperty SourceProperty { get; private set; }

        /// <summary>
        /// Looks the variable up again by the Expression id on each read. Returns the variable's
        /// type as text, or an empty string when no variable has that id.
        /// </summary>
        public string SourcePropertyType
        {
            get
            {
                var returnValue = string.Empty;
                var _variable = TargetService.VariableService.FindById(Convert.ToInt32(SourceValue["Expression"], CultureInfo.InvariantCulture));
                if (_variable != null)
                {
                    returnValue = _variable.VariableType.ToString();
                }
                return returnValue;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The clone gets a copy of SourceValue only. It is neither resolved nor subscribed until
        /// it is synchronized.
        /// </summary>
        public IBindingSource Clone()
        {
            var clone = new VariableBindingSource(SourceValue.ToDictionary()) ;
            return clone;
        }

        /// <inheritdoc/>
        public Dictionary<string, object> GetSaveDictionary(string newBindingValue)
        {
            // Example: "Tank.Level" gives VariableName "Tank" and Property "Level". For "A.B.C"
            // only "A" and "C" are kept.
            var columns = newBindingValue.Split('.');
            var saveDictionary = SourceValue.ToDictionary();
            saveDictionary["Expression"] = -1;

            // Name and property are written only when the dictionary holds more than the
            // Expression entry.
            if (saveDictionary.Count > 1)
            {
                saveDictionary["VariableName"] = columns.FirstOrDefault();
                saveDictionary["Property"] = columns.LastOrDefault();
            }
            return saveDictionary;
        }

        /// <inheritdoc/>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var saveDictionary = SourceValue.ToDictionary();
            int variableId;
            if (saveDictionary.ContainsKey("Expression"))
            {
                // A stored id other than -1 is turned into a name-based binding: the variable's
                // current FullName is written, and Expression is set to -1.
                if (int.TryParse(saveDictionary["Expression"].ToString(), out variableId) && variableId != -1)
                {
                    var variable = TargetService.VariableService.FindById(variableId);
                    if (variable != null)
                    {
                        saveDictionary["VariableName"] = variable.FullName;
                    }
                    // Expression becomes -1 even when the id finds no variable, leaving the
                    // earlier VariableName as the only way to resolve the binding.
                    saveDictionary["Expression"] = -1;
                }
            }

            return saveDictionary;
        }
        /// <inheritdoc/>
        public override TSource GetSourceClass<TSource>()
        {
            
            // Only IVariable is supported. Any other TSource returns its default value.
            if (typeof(TSource) == typeof(IVariable))
            {
                return TargetService.VariableService.FindById(Convert.ToInt32(SourceValue["Expression"], CultureInfo.InvariantCulture)) as TSource;
            }

            return default(TSource);
        }

        /// <inheritdoc/>
            public void Synchronize()
        {
            // Resynchronize the source object, add or remove the subscriptions.
            this.SynchronizeSourceObject();
            // The property is resolved after the object because it is searched in
            // SourceObject.Properties.
            this.SynchronizeSourceProperty();

            UndefinedValidation(SourceObject, SourceProperty);
        }
        /// <inheritdoc/>
        public IPropertyObject SynchronizeSourceObject()
        {
            // A missing or non-numeric Expression leaves id at 0, and the variable is then
            // searched by id 0.
            var id = 0;
            if (this.SourceValue != null && this.SourceValue.Any())
            {
                if (SourceValue.ContainsKey("Expression"))
                {
                    int.TryParse(this.SourceValue["Expression"].ToString(), out id);
                }

                IVariable newSource = null;
                // Name-based binding. Once found, the variable's id is written back into
                // Expression, so later calls look it up by id. That write goes through
                // SetSourceValue and raises VariableObjectUpdated.
                if (id == -1)
                {
                    if (this.SourceValue.ContainsKey("VariableName") && this.SourceValue["VariableName"] != null)
                    {
                        newSource =
                            TargetService?.VariableService?.FindByName(this.SourceValue["VariableName"].ToString());
                    }
                    if (newSource != null)
                    {
                        var data = SourceValue.ToDictionary();
                        data["Expression"] = newSource.Id;
                        this.SetSourceValue(data);
                    }
                }
                else
                {
                    newSource = TargetService?.VariableService?.FindById(id);
                }
                // When no variable is found, both the source object and the property are cleared,
                // so ElementName falls back to the "[undefined]" text.
                if (newSource == null)
                {
                    this.SourceObject = null;
                    this.SourceProperty = null;
                }
                else if (this.SourceObject as IVariable != newSource)
                {
                    // The variables are compared by reference. Only a different variable swaps the
                    // subscriptions: the old ones are removed before the new source is set and
                    // subscribed.
                    this.UnSubscribePropertyChanged();

                    this.SourceObject = newSource;

                    this.SubscribePropertyChanged();
                }
            }

            return this.SourceObject;
        }

        /// <inheritdoc/>
        public void SynchronizeSourceProperty()
        {
            // SourceProperty changes only when a property with the stored name is found. An empty
            // Property entry or no match keeps the previous value.
            if (this.SourceValue != null && this.SourceValue.Any())
            {
                var sourceProperty = String.Empty;
                if (SourceValue.ContainsKey("Property"))
                {
                    sourceProperty = this.SourceValue["Property"].ToString();
                }
                if (this.SourceObject != null && !string.IsNullOrWhiteSpace(sourceProperty)) 
                {
                    var property = this.SourceObject.Properties.FirstOrDefault(x => x.Name == sourceProperty.ToString());
                    if (property != null)
                    {
                        this.SourceProperty = property;
                    }
                }
            }
        }

        /// <summary>
        /// Drops the references to the variable and the property before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
             if (disposing)
             {
                 this.SourceObject = null;
                 this.SourceProperty = null;
             }

            base.Dispose(disposing);
        }

        private void SubscribePropertyChanged()
        {
            var variable = this.SourceObject as IVariable;
            if (variable != null)
            {
                // WeakEventManager handlers do not keep this binding alive through the variable.
                WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(variable, @"PropertyChanged", this.VariablePropertyChanged);
                SubscribleFolderPropertyChange(variable);                
            }   
            // Call property changed to inform subscribers to reevaluate source
            this.VariableObjectUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// Walks from the variable's folder up through each ParentId until it reaches 0 or a folder
        /// that cannot be found. Example: a variable in folder 5, whose parent is 2, whose parent
        /// is 0, gets handlers on folders 5 and 2.
        /// </summary>
        private void SubscribleFolderPropertyChange(IVariable variable)
        {
            int folderId = variable.FolderId;
            while (folderId != 0)
            {
                IVariableFolder folder = TargetService?.VariableService?.FindFolderById(folderId, 0);
                if (folder != null)
                {
                    WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler((INotifyPropertyChanged)folder, @"PropertyChanged", this.VariablePropertyChanged);
                    folderId = folder.ParentId;
                }
                else
                    folderId = 0;
            }
        }
        /// <summary>
        /// Follows the same upward walk as SubscribleFolderPropertyChange so that it removes the
        /// handlers that walk added.
        /// </summary>
        private void UnsubscribleFolderPropertyChange(IVariable variable)
        {
            int folderId = variable.FolderId;
            while (folderId != 0)
            {
                IVariableFolder folder = TargetService?.VariableService?.FindFolderById(folderId, 0);
                if (folder != null)
                {
                    WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.RemoveHandler((INotifyPropertyChanged)folder, @"PropertyChanged", this.VariablePropertyChanged);
                    folderId = folder.ParentId;
                }
                else
                    folderId = 0;
            }
        }

        /// <inheritdoc/>
        public event System.EventHandler VariableObjectUpdated;

        private void UnSubscribePropertyChanged()
        {
            var variable = this.SourceObject as IVariable;
            if (variable != null)
            {
                WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.RemoveHandler(variable, @"PropertyChanged", this.VariablePropertyChanged);
                UnsubscribleFolderPropertyChange(variable);                
            }
        }
        /// <inheritdoc/>
        public override void SetSourceValue(IDictionary<string, object> sourceValue)
        {
            // After the base stores the new value, listeners are told to reevaluate.
            base.SetSourceValue(sourceValue);
            this.VariableObjectUpdated?.Invoke(this, null);
        }
        /// <inheritdoc/>
        protected override void ResetSourceUpdated()
        {
            base.ResetSourceUpdated();
            // Also drops every VariableObjectUpdated subscriber.
            this.VariableObjectUpdated = null;
        }

        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of VariableType is raised as a base source update. Every change, from
            // the variable or any of its folders, is forwarded to VariableObjectUpdated with the
            // original sender.
            if (e.PropertyName == @"VariableType")
            {
                this.OnBaseSourceUpdated(this, e);
            }
            this.VariableObjectUpdated?.Invoke(sender, e);
        }

        #endregion
    }
}
