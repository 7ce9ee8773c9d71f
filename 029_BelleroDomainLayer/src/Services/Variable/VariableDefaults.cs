/*
 * Groups fixed string values shared within the Variable services namespace; the class holds no
 * state.
 */
using System;

namespace Bellero.DomainLayer.Services.Variable
{
    public class VariableDefaults
    {
        public const string Internal = "INTERNAL";

        public const string VariableCountErrorKey = "ERROR_MAX_VARIABLECOUNT";


        public const string Index = "Index";
        public const string Tag = "Tag";
    }
}
