/*
 * Variable types marked as unsupported for level variables: BOOL, Block, RandomAccess, FiFo, LiFo,
 * Array, Frames and NONE.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;

namespace Bellero.PropertyInspector.Defines
{
    public static class VariableSelectorConstants
    {
        public static List<VariableTypes> UnsupportedLevelVariables = new List<VariableTypes>
                                                              {
                                                                   VariableTypes.BOOL, VariableTypes.Block, VariableTypes.RandomAccess, VariableTypes.FiFo, VariableTypes.LiFo, VariableTypes.Array, VariableTypes.Frames, VariableTypes.NONE
                                                              };
    }
}
