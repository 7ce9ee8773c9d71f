/*
 * Describes how a source variable binds to target properties. It carries an increment expression,
 * start address, bit offset, child entries and an error that SetError sets and ClearError removes.
 */
namespace Bellero.DomainLayer.Interface.Models.Variable
{
    using Bellero.SharedInterfaces.Helper;
    using Bellero.SharedInterfaces.Interfaces;

    using System;
    using System.Collections.Generic;

    public interface IVariableBindingInfo : IDisposable
    {
        int BitOffset { get; }

        IList<IVariableBindingInfo> Children { get; }

        IncrementExpression Increment { get; set; }

        /// <summary>
        /// This flag and IsSelected are nullable, so they allow an unset state besides true and
        /// false.
        /// </summary>
        bool? IsBindingIncrement { get; }

        bool? IsSelected { get; set; }

        string SourceType { get; }

        string SourceVariableName { get; }

        string StartAddress { get; }

        IList<IProperty> TargetProperties { get; set; }

        IList<string> TargetPropertyNames { get; }

        string Value { get; }

        IList<IVariable> Variables { get; }

        void ClearError();

        void SetError(string error);

        /// <summary>
        /// The duplicate count is unsigned, so a negative count cannot be passed.
        /// </summary>
        bool Validate(uint duplicateCount);
    }
}
