/*
 * Base for tokens that name an object and one of its properties: the object name lives in the
 * inherited selected-object slot, exposed as Target, and the property name lives in Property. The
 * data-dictionary constructor reads Property. The subclass's Namespace decides how ToScript joins
 * the parts. GetTargetAndProperty splits an expression back into the pair. Saving adds the dynamic
 * type, TargetType and Property to the base entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface.Models.Project;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public abstract class VariableToken<T1, T2> : PropertyObjectSelectActionToken<T1, T2>, IVariableToken
        where T1 : DomainLayer.Interface.IEventSubscribeBase where T2 : DomainLayer.Interface.IEventSubscribeBase
    {
        /// <summary>
        /// Starts empty, so a token built from a ScriptNode reports HasError until Property is set.
        /// </summary>
        private string property = String.Empty;

        #region Constructors
        public VariableToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject) : base(service, parentNode, data, rootObject)
        {
            object property = String.Empty;
            // A missing key keeps the empty default, and a non-string value becomes null through
            // the as cast; HasError treats both as an error.
            if (data.TryGetValue("Property", out property))
            {
                this.Property = property as string;
            }
        }

        public VariableToken(ITargetService service, TokenNode parentNode, ScriptNode node)
            : base(service, parentNode, node)
        { }
        #endregion

        #region Properties
        protected abstract string Namespace { get; }

        public override bool HasError
        {
            get
            {
                return base.HasError ||
                       String.IsNullOrEmpty(this.Property);
            }
        }

        public string Property
        {
            get { return this.property; }
            set { SetProperty(ref this.property, value, "Property"); }
        }


        public IPropertyObject PropertyObject
        {
            get { return this.rootObject; }
        }

        /// <summary>
        /// Target is only a view onto the inherited SelectedObjectName, so setting either changes
        /// both.
        /// </summary>
        public virtual string Target
        {
            get { return SelectedObjectName; }
            set { SelectedObjectName = value; }
        }

        /// <summary>
        /// Gives an empty string without a Target, otherwise Target alone or Target.Property; for
        /// example, "Label1" and "Text" give "Label1.Text".
        /// </summary>
        public string GetTargetAndPropertyString()
        {
            string displayValue;

            if (String.IsNullOrEmpty(Target))
                displayValue = String.Empty;
            else
            {
                displayValue = Target;

                if (!String.IsNullOrEmpty(Property))
                    displayValue += "." + Property;
            }

            return displayValue;
        }
        #endregion

        public override String ToScript()
        {
            // Indirect variables are resolved through TOAHelper with the service, while other
            // namespaces yield Namespace.Target.Property, such as "@Ns.Btn.Text".
            if (Namespace == "@Variable")
            {
                return TOAHelper.GetIndirectVariableName(Target, Service) + "." + Property;
            }
            else
            {
                return Namespace + "." + Target + "." + Property;
            }
        }
      
        protected static Tuple<string, string> GetTargetAndProperty(string expression)
        {
            if (expression == null) { return Tuple.Create(String.Empty, String.Empty); }

            var expressionSplit = expression.Split(".".ToCharArray());
            if (!expressionSplit.Any()) { return Tuple.Create(String.Empty, String.Empty); }
            // A lone "@Name" is kept whole, because this check needs another segment after it.
            if (expressionSplit.Length > 1 && expressionSplit[0].StartsWith("@", StringComparison.Ordinal))
            {
                expressionSplit = expressionSplit.Skip(1).ToArray();
              
            }

            if (expressionSplit.Length == 1)
            {
                return Tuple.Create(expressionSplit[0], String.Empty);
            }

            var builder = new StringBuilder();
            foreach (var segment in expressionSplit.Skip(1))
            {
                builder.Append(segment);
                builder.Append(".");
            }

            // Removes the dot after the last segment; at least one segment was appended, since a
            // single segment returned earlier.
            builder.Remove(builder.Length - 1, 1);
            return Tuple.Create(expressionSplit[0], builder.ToString());

        }


        /// <summary>
        /// Repeats Target before Target.Property, so Target "A" and Property "B" give "A.A.B".
        /// </summary>
        protected string GetDuplicatedTargetName()
        {
            var name = new StringBuilder(Target);
            name.Append(".");
            name.Append(Target);
            name.Append(".");
            name.Append(Property);
            return name.ToString();
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Type", "Dynamic");
            dictionary.Add("TargetType", this.TypeString);
            // A null Property is saved as an empty string, so the key is always written.
            dictionary.Add("Property", Property ?? string.Empty);
        }
    }
}
