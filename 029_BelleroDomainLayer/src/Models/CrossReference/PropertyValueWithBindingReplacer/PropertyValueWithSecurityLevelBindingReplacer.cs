using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer
{
    /// <summary>
    /// The property value with static value for security level binding.
    /// </summary>
    public class PropertyValueWithSecurityLevelBindingReplacer : PropertyValueWithBindingReplacer
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValueWithSecurityLevelBindingReplacer"/> class.
        /// </summary>
        /// <param name="targetService">
        /// The target service.
        /// </param>
        public PropertyValueWithSecurityLevelBindingReplacer(
            ITargetService targetService) : base(targetService)
        {
        }

        #endregion Constructors and Destructors

        #region Public Methods and Operators

        /// <summary>
        /// The replace.
        /// </summary>
        /// <param name="property">
        /// The property.
        /// </param>
        /// <param name="toBeReplacedWith">
        /// To be replaced with.
        /// </param>
        /// <param name="referenceItem">
        /// The object.
        /// </param>
        public override void Replace(
            IProperty property,
            SourceParameterItem toBeReplacedWith,
            IReferenceItem referenceItem)
        {
            // Only a fixed, non-bound value can set a security level, so a bound replacement is
            // ignored.
            if (!(toBeReplacedWith is NonbindingSourceParameterItem nonbindingSourceParameterItem))
                return;

            // The value is parsed with the invariant culture, so the number is read the same way
            // on every locale; for example "3" becomes 3.
            int selectedValue = Convert.ToInt32(nonbindingSourceParameterItem.NonbindingData, CultureInfo.InvariantCulture);
            // An IntValue that already holds the same number is left in place, so no replaced
            // event is raised.
            if (property.Value is IntValue intValue && intValue.Value.Equals(selectedValue))
                return;

            property.Value = new IntValue(selectedValue);
            RaiseItemReplacedEvent();
        }

        /// <inheritdoc />
        public override void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            // security level not supported in expressions
        }


        /// <summary>
        /// Undoes the replace.
        /// </summary>
        /// <param name="property">
        /// The property.
        /// </param>
        /// <param name="toBeReplacedWith">
        /// To be replaced with.
        /// </param>
        /// <param name="referenceItem">
        /// The object.
        /// </param>
        public override void UndoReplace(
            IProperty property,
            SourceParameterItem toBeReplacedWith,
            IReferenceItem referenceItem)
        {
            // Undo restores the previous level by parsing the stored BindingExpression as an
            // invariant-culture integer, and it raises no replaced event.
            property.Value = new IntValue(Convert.ToInt32(BindingExpression, CultureInfo.InvariantCulture));
        }

        /// <inheritdoc />
        public override void UndoReplace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            // security level not supported in expressions
        }

        #endregion
    }
}
