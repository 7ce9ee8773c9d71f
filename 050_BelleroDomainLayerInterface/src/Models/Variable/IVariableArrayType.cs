/*
 * Describes an array type by its name, its element type and its dimensions.
 */
namespace Bellero.DomainLayer.Interface.Models.Variable
{
    using System.Collections.Generic;

    public interface IVariableArrayType
    {
        IEnumerable<IDimension> Dimensions { get; set; }
        VariableTypes ElementType { get; set; }
        string Name { get; set; }
    }
}
