/*
 * Provides a graphic object view model whose behaviour comes from an attached script. Most members
 * check that Script exists and defines a named entry, invoke it with this object, and convert the
 * returned script value. AddAdditionalHandle, RemoveAdditionalHandle and ExecuteCommand share one
 * update path. The script returns a table, which is mapped to a dictionary and handed to an
 * optional callback. It is then written into Properties while IsUpdatingRelativeProperty is true.
 * AdditionalHandler keeps one handler object and refreshes its handles and paths from the script
 * on every read, and DrawOverride sets shadow, visibility and opacity before the script's View
 * entry draws.
 */
namespace BRASANO.GalbeNor.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Effects;

    using Bellero.ScriptServices.Interfaces;
    using Bellero.ScriptServices.Interfaces.ScriptHost;
    using Bellero.SharedInterfaces.Interfaces;

    using BRASANO.MiviTia;
    using BRASANO.MiviTia.Helpers;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
    using BRASANO.MiviTia.Interfaces.Internal;
    using BRASANO.MiviTia.Interfaces.ViewModels;
    using BRASANO.MiviTia.Models;
    using BRASANO.GalbeNor.Interfaces.Models;
    using BRASANO.GalbeNor.Models;

    /// <summary>
    /// Defines the <see cref="GraphicObjectViewModel" />.
    /// </summary>
    public sealed class GraphicObjectViewModel : AbstractGraphicObjectViewModel
    {
        /// <summary>
        /// Defines the _additionalHandler.
        /// </summary>
        private IHandlerViewModel _additionalHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicObjectViewModel" /> class.
        /// </summary>
        /// <param name="service">The <see cref="IScriptAccessService" />.</param>
        /// <param name="_languageInfoProvider">The <see cref="ILanguageInfoProvider" />.</param>
        public GraphicObjectViewModel(IScriptAccessService service,
            ILanguageInfoProvider _languageInfoProvider = null)
            : base(service, _languageInfoProvider)
        {
            // The model constructor chains to this one, so both constructors start with an empty
            // child collection.
            GraphicObjectViewModels = new ObservableCollection<IGraphicObjectViewModel>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicObjectViewModel" /> class.
        /// </summary>
        /// <param name="model">The <see cref="IPropertyObject" />.</param>
        /// <param name="service">The <see cref="IScriptAccessService" />.</param>
        /// <param name="_languageInfoProvider">The <see cref="ILanguageInfoProvider" />.</param>
        public GraphicObjectViewModel(
            IPropertyObject model,
            IScriptAccessService service,
            ILanguageInfoProvider _languageInfoProvider = null)
            : this(service, _languageInfoProvider)
        {
            // Model is assigned only after the base constructor and the collection setup have run.
            Model = model;
        }

        /// <summary>
        /// Gets the AdditionalHandler.
        /// </summary>
        public override IHandlerViewModel AdditionalHandler
        {
            get
            {
                // Every read runs GetAdditionalHandles and GetAdditionalPathCommands again. If the
                // script lacks GetAdditionalHandles, the handler cached by an earlier read is
                // returned unchanged, or null if none was ever built.
                if (Script != null && Script.ContainsKey("GetAdditionalHandles"))
                {
                    if (_additionalHandler is null)
                    {
                        // The handler is built on first use and then reused; later reads only
                        // replace its Handles and HandlePaths.
                        _additionalHandler = new HandlerViewModel();
                    }

                    var handleData = Script.Invoke("GetAdditionalHandles", this);
                    var handles = ObjectHandleHelper.ToHandleFromData(handleData);
                    _additionalHandler.Handles = handles;

                    var pathCommands = GetAdditionalPathCommands();
                    // HandlePaths becomes null when the script has no GetAdditionalPathCommands
                    // entry or that entry returns null.
                    _additionalHandler.HandlePaths = pathCommands;
                }

                return _additionalHandler;
            }
        }

        /// <summary>
        /// The AddAdditionalHandle.
        /// </summary>
        /// <param name="point">The <see cref="Point" />.</param>
        /// <param name="handlePath">The <see cref="IHandlePath" />.</param>
        /// <param name="state">The <see cref="IMouseBehaviorStateParameter" />.</param>
        /// <param name="advancedEditManager">The <see cref="IAdvancedEditManager" />.</param>
        /// <param name="interrupter">The interrupter<see cref="System.Action"/>.</param>
        public override void AddAdditionalHandle(
            Point point,
            IHandlePath handlePath,
            IMouseBehaviorStateParameter state,
            IAdvancedEditManager advancedEditManager,
            System.Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null)
        {
            // Reading AdditionalHandler here invokes the script's handle entries as a side effect.
            // A null result means no handler was ever built, so nothing is added.
            if (AdditionalHandler is null)
            {
                return;
            }

            if (Script != null)
            {
                if (Script.ContainsKey("AddAdditionalHandle"))
                {
                    // The arguments go to the script as one anonymous object whose members are
                    // named point, handlePath, state and advancedEditManager.
                    object updateData = Script.Invoke("AddAdditionalHandle", this, new { point, handlePath, state, advancedEditManager });
                    if (updateData is IScriptTable scriptTable)
                    {
                        // The interrupter receives the same dictionary that UpdateProperties
                        // applies next, before it is applied. A result that is not a script table
                        // leaves Properties untouched.
                        IsUpdatingRelativeProperty = true;
                        var data = scriptTable.Mapping();
                        interrupter?.Invoke(Properties, data);
                        UpdateProperties(Properties, data);
                        IsUpdatingRelativeProperty = false;
                    }
                }
            }
        }

        /// <summary>
        /// DrawOverride is FrameworkElement.OnRender.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716")]
        protected override void DrawOverride()
        {
            // Shadow settings are refreshed before the View check, so they are updated even when
            // the script cannot draw.
            SetGlobalEffects();

            if (Script == null || !Script.ContainsKey("View"))
            {
                return;
            }

            using (var dc = RenderOpen())
            {
                // Returning here still disposes the context opened above, because the return
                // happens inside the using block.
                if (IsHidden || IsCollapsed)
                {
                    return;
                }

                // The drop shadow's implementation becomes the visual effect only while the shadow
                // is enabled. Otherwise any earlier effect is cleared.
                if (!(dropShadowEffect is null) && dropShadowEffect.IsEnabled)
                {
                    Effect effect = dropShadowEffect.GetImplementation() as Effect;
                    VisualEffect = effect;
                }
                else
                {
                    VisualEffect = null;
                }

                // Transparency is read as a percentage. For example, 30 gives (100 - 30) / 100 =
                // 0.7. A missing, non-integer or negative value leaves Opacity as it was.
                if (!(Properties["Transparency"] is null)
                 && int.TryParse(Properties["Transparency"].ToString(), out int transparency)
                 && transparency >= 0)
                {
                    Opacity = (100 - transparency) / 100d;
                }

                // PostPaint gets a different Graphic2D from the one wrapped by the renderer, but
                // both write to the same context, and PostPaint draws after View.
                var graphic2d = new Graphic2D(dc);
                var renderer = new GraphicRenderer(new Graphic2D(dc), languageInfoProvider);
                Script.Invoke("View", this, renderer);

                if (Script.ContainsKey("PostPaint"))
                {
                    Script.Invoke("PostPaint", this, graphic2d);
                }
            }
        }

        /// <summary>
        /// The ExecuteCommand.
        /// </summary>
        /// <param name="command">The <see cref="string" />.</param>
        /// <param name="parameters">The <see cref="IDictionary{T1, T2}" />.</param>
        /// <param name="callback">The <see cref="System.Action"/>.</param>
        public override void ExecuteCommand(
            string command,
            IDictionary<string, object> parameters,
            System.Action<IPropertyCollectionCore, IDictionary<string, object>> callback = null)
        {
            // When Script is null the condition is false. The command string is used directly as
            // the script entry name.
            if (Script?.ContainsKey(command) ?? false)
            {
                object updateData = Script.Invoke(
                        command,
                        this,
                        parameters);
                if (updateData is IScriptTable scriptTable)
                {
                    IsUpdatingRelativeProperty = true;
                    var data = scriptTable.Mapping();
                    callback?.Invoke(Properties, data);
                    UpdateProperties(Properties, data);
                    IsUpdatingRelativeProperty = false;
                }
            }
        }

        /// <summary>
        /// The GetOperationKey.
        /// </summary>
        /// <param name="stateParameter">The <see cref="IMouseBehaviorStateParameter" />.</param>
        /// <returns>.</returns>
        public override string GetOperationKey(IMouseBehaviorStateParameter stateParameter)
        {
            // A non-empty DisplayKey wins and the script is not consulted. stateParameter is
            // dereferenced here, so it must not be null.
            if (!string.IsNullOrEmpty(stateParameter.DisplayKey))
            {
                return stateParameter.DisplayKey;
            }

            if (Script != null && Script.ContainsKey("GetOperationKey"))
            {
                object value = Script.Invoke("GetOperationKey", this, stateParameter);

                // Only a scalar result is converted. A table result falls through to the empty
                // string.
                if (value is IScriptTable scriptTable && !scriptTable.IsTable())
                {
                    return scriptTable.ToValue<string>();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The GetOptionalLineIdAndColors.
        /// </summary>
        /// <param name="handleId">The <see cref="int" />.</param>
        /// <returns>.</returns>
        public override IDictionary<int, Color> GetOptionalLineIdAndColors(int handleId)
        {
            if (Script != null && Script.ContainsKey("GetOptionalLineIdAndColors"))
            {
                object colorsData = Script.Invoke("GetOptionalLineIdAndColors", this, handleId);
                // Null is returned when the entry is missing or the result is not a scalar script
                // value.
                if (colorsData is IScriptTable scriptTable && !scriptTable.IsTable())
                {
                    return scriptTable.ToValue<IDictionary<int, Color>>();
                }
            }

            return null;
        }

        /// <summary>
        /// The GetOptionalLineThickness.
        /// </summary>
        /// <returns>.</returns>
        public override int GetOptionalLineThickness()
        {
            if (Script != null && Script.ContainsKey("GetOptionalLineThickness"))
            {
                // The script receives the inherited _state field rather than a caller-supplied
                // state. Zero is the fallback thickness.
                object thicknessData = Script.Invoke("GetOptionalLineThickness", this, _state);
                if (thicknessData is IScriptTable scriptTable && !scriptTable.IsTable())
                {
                    return scriptTable.ToValue<int>();
                }
            }

            return 0;
        }

        /// <summary>
        /// The RemoveAdditionalHandle.
        /// </summary>
        /// <param name="handleId">The <see cref="int" />.</param>
        /// <param name="stateParameter">The <see cref="IMouseBehaviorStateParameter" />.</param>
        /// <param name="interrupter">The interrupter<see cref="System.Action"/>.</param>
        public override void RemoveAdditionalHandle(
            int handleId,
            IMouseBehaviorStateParameter stateParameter,
            System.Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null)
        {
            if (AdditionalHandler is null)
            {
                return;
            }

            if (Script != null)
            {
                if (Script.ContainsKey("RemoveAdditionalHandle"))
                {
                    // Unlike AddAdditionalHandle, the handle id is passed as its own argument, and
                    // only the state is wrapped in an anonymous object with the member
                    // stateParameter.
                    object updateData = Script.Invoke("RemoveAdditionalHandle", this, handleId, new { stateParameter });
                    if (updateData is IScriptTable scriptTable)
                    {
                        IsUpdatingRelativeProperty = true;
                        var data = scriptTable.Mapping();
                        interrupter?.Invoke(Properties, data);
                        UpdateProperties(Properties, data);
                        IsUpdatingRelativeProperty = false;
                    }
                }
            }
        }

        /// <summary>
        /// The TryGetContextMenuFilter.
        /// </summary>
        /// <param name="hitObject">The <see cref="object" />.</param>
        /// <param name="parameters">The <see cref="object" />.</param>
        /// <param name="filter">The <see cref="IDictionary{T1, T2}" />.</param>
        /// <returns>.</returns>
        public override bool TryGetContextMenuFilter(
            object hitObject,
            object parameters,
            out IDictionary<string, object> filter)
        {
            // With no entry, or a result that is not a table, the method returns false and filter
            // stays null. Any table result, even an empty one, returns true.
            filter = null;
            bool result = false;

            if (Script != null && Script.ContainsKey("GetContextMenuFilter"))
            {
                object filterData = Script.Invoke("GetContextMenuFilter", this, hitObject, parameters);

                if (filterData is IScriptTable scriptTable)
                {
                    filter = scriptTable.Mapping();
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// The GetAdditionalPathCommands.
        /// </summary>
        /// <returns>The <see cref="IList{HandlePath}"/>.</returns>
        private IList<HandlePath> GetAdditionalPathCommands()
        {
            // Null is returned when Script is null, the entry is missing, or the entry returns
            // null.
            IList<HandlePath> path = null;
            if (Script != null && Script.ContainsKey("GetAdditionalPathCommands"))
            {
                var data = Script.Invoke("GetAdditionalPathCommands", this);
                if (data != null)
                {
                    path = HandleViewModelHelper.ToHandlePathFromData(data);
                }
            }

            return path;
        }

        /// <summary>
        /// The SetGlobalEffects.
        /// </summary>
        private void SetGlobalEffects()
        {
            var shadow = dropShadowEffect as QGraphicsDropShadowEffect;
            // property is null when Properties is null or its Shadow value is not a property
            // collection.
            var property = Properties?["Shadow"] as IPropertyCollectionCore;

            int angle = 0;
            // The ancestors' rotation angles are summed. For example, ancestors rotated 30 and 15
            // give 45, which is passed to the shadow together with the Shadow property.
            this.GetAncestries().ForEach(o =>
            {
                angle += GetRotationAngle(o);
            });

            // The ancestor sum is computed before this check, so it is evaluated even when there
            // is no shadow effect to update.
            if (shadow is null)
            {
                return;
            }

            shadow.SetShadowProperty(property, angle);
        }
    }
}
