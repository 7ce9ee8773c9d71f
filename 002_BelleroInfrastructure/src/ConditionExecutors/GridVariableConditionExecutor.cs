/*
 * Decides whether a condition holds for one property of a variable. It uses the variable's source
 * and type, plus the "IsSymbolFolder" value supplied through the base class's dependent-property
 * store. Names other than the three handled give true, and so do variable types that "Size"
 * doesn't handle.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.Infrastructure.Interfaces.ConditionExecutors;

namespace Bellero.Infrastructure.ConditionExecutors
{
    public class GridVariableConditionExecutor : AbstractConditionExecutor, IVariableConditionExecutor
    {
        public bool ConditionPropertyExecute(IVariable variable, string propertyName)
        {
            var value = true;
            switch (propertyName)
            {
                case "RetentiveEnabled":
                    bool isSystemFolder;

                    // Acts only when "IsSymbolFolder" was added with a non-null value whose text
                    // parses as a bool; if it is missing, null or unparsable, the result stays
                    // true.
                    if (mDependentProperties.ContainsKey("IsSymbolFolder") && mDependentProperties["IsSymbolFolder"] != null &&
                        bool.TryParse(mDependentProperties["IsSymbolFolder"].ToString(), out isSystemFolder))
                    {
                        // For example, folder false with source "Internal" gives true, while
                        // folder true gives false whatever the source is.
                        value = !isSystemFolder && string.Equals(variable.Source, "Internal");
                    }
                    break;
                case "Size":
                    switch (variable.VariableType)
                    {
                        case VariableTypes.String:
                            // A string variable gets true for any source other than "Internal",
                            // and for "Internal" only when variable length is off.
                            value = string.Equals(variable.Source, "Internal") && !variable.EnableVariableLength ||
                                    !string.Equals(variable.Source, "Internal");
                            break;
                        case VariableTypes.Array:
                            // An array variable is the reverse of InitialValue below: true only
                            // when the source isn't "Internal".
                            value = !string.Equals(variable.Source, "Internal");
                            break;
                    }
                    break;
                case "InitialValue":
                    value = string.Equals(variable.Source, "Internal");
                    break;
            }
            return value;
        }
    }
}
