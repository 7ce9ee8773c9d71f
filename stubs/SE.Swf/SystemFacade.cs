// Stand-in for the system environment's facade (namespace SE.Swf.T2TSystemEnvironment), the entry a tool
// initializes with its settings file, tool connector and dialog service, and asks for services and views.
// No system project repository runs here: the facade serves no service and no view (each lookup gives an
// empty value), so the designer runs stand-alone.
using System;

namespace SE.Swf.T2TSystemEnvironment
{
    public class SystemFacade
    {
        public ServiceSet Services { get; } = new ServiceSet();

        public ServiceSet Views { get; } = new ServiceSet();

        public string SettingsFilePath { get; private set; }

        public IToolConnector ToolConnector { get; private set; }

        public IMessageDialogService MessageDialogService { get; private set; }

        public void Initialize(string settingsFilePath, IToolConnector toolConnector,
            IMessageDialogService messageDialogService, bool isStandAloneTool)
        {
            SettingsFilePath = settingsFilePath;
            ToolConnector = toolConnector;
            MessageDialogService = messageDialogService;
        }
    }

    /// <summary>
    /// The facade's services or views by type; none is registered without a running system environment.
    /// </summary>
    public class ServiceSet
    {
        public Lazy<T> GetService<T>() where T : class => new Lazy<T>(() => null);

        public Lazy<T> GetUserControl<T>() where T : class => new Lazy<T>(() => null);
    }
}
