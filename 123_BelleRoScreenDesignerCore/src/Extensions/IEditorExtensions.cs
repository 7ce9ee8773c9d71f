using System.Collections.Generic;

namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>
    /// The extensions a screen editor was given, looked up by the type they were registered under.
    /// </summary>
    public interface IEditorExtensions
    {
        void RegisterExtension<T>(T extension) where T : class, IEditorExtension;

        ICollection<IEditorExtension> GetExtensions();

        T GetExtension<T>() where T : class, IEditorExtension;
    }
}
