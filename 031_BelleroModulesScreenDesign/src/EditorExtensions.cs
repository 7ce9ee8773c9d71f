/*
 * Stores at most one editor extension per type, keyed by the generic type argument given at
 * registration rather than by the instance's runtime type, and returns them singly by that type or
 * all together.
 */
using System.Collections.Generic;
using BelleRo.ScreenDesigner.Core.Extensions;

namespace Bellero.Modules.ScreenDesign
{
    public class EditorExtensions : IEditorExtensions
    {
        public void RegisterExtension<T>(T extension) where T : class, IEditorExtension {
            // Registering again under the same T replaces the earlier extension; registering under
            // an interface and under a concrete class creates two separate entries.
            _extensions[typeof(T)] = extension;
        }

        public ICollection<IEditorExtension> GetExtensions(){
            // The dictionary's live value collection is returned, so it reflects later
            // registrations.
            return _extensions.Values;
        }

        public T GetExtension<T>() where T : class, IEditorExtension {
            // Returns null when nothing was registered under exactly this T.
            return _extensions.TryGetValue(typeof(T), out IEditorExtension extension) ? extension as T : default(T);
        }

        #region -- Fields
        private readonly Dictionary<System.Type, IEditorExtension> _extensions = new Dictionary<System.Type, IEditorExtension>();
        #endregion

        #region -- Constructors
        public EditorExtensions() {
        }
        #endregion
    }
}
