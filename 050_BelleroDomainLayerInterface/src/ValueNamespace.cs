/*
 * Prefixes naming the domain a value reference belongs to, each starting with @. AlarmGroup begins
 * with Alarm and RecipeControl with Recipe, so prefix matching must test the longer one first or
 * compare whole tokens.
 */
namespace Bellero.DomainLayer.Interface
{
    public static class ValueNamespace
    { 
        public const string Alarm = "@Alarm";
        public const string AlarmGroup = "@AlarmGroup";
        public const string DataLogging = "@DataLogging";
        public const string OperationLog = "@OperationLog";
        public const string Property = "@Property";
        public const string Recipe = "@Recipe";
        public const string RecipeControl = "@RecipeControl";
        public const string ScreenObject = "@ScreenObject";
        public const string Target = "@Target";
        public const string Variable = "@Variable";
    }
}
