using System.Windows;
using System.Xml.XPath;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.ScriptServices.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Defines;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	/// <summary>
	/// Loads contents of Mimic graphic objects.
	/// </summary>
	public sealed class ThemesContentsViewModel : GraphicObjectContentsViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThemesContentsViewModel"/> class.
        /// </summary>
        /// <param name="name">The custom toolchest name.</param>
        /// <param name="contents">The custom toolchest contents.</param>
        /// <param name="_theme">The theme group by models</param>
        /// <param name="settingAccessor">The setting acccessor.</param>
        /// <param name="modelFactory">The model factory.</param>
        /// <param name="eventAggregator">The PubSub service.</param>
        public ThemesContentsViewModel(string name, object contents, string _theme, ISettingsAccessService settingAccessor, IGraphicObjectModelFactory modelFactory, IEventAggregator eventAggregator, IScriptAccessService _scriptAccessor)
            : base(name, contents, _theme, settingAccessor, modelFactory, eventAggregator, _scriptAccessor)
        {
            // The theme model is built from Name, not Contents, and must exist before the behavior
            // script is attached.
            model = modelFactory.CreateModel(this.Name, ModelType.Theme);
            SetBelleroBehaviorScript();
        }

        protected override ModelType ModelType
        {
            get
            {
                // Fixed to Theme so AddObjectCore and selection events both report this type.
                return ModelType.Theme;
            }
        }
    }
}
