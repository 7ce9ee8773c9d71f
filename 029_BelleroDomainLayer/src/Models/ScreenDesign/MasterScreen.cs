using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    /// <summary>
    /// Master Screen model
    /// </summary>
    internal sealed partial class MasterScreen : Screen, IMasterScreen
    {

        private IList<IDictionary<string, object>> conditionalExpressions;
        private ITargetService mTargetService;
        private IPropertyCollection properties;
        private dynamic script;
        private IEventPublisher serviceEventHandler;
        private IList<IDictionary<string, object>> systemOperations;
        private List<string> existingNames = new List<string>();

        /// <summary>
        /// Master screen create parameterized constructor.
        /// </summary>
        /// <param name="masterScreenType">The type of master screen.</param>
        /// <param name="service">The service.</param>
        /// <param name="_propFactory">The creator of PropertyItems for current model.</param>
        /// <param name="_serviceEventHandler">The publisher for some service level events, for instance ComponentChangeEvents.</param>
        /// <param name="_scriptAccessService">The script access service.</param>
        /// <param name="_modelFactory">The factory for current model.</param>
        public MasterScreen(string masterScreenType, ITargetService service, IPropertyFactory _propFactory, IEventPublisher _serviceEventHandler, IScriptAccessService _scriptAccessService, IGraphicObjectModelFactory _modelFactory) :
            base(_propFactory, service, "MasterScreen", _serviceEventHandler, _scriptAccessService)
        {
            NameSupported = true;
            MasterScreenType = masterScreenType;
            Type = ScreenDesignItemType.MasterScreen.ToString();
            modelFactory = _modelFactory;
            mTargetService = service;
            serviceEventHandler = _serviceEventHandler;
            properties = new PropertyCollection();
            PropertyObjects = new System.Collections.ObjectModel.ObservableCollection<IPropertyObject>();
            CreateGlobalProperties();
            CreateProperties();
            conditionalExpressions = new List<IDictionary<string, object>>();

          // Subscribed last, after the property set is built, so the handler does not fire for the
          // initial property creation.
          this.Properties.PropertyChanged += OnPropertiesPropertyChanged;
        }


        /// <summary>
        /// Master screen model construc
        /// </summary>
        /// <param name="_id"></param>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <param name="_modelFactory"></param>
        /// <param name="_propFactory"></param>
        /// <param name="service"></param>
        /// <param name="_serviceEventHandler"></param>
        /// <param name="_scriptAccessService"></param>
        public MasterScreen(int _id, string type, IDictionary<string, object> data, IGraphicObjectModelFactory
            _modelFactory, IPropertyFactory _propFactory, ITargetService service, IEventPublisher
            _serviceEventHandler, IScriptAccessService _scriptAccessService) : this(type, service, _propFactory,
            _serviceEventHandler, _scriptAccessService, _modelFactory)
        {
            // Name and Description are optional in saved data; a value that is not a string
            // becomes null through the as cast.
            if(data.ContainsKey("Name"))
            {
                Name = data["Name"] as string;
            }
            if(data.ContainsKey("Description"))
            {
                Description = data["Description"] as string;
            }
            // OriginalId is set to the same id as Id on load so later id changes can still be
            // related to the saved id.
            Id = _id;
            OriginalId = _id;
            // Children are built before the operation loader and FromDictionary run, so both see
            // the full child tree.
            InitChildren(data);

            _asyncLoader = new AsyncOperationLoader(data, this, service);
            // Initialization holds the pending operation load; callers that need operations must
            // await it because the constructor returns before it completes.
            Initialization = _asyncLoader.InitializeOperationsAsync();
            FromDictionary(data);
        }

        /// <summary>
        /// Gets or sets the Master Screen script objects
        /// </summary>
        public dynamic Script
        {
            get
            {
                if (script != null) { return script; }
                else
                {
                    // The navigation script is loaded lazily on first access and cached in the
                    // field; the path depends on MasterScreenType, so changing the type afterwards
                    // does not reload a cached script.
                    string scriptFilePath = ScriptFilePathHelper.GetBelleroScriptFilePath(this.MasterScreenType, "Navigation");
                    script = scriptAccessService.Get(scriptFilePath,false);
                    // Merge runs only when the script was found, but SetGlobalScript below is
                    // called even with null, and a null result is not cached, so the next access
                    // retries the lookup.
                    if (script != null)
                    {
                        // Merge BelleroScript into Script.
                        script.Merge(BelleroScript);
                    }
                    this.SetGlobalScript(script);
                    return script;
                }
            }
            set
            {
                script = value;
            }
        }


        public IList<IDictionary<string, object>> ConditionalExpressions
        {
            get { return conditionalExpressions; }
            set { conditionalExpressions = value; }
        }
        public IGraphicObjectModelFactory Factory
        {
            get
            {
                return modelFactory;
            }
        }

        /// <summary>
        /// Gets or sets the type of master screen.
        /// </summary>
        /// <value>
        /// The MasterScreenType.
        /// </value>
        public string MasterScreenType { get; set; }

        /// <summary>
        /// Gets the selected target resolution.
        /// </summary>
        /// <value>
        /// The selected target resolution.
        /// </value>
        public ITargetResolution SelectedTargetResolution
        {
            get
            {
                return mTargetService.Target.TargetDeviceInfo.Resolution;
            }
        }

        /// <summary>
        /// Gets the sytem level expressions.
        /// </summary>
        /// <value>
        /// The system expressions.
        /// </value>
        public IList<IDictionary<string, object>> SystemExpression
        {
            get { return GetSystemExpressions(); }
        }

        /// <summary>
        /// Gets or sets the system operation.
        /// </summary>
        /// <value>
        /// The system operation.
        /// </value>
        public IList<IDictionary<string, object>> SystemOperation
        {
            get
            {
                // When no operations were assigned, a fresh list is computed on every read and is
                // not stored, so edits to that returned list are not kept.
                if (systemOperations == null)
                    return GetSystemOperations();
                return systemOperations;
            }
            set
            {
                systemOperations = value;
            }
        }

        /// <summary>
        /// Does clone operation
        /// </summary>
        /// <returns></returns>
        public override IScreen CloneScreen()
        {
            MasterScreen masterScreen = base.CloneScreen() as MasterScreen;
            if (masterScreen != null)
            {
                // The clone shares the same script object rather than loading its own, so state
                // held in the script is common to both screens; reading Script here also forces
                // this screen's lazy load.
                masterScreen.Script = this.Script;
            }
            return masterScreen;
        }

        /// <summary>
        /// Gets the save dictionary.
        /// </summary>
        /// <returns></returns>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            IDictionary<string, object> result = base.GetSaveDictionary();
            // Add throws if the base dictionary already holds "MasterScreenType"; the key is read
            // back as the type argument when the screen is reloaded.
            result.Add("MasterScreenType", MasterScreenType);
            return result;
        }

        public override void UpdateMasterScreen()
        {
            UpdateMasterScreen(this, this.Properties);
        }

        public override void UpdateMasterScreenProperties(string propertyName, object data)
        {
            UpdateScreenProperties(propertyName, data, this.Id);
        }


        /// <summary>
        /// Removes the click trigger properties.
        /// </summary>
        /// <param name="masterScreen">The master screen.</param>
        private void RemoveClickTriggerProperties(IPropertyObject masterScreen)
        {
            // Only direct children of type "Switch" lose their ClickTrigger properties; deeper
            // descendants are not visited.
            foreach (IPropertyObject child in masterScreen.PropertyObjects)
            {
                if (child.Type == "Switch")
                {
                    this.RemoveProperties(child, "ClickTrigger");
                }
            }
        }

        /// <summary>
        /// Clears the screens.
        /// </summary>
        /// <param name="masterScreenType">Type of the master screen.</param>
        public static void ClearScreens(string masterScreenType)
        {
            // Static, so it cannot use the instance script or its merged Bellero script; it
            // loads the navigation script for the given type directly and does nothing if the
            // service or script is missing.
            var scriptservice = Bellero.ScriptServices.Services.ScriptAccessService.Instance;
            string scriptFilePath = ScriptFilePathHelper.GetBelleroScriptFilePath(masterScreenType, "Navigation");
            IScriptTable table = scriptservice?.Get(scriptFilePath,false);
            // Each script entry point is optional; a navigation type without the function simply
            // skips the step.
            if (table != null && table.ContainsKey("ClearScreens"))
            {
                table.Invoke("ClearScreens");
            }
        }

        public void AddChildrenForNavigationTypeChange()
        {
            if (Script.ContainsKey("AddChildrenForNavigationTypeChange"))
            {
                Script.Invoke("AddChildrenForNavigationTypeChange", this);
            }
        }

        public void AddNavigationScreen(int id, IPropertyObject target, int index = -1)
        {
            if (Script.ContainsKey("AddNavigationScreen"))
            {
                // The target argument is not passed to the script; only the screen, id and index
                // go through, with -1 as the default index.
                Script.Invoke("AddNavigationScreen", this, id, index);
            }
        }

        public void AddNavigationSwitch(IPropertyObject navigationSwitch)
        {
            if (Script.ContainsKey("AddNavigationSwitch"))
            {
                Script.Invoke("AddNavigationSwitch", this, navigationSwitch);
            }
        }

        public void AddNavigationSwitches(IEnumerable<IPropertyObject> navigationSwitches)
        {
            // Empty or null input never reaches the script, and the sequence is materialized with
            // ToList so the script receives a list that is enumerated once.
            if (navigationSwitches != null && navigationSwitches.Any() &&
                Script.ContainsKey("AddNavigationSwitches"))
            {
                Script.Invoke("AddNavigationSwitches", this, navigationSwitches.ToList());
            }
        }

        public void AddSystemObject(IPropertyObject parent, IPropertyObject obj)
        {
            // Appends without checking for duplicates or null; the caller decides placement.
            parent.PropertyObjects.Add(obj);
        }
    }
}
