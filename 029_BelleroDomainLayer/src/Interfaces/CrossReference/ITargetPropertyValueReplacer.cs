/*
 * Replaces a source inside target property values, either in one IProperty with its reference item
 * or in a read-only collection of tokens. Each replace has an undo that takes the same arguments.
 * BindingExpression, Expression and PropertyObject are settable state on the replacer, and the
 * factory chooses a replacer from the replacement source.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface ITargetPropertyValueReplacer
    {
        string BindingExpression { get; set; }
        string Expression { get; set; }
        IPropertyObject PropertyObject { get; set; }

        void Replace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem);
        void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith);
        void UndoReplace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem);
        void UndoReplace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith);
    }

    public interface ITargetPropertyValueReplacerFactory
    {
        ITargetPropertyValueReplacer GetTargetPropertyValueReplacer(SourceParameterItem toBeReplacedWith);
    }
}
