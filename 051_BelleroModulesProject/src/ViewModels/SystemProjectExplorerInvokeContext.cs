namespace Bellero.Modules.Project.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Domain.Core.Common;
    using Microsoft.Practices.Prism.PubSubEvents;
    using SE.Swf.T2TSystemEnvironment;

    public class SystemProjectExplorerInvokeContext
    {
        #region Fields

        /// <summary>
        /// A public field rather than a property. It takes the new folder, the project file name and
        /// the current folder, and returns whether the save succeeded.
        /// </summary>
        public Func<string, string, string, Task<bool>> SaveAsCallBack;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The publish hooks are optional delegates, and callers must check them for null before
        /// invoking.
        /// </summary>
        public Action AfterPublish
        {
            get; set;
        }

        public Action BeforePublish
        {
            get; set;
        }

        public Action CanOpenLockedProject
        {
            get; set;
        }

        public string CurrentOpenProject
        {
            get; set;
        }

        public IEventAggregator EventAggregator
        {
            get; set;
        }

        public string ParticipantProjectPath
        {
            get; set;
        }

        public Action SaveNewProject
        {
            get; set;
        }

        public SystemFacade SystemFacade
        {
            get; set;
        }

        public IEventManager EventManager
        {
            get; set;
        }

        #endregion Properties
    }
}
