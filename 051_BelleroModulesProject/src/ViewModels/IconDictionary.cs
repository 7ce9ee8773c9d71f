using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Bellero.Utilities;


namespace Bellero.Modules.Project.ViewModels
{
    /// <summary>
    /// Icon Dictionary
    /// <para>Each icon key and it's brush is stored in a <see cref="Dictionary{string, object}"/> object.</para>
    /// </summary>
    [CoverageExclude]
    [Serializable]
    public class IconDictionary : Dictionary<string, object>
    {
        /// <summary>
        /// IconDictionary
        /// </summary>
        public IconDictionary()
        {
        }

        /// <summary>
        /// IconDictionary
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        protected IconDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
