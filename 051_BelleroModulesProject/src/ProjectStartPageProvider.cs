using System;
using System.Collections.Generic;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;

namespace Bellero.Modules.Project
{
    /// <summary>
    /// Handles providing the template view models to the start page.
    /// </summary>
    /// <seealso cref="Bellero.Core.ApplicationServices.IStartPageItemProvider" />
    public class ProjectStartPageProvider : IStartPageItemProvider
    {
        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectStartPageProvider"/> class.
        /// </summary>
        /// <param name="uiServiceProvider">The UI service provider.</param>
        /// <exception cref="ArgumentNullException">uiServiceProvider</exception>
        public ProjectStartPageProvider([NotNull] IUIServiceProvider uiServiceProvider)
        {
            _uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
        }
        #endregion

        #region [Fields]
        private readonly IUIServiceProvider _uiServiceProvider;
        #endregion

        #region [Methods]/
        /// <summary>
        /// Gets then start page item - template view model.
        /// </summary>
        public IEnumerable<IStartPageItem> GetStartPageItems()
        {
            // Always returns exactly one item. The cast throws if the object resolved as
            // "ProjectViewModel" is not an IStartPageItem.
            return new[] { (IStartPageItem)_uiServiceProvider.Resolve<object>("ProjectViewModel") };
        }
        #endregion
    }
}
