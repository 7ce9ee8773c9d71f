using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Microsoft.Practices.Prism.Mvvm;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// ObjectVariableChange ViewModel    
    /// </summary>
    public class ObjectVariableChangeTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        /// <summary>
        /// Current screen model
        /// </summary>
        private IScreenModel currentScreen;
        /// <summary>
        /// String value for binding of controller
        /// </summary>
        private string strValue;
        /// <summary>
        /// Constructor
        /// </summary>
        public ObjectVariableChangeTriggerBlockViewModel(AbstractToken token) : base(token)
        {
            // Builds the "Target.Property" text for the editor. For example, Target "Lamp1" with
            // Property "Color" gives "Lamp1.Color". An empty Target gives an empty string,
            // whatever Property holds.
            if (string.IsNullOrEmpty(this.Model.Target))
            {
                this.strValue = string.Empty;
            }else
            {
                this.strValue = this.Model.Target;
                if (!string.IsNullOrEmpty(this.Model.Property))
                {
                    this.strValue += "." + this.Model.Property;
                }
            }
        }
        /// <summary>
        /// Current screen model
        /// </summary>
        public IScreenModel CurrentScreen
        {
            get { return currentScreen; }
            set
            {
                // The candidates and the filter depend on the screen, so both are raised again
                // after a screen change.
                SetProperty(ref currentScreen, value);
                // To reacquire a value
                OnPropertyChanged(() => SourceCandidates);
                
                //To reacquire a method
                OnPropertyChanged(() => FilterFunc);
            }
        }
        /// <summary>
        /// Method delegate for AutoCompleteControl control
        /// </summary>
        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
        {
            get { return AutoCompleteCandidateHelper.FilterFunc; }
        }
        /// <summary>
        /// Screen object collection for AutoCompleteControl control
        /// </summary>
        public IEnumerable<string> SourceCandidates
        {
            get { return AutoCompleteCandidateHelper.GetScreenObjectSourceCandidate(Value, this.CurrentScreen); }
        }
        /// <summary>
        /// Value which I link to text of AutoCompleteControl.
        /// Separating the string which receives with'. ', and inserting it into the table is done.
        /// </summary>
        public string Value
        {
            get
            {
                return strValue;
            }
            set
            {
                // Stops when the text has not changed, so the candidates are not raised again and
                // the token is not rewritten.
                if (!SetProperty(ref strValue, value)) return;
                // After AutoCompleted appeared, a drop-down list disappears, but, in order to and , revalue SourceCandidates again. Because there is a need
                OnPropertyChanged(() => SourceCandidates);
                //To reacquire a method
                OnPropertyChanged(() => FilterFunc);


                // The token is written only when the text names an existing object, or an object
                // and one of its properties. Text that matches neither leaves Target and Property
                // as they were.
                if (IsPropertyMode(Value, this.CurrentScreen))
                {
                    // Creating the instance for the screen object and the screen object property
                    var arrValue = Value.Split(new[] { '.' });

                    // Everything after the first dot is treated as the property path. For example,
                    // "A.B.C" gives target "A" and property "B.C".
                    string propName = arrValue.Skip(1).Aggregate((x, y) => x + '.' + y);
                    var propSource = ObjectTypeHelper.GetTreeNodes(this.CurrentScreen).FirstOrDefault(x => string.Equals(x.Name, arrValue.First(), StringComparison.Ordinal));
                    // Both the object and the property must be found before the token changes, so
                    // partly typed text is never stored.
                    if (propSource != null && propSource.FindProperty(propName) != null)
                    {
                        this.Model.Target = propSource.Name;
                        this.Model.Property = propName;
                    }
                }
                // In the case of whole screen object
                else if (!string.IsNullOrEmpty(Value) &&
                    ObjectTypeHelper.GetTreeNodes(this.CurrentScreen).FirstOrDefault(x => string.Equals(x.Name, Value, StringComparison.Ordinal)) != null)   {
                     // A whole object with no property clears Property, so an old property name is
                     // not kept.
                     this.Model.Target = Value;
                     this.Model.Property = string.Empty;
                }
            }
        }        
        /// <summary>
        /// Model
        /// </summary>
        private ObjectVariableChangeTriggerToken Model
        {
            get { return this.GetModel<ObjectVariableChangeTriggerToken>(); }
        }
        /// <summary>
        /// Judgment of being in the property mode
        /// </summary>
        private static bool IsPropertyMode(string s, IPropertyObject screenObj)
        {
            // Text with no dot is never in property mode. A null string counts as text with no dot.
            int dotCount = (s ?? string.Empty).Count(c => c == '.');
            if (dotCount == 0) return false;
            return ObjectTypeHelper.IsScreenObject(s.Split(new[] { '.' }).First(), screenObj);
        }
    }
}
