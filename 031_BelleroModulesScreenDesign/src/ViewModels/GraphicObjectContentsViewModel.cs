/*
 * Serves as the base for toolchest entries whose preview and setup come from scripts looked up by
 * name. Draw takes its width and height from the item's settings, defaulting to 100 by 50, stores
 * them as ActualWidth and ActualHeight, then runs the "View" script with a renderer over the
 * drawing context. Init runs the "Init" script when one exists. Select toggles selection only when
 * the settings name an advanced edit executor and publishes a ContentSelected event carrying the
 * subclass's ModelType. AddObjectCore turns the string contents into a model through the factory
 * and publishes a request to create that object.
 */
using System;
using System.Windows;
using System.Windows.Media;
using WPFLocalizeExtension.Extensions;
using Bellero.Modules.ScreenDesign.Events;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.ScriptServices.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.GalbeNor.Models;
using Bellero.SharedInterfaces.Defines;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    ///  Gets the contents of a custom toolchest contents.
    /// </summary>
    public abstract class GraphicObjectContentsViewModel : AbstractToolChestContentsViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicObjectContentsViewModel"/> class.
        /// </summary>
        /// <param name="name">The custom toolchest name.</param>
        /// <param name="contents">The custom toolchest contents.</param>
        /// <param name="_theme">The theme group by models</param>
        /// <param name="settingAccessor">The setting acccessor.</param>
        /// <param name="modelFactory">The model factory.</param>
        /// <param name="eventAggregator">The PubSub service.</param>
        public GraphicObjectContentsViewModel(string name, object contents, string _theme,ISettingsAccessService settingAccessor, IGraphicObjectModelFactory modelFactory, IEventAggregator eventAggregator, IScriptAccessService _scriptAccessor)
            : base(name, contents, settingAccessor,_scriptAccessor, eventAggregator)
        {
            // These checks run after the base constructor has already received the same event
            // aggregator.
            if (modelFactory == null)
            {
                throw new ArgumentNullException("modelFactory");
            }

            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            // Contents must be a string because AddObjectCore uses it as the key passed to the
            // model factory.
            if (!(contents is string))
            {
                throw new InvalidCastException("contents");
            }

            theme = _theme;
            ContextMenuVisibility = Visibility.Visible;
            AddFavoriteVisibility = Visibility.Visible;
            RemoveFavoriteVisibility = Visibility.Collapsed;
            ModelFactory = modelFactory;
            EventAggregator = eventAggregator;
        }

        /// <summary>
        /// Gets the display text that shown in custom toolchest contents.
        /// </summary>
        public override string DisplayText
        {
            get
            {
                return LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Name) ?? Name;
            }
        }

        private IGraphicObjectModelFactory ModelFactory
        {
            get;
            set;
        }
        
        protected abstract ModelType ModelType { get; }
        
        protected string theme;

        public override void Draw(DrawingContext dc)
        {
            #region 특이처리 사항
            // Without a "View" script nothing is drawn, and ActualWidth and ActualHeight keep
            // their previous values.
            if (!Script.ContainsKey("View"))
            {
                return;
            }
            #endregion

            // These defaults are used as is when Settings is null; otherwise each is passed to
            // GetDesiredSize together with its settings key.
            int width = 100;
            int height = 50;
            var settings = Settings;

            if (settings != null)
            {
                width = this.GetDesiredSize(settings, width, "DesiredWidth");
                height = this.GetDesiredSize(settings, height, "DesiredHeight");
            }
            
            // The size is stored before the script runs, so the "View" script can read ActualWidth
            // and ActualHeight.
            ActualWidth = width;
            ActualHeight = height;

            var renderer = new GraphicRenderer(new Graphic2D(dc), null);

            Script.Invoke("View", this, renderer);
        }

        public override void Init()
        {
            if (!Script.ContainsKey("Init"))
            {
                return;
            }

            Script.Invoke("Init", this);
        }

        public override void OnLanguageChanged()
        {
            OnPropertyChanged("DisplayText");
        }

        public override void Select()
        {
            string executorName = string.Empty;

            // If Settings is null, the null-conditional yields null and ?? turns it into false, so
            // the else branch runs.
            if (Settings?.ContainsKey("AdvancedEditExecutor") ?? false)
            {
                // With an executor configured, selection alternates: the first call selects, the
                // second deselects. Without one, IsSelected is always false and ExecutorName stays
                // empty.
                IsSelected = !IsSelected;
                executorName = Settings["AdvancedEditExecutor"] as string;
            }
            else
            {
                IsSelected = false;
            }
            
            var contentSelectedArgs = new ContentSelectedArgs()
            {
                Name = Name,
                IsSelected = IsSelected,
                ExecutorName = executorName,
                ModelType = ModelType
            };

            // The event carries this instance's selection state after the toggle, along with the
            // subclass's ModelType.
            EventAggregator.GetEvent<ContentSelected>().Publish(contentSelectedArgs);

            OnPropertyChanged("IsSelected");
        }

        public override void Update()
        {
            // An empty property name tells WPF bindings that every property on this object has
            // changed.
            OnPropertyChanged("");
        }

        /// <summary>
        /// Publishes event to create a new object, draggable object, based on the content of this view-model instance.
        /// </summary>
        protected override void AddObjectCore()
        {
            // The key is the string contents checked in the constructor; if it is null, nothing is
            // created or published.
            string key = (Contents as string);
            if (key != null)
            {
                // The model kind comes from the subclass's ModelType override.
                IPropertyObject newObject = ModelFactory.CreateModel(key, this.ModelType);
                EventAggregator.GetEvent<Bellero.Infrastructure.Events.RequestToCreateObjectEvent>().Publish(newObject);
            }
        }
    }
}
