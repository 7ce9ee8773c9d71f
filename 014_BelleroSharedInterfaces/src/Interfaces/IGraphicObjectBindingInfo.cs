/*
 * Describes one graphic object binding: its source, its source variable, its target properties as
 * objects and as names, an increment expression, a selection flag and an error that can be set or
 * cleared.
 */
using Bellero.SharedInterfaces.Helper;
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IGraphicObjectBindingInfo
    {
        string BindingSource { get; }

        IncrementExpression Increment { get; set; }

        bool IsSelected { get; set; }

        string SourceVariableName { get; }

        IList<IProperty> TargetProperties { get; }

        IList<string> TargetPropertyNames { get; }

        void ClearError();

        void SetError(string error);
    }
}
