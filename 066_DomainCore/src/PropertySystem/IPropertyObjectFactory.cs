using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>Creates a new project object of a kind, with its default values, as the editors add it.</summary>
    public interface IPropertyObjectFactory
    {
        /// <summary>A new object of <paramref name="objectType"/> (of <paramref name="subType"/> where the kind has variants).</summary>
        PropertyObject CreatePropertyObject(ObjectType objectType, string subType = null, object parameter = null, object context = null);

        /// <summary>A copy of <paramref name="source"/> and of the objects below it, with new ids unless <paramref name="options"/> keeps them.</summary>
        PropertyObject CreateCopy(PropertyObject source, CopyOptions options = null);

        /// <summary>A new script block of the kind <paramref name="type"/> made from the definition <paramref name="scriptTypeName"/>.</summary>
        Scripting.ScriptBlock CreateScriptObject(Scripting.ScriptBlockType type, string scriptTypeName);
    }

    /// <summary>What a copy of a project object takes over from its source.</summary>
    public class CopyOptions
    {
        public CopyOptions(bool copyExternalLanguageData = false, bool keepUniqueIds = false)
        {
            CopyExternalLanguageData = copyExternalLanguageData;
            KeepUniqueIds = keepUniqueIds;
        }

        /// <summary>Whether the texts of the object that stand in the language table go with the copy.</summary>
        public bool CopyExternalLanguageData { get; }

        /// <summary>Whether the copy keeps the ids of its source (a backup) rather than getting new ones.</summary>
        public bool KeepUniqueIds { get; }
    }

    public static class PropertyObjectFactoryExtensions
    {
        /// <summary>A new object of <paramref name="objectType"/> as a <typeparamref name="T"/>.</summary>
        public static T CreatePropertyObject<T>(this IPropertyObjectFactory factory, ObjectType objectType, string subType = null, object parameter = null, object context = null)
            where T : PropertyObject =>
            (T)factory.CreatePropertyObject(objectType, subType, parameter, context);
    }
}
