/*
 * Builds a screen-design compound object from two sources: the type's definition, fetched through
 * the target service's compound accessor, and the per-instance data passed to the constructor. The
 * constructor creates empty collections, then InitializeInternal reads settings, property
 * definitions, one nested graphical object and operations from the definition, in that order. Only
 * after that is the instance data applied through FromDictionary. Theme changes are pushed down to
 * the nested property objects.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Bellero.Utilities;

using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers;

using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;

using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Defines;

namespace Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects
{
    /// <summary>
    /// Implements ICompoundObject, icompound object encapsulates the logic
    /// of compound objects
    /// </summary>
    class CompoundObject : AbstractGraphicObjectModel, ICompoundObject
    {
        readonly IGraphicObjectModelFactory _modelFactory;
        readonly ITargetService _targetService;
        /// <summary>
        /// Starts as an empty TokenNode and is replaced only when the definition contains an
        /// "Operations" entry.
        /// </summary>
        TokenNode operation;

        /// <summary>
        /// Filled from the definition's "PropertyDefinition" list and then installed as
        /// Properties.Defaults.
        /// </summary>
        IList<IProperty> propertyDefinitions;
        /// <summary>
        /// Backing field for Settings; it stays null until the Settings getter first runs.
        /// </summary>
        IDictionary<string, object> settings;

        /// <summary>
        /// Passes an empty dictionary as instance data, so only the type definition shapes the
        /// object.
        /// </summary>
        public CompoundObject(string type, IGraphicObjectModelFactory factory, ITargetService targetService, IPropertyFactory propFactory, IEventPublisher publisher, IThemeManager themeManager, IDefaultPropertyStore defaultPropertyStore)
       : this(new Dictionary<string, object>(), type, factory, targetService, propFactory, publisher, themeManager, defaultPropertyStore)
        {
        }

        public CompoundObject(IDictionary<string, object> data, string type, IGraphicObjectModelFactory factory, ITargetService targetService, IPropertyFactory propFactory, IEventPublisher publisher, IThemeManager themeManager, IDefaultPropertyStore defaultPropertyStore)
        : base(propFactory, targetService.ScriptAccessor, publisher, themeManager, type, null, defaultPropertyStore)
        {
            this.propertyDefinitions = new List<IProperty>();
            // Both collections must exist before InitializeInternal runs, because it adds to them.
            this.CompoundPropertyObjects = new ObservableCollection<IPropertyObject>();
            this.operation = new TokenNode();

            _targetService = targetService;
            _modelFactory = factory;

            this.Type = type;
            this.Name = GetName(data);

            // The type definition is loaded here, before FromDictionary applies the instance data.
            InitializeInternal();

            FromDictionary(data);
        }

        void InitializeGraphicalObjects(IDictionary<string, object> data)
        {
            if (data.ContainsKey("GraphicalObjects"))
            {
                var godata = data["GraphicalObjects"] as IDictionary<string, object>;
                // A "GraphicalObjects" value that is not a dictionary, or that has no "Type" key,
                // is skipped without error.
                if ((godata != null) && godata.ContainsKey("Type"))
                {
                    this.CompoundPropertyObjects.Add(_modelFactory.CreateModelFromData(godata["Type"].ToString(), godata, ModelType.RuntimeObject));
                    // The collection was empty before the Add above, so First() is the object just
                    // created; it is synchronized with the target service and this compound.
                    this.CompoundPropertyObjects.First().Synchronize(_targetService, this);
                }
            }
        }

        void InitializeInternal()
        {
            var data = _targetService.CompoundAccessor.GetCompoundObjectData(this.Type);

            InitializeSettings(data);
            InitializePropertyDefinitions(data);
            InitializeGraphicalObjects(data);
            InitializeOperations(data);
        }

        void InitializeOperations(IDictionary<string, object> data)
        {
            if (data.ContainsKey("Operations"))
            {
                // The result replaces the empty TokenNode set in the constructor.
                this.operation = ToaSerializer.LoadOperations(this, data["Operations"] as IDictionary<string, object>, this._targetService);
            }
        }

        void InitializePropertyDefinitions(IDictionary<string, object> data)
        {
            if (data.ContainsKey("PropertyDefinition"))
            {
                var pdefs = data["PropertyDefinition"] as IList<object>;
                if (pdefs != null)
                {
                    // List entries that are not dictionaries are skipped by OfType.
                    pdefs.OfType<IDictionary<string, object>>().ForEach(x => 
                    {
                        this.propertyDefinitions.Add(propFactory.GetProperty(x));
                    });
                    // Defaults is only replaced when a "PropertyDefinition" list is present.
                    this.Properties.Defaults = propertyDefinitions;
                }
            }
        }

        void InitializeSettings(IDictionary<string, object> data)
        {
            if (data.ContainsKey("Settings"))
            {
                // This local shadows the field; the additions below go through the Settings
                // property, which creates the dictionary on first use.
                var settings = data["Settings"] as IList<object>;
                if (settings != null)
                {
                    settings.ForEach(x =>
                    {
                        var set = x as IDictionary<string, object>;
                        if ((set != null) && set.ContainsKey("Name") && set.ContainsKey("Value"))
                        {
                            // Dictionary.Add throws on a repeated Name, and the string cast throws
                            // if Name is not a string.
                            this.Settings.Add((string)set["Name"], set["Value"]);
                        }
                    });
                }
            }
        }

        public ObservableCollection<IPropertyObject> CompoundPropertyObjects
        {
            get;
            private set;
        }

        public IDictionary<string, object> Settings
        {
            get
            {
                if (this.settings == null)
                {
                    this.settings = new Dictionary<string, object>();
                }
                return this.settings;
            }
        }

        public override string Theme
        {
            get
            {
                // A null theme reads as DefaultTheme.
                return theme == null ? DefaultTheme : theme;
            }

            set
            {
                // Children are updated only when SetProperty reports a change, so assigning the
                // current value again does not propagate.
                if(SetProperty(ref theme, value))
                {
                    foreach (IPropertyObject po in CompoundPropertyObjects)
                    {
                        // Each child receives the field value that was just assigned, which may be
                        // null rather than DefaultTheme.
                        po.Theme = theme;
                    }
                }
            }
        }
    }
}
