/*
 * Orders values by their VariableTypes underlying integer. Non-VariableTypes objects sort before
 * any VariableTypes value and compare equal to each other.
 */
using System.Collections;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;

namespace Bellero.Modules.Variables.ViewModels
{
    public class TypeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if ((x is VariableTypes) == false)
            {
                if ((y is VariableTypes) == false)
                    return 0;
                return -1;
            }
            if ((y is VariableTypes) == false)
                return 1;
            VariableTypes c2 = (VariableTypes)x;
            VariableTypes c1 = (VariableTypes)y;
            // For x with value 3 and y with value 1 this returns 2, so x sorts after y.
            return ((int)c2 - (int)c1);
        }
    }
}
