/*
 * Builds screen-design models, either fresh from a type name or restored from a saved data
 * dictionary. The single-argument entry points classify the name with ContainerTypeHelper against
 * the container, clipart and compound lists read from the target service, then call a private
 * wrapper around each model's constructor. Fresh models run their script's InitializeProperties
 * hook, and every path gives the result the theme currently selected in the theme manager.
 * Validation setup differs by entry point. The target service can be swapped through
 * SetTargetService, and every later creation reads its accessors and theme manager at call time.
 */
using System;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Services;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign.GraphicObject
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506",
        Justification = "Interface IGraphicObjectModelFactory defines many Create functions.")]
    internal sealed class GraphicObjectModelFactory : IGraphicObjectModelFactory
    {
        // コンストラクタ
        public GraphicObjectModelFactory(ITargetService _targetService, IPropertyFactory _propFactory, IServiceEventHandler _serviceEventHandler)
        {
            targetService = _targetService;
            propFactory = _propFactory;
            // If the handler passed in is a different IServiceEventHandler implementation, the
            // cast leaves this field null, and that null is handed to every model built.
            serviceEventHandler = _serviceEventHandler as EventHandlers.ServiceEventHandler;
            // The one store fetched here is passed to every graphic-object constructor below.
            defaultPropertyStore = DefaultPropertyStore.GetInstance();
        }

        // create model by model type name; the model kind is taken from the type name as in CreateModelFromData.
        public IPropertyObject CreateModel(string type)
        {
            // The lists are fetched on each call, so a target service replaced through
            // SetTargetService takes effect right away.
            var containerTypes = targetService.ScriptAccessor.ContainerTypes;
            var clipartTypes = targetService.ScriptAccessor.ClipartTypes;
            var compoundObjectTypes = targetService.CompoundAccessor.CompoundObjectTypes;

            // ObjectType values without a case (PropertyObject, Screen, Content, MasterScreen,
            // GlobalScript, None) all build a plain GraphicObject; for example, "Screen" gives a
            // GraphicObject model, not a screen.
            switch (ContainerTypeHelper.GetObjectType(type, containerTypes, compoundObjectTypes, clipartTypes))
            {
                case ObjectType.Container:
                    return this.CreateModel(type, ModelType.Container);
                case ObjectType.Frame:
                    return this.CreateModel(type, ModelType.Frame);
                case ObjectType.Slider:
                    return this.CreateModel(type, ModelType.Slider);
                case ObjectType.Compound:
                    return this.CreateModel(type, ModelType.Compound);
                case ObjectType.GroupObject:
                    return this.CreateModel(type, ModelType.GroupObject);
                case ObjectType.Clipart:
                    return this.CreateModel(type, ModelType.Clipart);
                default:
                    return this.CreateModel(type, ModelType.GraphicObject);
            }
        }

        // create model by model type name, and model type.
        public IPropertyObject CreateModel(string type, ModelType modelType)
        {
            IPropertyObject model;

            switch (modelType)
            {
                case ModelType.GraphicObject:
                    model = this.CreateGraphicObjectModel(type);
                    break;
                case ModelType.Frame:
                    model = this.CreateFrameModel(type);
                    break;
                case ModelType.Slider:
                    model = this.CreateSliderModel(type);
                    break;
                case ModelType.Container:
                    model = this.CreateContainerModel(type);
                    break;
                case ModelType.GroupObject:
                    model = this.CreateGroupObjectModel(type);
                    break;
                case ModelType.Compound:
                    model = this.CreateCompoundModel(type);
                    break;
                case ModelType.Clipart:
                    model = this.CreateClipart(type);
                    break;
                default:
                    // An unknown ModelType returns before the script hook, theme and validation
                    // steps run.
                    return null;
            }
            // The script hook runs before the theme is assigned. Only the simulation validation
            // properties are set up afterwards; InitializeValidation and ValidateProperties are
            // not called on this path.
            InitializeProperties(model);
            ApplyThemeTo(model);

            var vt = model as IValidationTarget;
            vt?.InitializeSimulationValidationProperties();

            return model;
        }

        // create model by model type name, and data source.
        public IPropertyObject CreateModelFromData(string type, IDictionary<string, object> data)
        {
            var containerTypes = targetService.ScriptAccessor.ContainerTypes;
            var clipartTypes = targetService.ScriptAccessor.ClipartTypes;
            var compoundObjectTypes = targetService.CompoundAccessor.CompoundObjectTypes;
            IPropertyObject model;

            // Unlike CreateModel, this path calls no InitializeProperties script and does no
            // validation setup; only the theme is applied after construction.
            switch (ContainerTypeHelper.GetObjectType(type, containerTypes, compoundObjectTypes, clipartTypes))
            {
                case ObjectType.Container:
                    // Container and GroupObject both restore a Container with the same arguments;
                    // only frame, slider and compound also receive the type name.
                    model = this.CreateContainerModelFromData(data);
                    break;
                case ObjectType.PropertyObject:
                    model = this.CreateGraphicObjectModelFromData(data);
                    break;
                case ObjectType.Frame:
                    model = this.CreateFrameModelFromData(type, data);
                    break;
                case ObjectType.Slider:
                    model = this.CreateSliderModelFromData(type, data);
                    break;
                case ObjectType.Compound:
                    model = this.CreateCompoundModelFromData(type, data);
                    break;
                case ObjectType.GroupObject:
                    model = this.CreateGroupObjectModelFromData(data);
                    break;
                case ObjectType.Clipart:
                    model = this.CreateClipart(data);
                    break;
                default:
                    model = this.CreateGraphicObjectModelFromData(data);
                    break;
            }

            ApplyThemeTo(model);

            return model;
        }

        // create model by model type name, model type and data.
        public IPropertyObject CreateModelFromData(string type, IDictionary<string, object> data, ModelType modelType)
        {
            IPropertyObject model;

            // Only container, frame and slider kinds can be restored here; any other ModelType
            // yields null with no theme or validation.
            switch (modelType)
            {
                case ModelType.Container:
                    model = this.CreateContainerModelFromData(data);
                    break;
                case ModelType.Frame:
                    model = this.CreateFrameModelFromData(type, data);
                    break;
                case ModelType.Slider:
                    model = this.CreateSliderModelFromData(type, data);
                    break;
                default:
                    return null;
            }

            ApplyThemeTo(model);

            var target = model as IValidationTarget;

            if (target != null)
            {
                // Validation runs in three steps: simulation properties first, then validation
                // setup, then a check of the current property values.
                target.InitializeSimulationValidationProperties();
                target.InitializeValidation();
                target.ValidateProperties();
            }

            return model;
        }

        /// <summary>
        /// Create screen model by type. If the type is "Blank", "Left", "Icon", "Slide", create master screen model.
        /// Otherwise create screen model.
        /// </summary>
        /// <param name="type">screen type name</param>
        /// <returns>ScreenModel.</returns>
        public IScreen CreateScreenModel(string type)
        {
            // Only these four exact, case-sensitive names produce a master screen; any other
            // value, including null, produces an ordinary screen.
            if (type == "Blank" || type == "Left" || type == "Icon" || type == "Slide")
            {
                return this.CreateMasterScreen(type);
            }
            else
            {
                return this.CreateScreenOrContentModel(type);
            }
        }

        public IScreen CreateScreenModelFromData(int id, IDictionary<string, object> data)
        {
            // as of V4.1, type is stored to MasterScreenType
            string type;
            // MasterScreenType wins over Type when both keys exist. If neither key exists, or the
            // value isn't a string, the type ends up empty or null and an ordinary Screen is
            // built.
            if (data.ContainsKey("MasterScreenType"))
            {
                type = data["MasterScreenType"] as string;
            }
            else if(data.ContainsKey("Type"))
            {
                type = data["Type"] as string;
            }
            else
            {
                type = string.Empty;
            }
            IScreen screen = null;

            if (type == "Blank" || type == "Left" || type == "Icon" || type == "Slide")
            {
                var ms = new MasterScreen(id, type, data, this, propFactory, targetService, serviceEventHandler,
                    targetService.ScriptAccessor);
                // After the theme is set, the master screen is prepared in order: system
                // properties for itself and its descendants are read from data, then its root
                // container is set, then the containers that accept children are set.
                ms.Theme = targetService.ThemeManager.SelectedTheme.Name;
                ms.SetSystemPropertiesForSelfAndDesendentsFromData();
                ms.SetRootContainer();
                ms.SetContainersThatAcceptChildren();
                screen = ms;
            }
            else
            {
                // An ordinary screen restored from data gets only the theme before the shared
                // validation steps below.
                screen = new Screen(id, type, data, this, propFactory, targetService, serviceEventHandler, targetService.ScriptAccessor);
                screen.Theme = targetService.ThemeManager.SelectedTheme.Name;
            }

            var target = screen as IValidationTarget;

            if (target != null)
            {
                target.InitializeSimulationValidationProperties();
                target.InitializeValidation();
                target.ValidateProperties();
            }

            return screen;
        }

        // テーマを適用する
        private void ApplyThemeTo(IPropertyObject obj)
        {
            if (obj != null)
            {
                // The name is read from the theme manager on every call, so each model takes
                // whatever theme is selected at its creation.
                obj.Theme = targetService.ThemeManager.SelectedTheme.Name;
            }
        }

        private IPropertyObject CreateClipart(string type)
        {
            return new Clipart(type, propFactory, targetService.ScriptAccessor, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IPropertyObject CreateClipart(IDictionary<string, object> data)
        {
            return new Clipart(data, propFactory, targetService.ScriptAccessor, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        // create compound model.
        private IPropertyObject CreateCompoundModel(string type)
        {
            // Compound objects receive this factory and the whole target service, whereas the
            // other wrappers pass only its script accessor and theme manager.
            return new CompoundObject(type, this, targetService, propFactory, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        // create compound model from data source.
        private IPropertyObject CreateCompoundModelFromData(string type, IDictionary<string, object> data)
        {
            return new CompoundObject(data, type, this, targetService, propFactory, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IPropertyObject CreateContainerModel(string type)
        {
            return new Container(type, targetService.ScriptAccessor, propFactory, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IPropertyObject CreateContainerModelFromData(IDictionary<string, object> data)
        {
            // The from-data Container constructor also receives this factory; the fresh one does
            // not.
            return new Container(data, targetService.ScriptAccessor, this, propFactory, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IPropertyObject CreateFrameModel(string type)
        {
            return new ContentDisplay(type, targetService.ScriptAccessor, propFactory, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IPropertyObject CreateFrameModelFromData(string type, IDictionary<string, object> data)
        {
            return new ContentDisplay(data, type, targetService.ScriptAccessor, propFactory, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IPropertyObject CreateGraphicObjectModel(string type)
        {
            return new Models.ScreenDesign.GraphicObjects.GraphicObject(type, propFactory, targetService.ScriptAccessor, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IPropertyObject CreateGraphicObjectModelFromData(IDictionary<string, object> data)
        {
            return new Models.ScreenDesign.GraphicObjects.GraphicObject(data, propFactory, targetService.ScriptAccessor, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IPropertyObject CreateGroupObjectModel(string type)
        {
            // Built exactly like CreateContainerModel; only the ObjectType or ModelType that
            // routed here differs.
            return new Container(type, targetService.ScriptAccessor, propFactory, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IPropertyObject CreateGroupObjectModelFromData(IDictionary<string, object> data)
        {
            return new Container(data, targetService.ScriptAccessor, this, propFactory, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IScreen CreateMasterScreen(string type)
        {
            // Children are created before the theme is assigned and before validation runs.
            var screen = new MasterScreen(type, targetService, propFactory, serviceEventHandler, targetService.ScriptAccessor, this);
            screen.CreateChildren();
            screen.Theme = targetService.ThemeManager.SelectedTheme.Name;
            var target = screen as IValidationTarget;

            if (screen != null)
            {
                target.InitializeSimulationValidationProperties();
                target.InitializeValidation();
                target.ValidateProperties();
            }

            return screen;
        }

        private IScreen CreateScreenOrContentModel(string type)
        {
            // Unlike CreateMasterScreen, this path assigns no theme and creates no children before
            // validation.
            var screen = new Screen(propFactory, targetService, type, serviceEventHandler, targetService.ScriptAccessor);
            var target = screen as IValidationTarget;

            if (screen != null)
            {
                target.InitializeSimulationValidationProperties();
                target.InitializeValidation();
                target.ValidateProperties();
            }

            return screen;
        }

        private IPropertyObject CreateSliderModel(string type)
        {
            return new SlideContentDisplay(type, targetService.ScriptAccessor, propFactory, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        private IPropertyObject CreateSliderModelFromData(string type, IDictionary<string, object> data)
        {
            return new SlideContentDisplay(data, type, targetService.ScriptAccessor, propFactory, serviceEventHandler, targetService.ThemeManager, defaultPropertyStore);
        }

        /// <summary>
        /// The hook runs only when Script is an IScriptTable holding an "InitializeProperties"
        /// entry; a null Script makes the condition false. The model itself is passed as the
        /// argument.
        /// </summary>
        private void InitializeProperties(IPropertyObject obj)
        {
            // Scriptがnullの時やInitializePropertiesが無い時は呼び出さない。
            if ((obj.Script as IScriptTable)?.ContainsKey("InitializeProperties") ?? false)
            {
                ((IScriptTable)obj.Script).Invoke("InitializeProperties", obj);
            }
        }

        /// <summary>このファクトリが使用するTargetServiceを設定する。</summary>
        /// <param name="_targetService"></param>
        public void SetTargetService(ITargetService _targetService)
        {
            // Only this reference changes. The property factory, event handler and default store
            // kept from construction stay the same, and models already built keep what they were
            // given.
            targetService = _targetService;
        }

        private IDefaultPropertyStore defaultPropertyStore;
        private IPropertyFactory propFactory;
        private EventHandlers.ServiceEventHandler serviceEventHandler;
        private ITargetService targetService;
    }
}
