/*
 * Groups and ungroups screen editor objects through undoable GroupCommands. CanGroup requires at
 * least two selected objects that share one parent. That parent must be a canvas and must not lie
 * under a group, and no non-group container may be selected. Group wraps the ordered selection in
 * a new GroupObject model built by CreateGroupObject. Ungroup finds the top group of each selected
 * object and builds one ungrouping GroupCommand per distinct group, all inside a single
 * CompositeCommand. Both methods push their result onto the undo group of the shared screen
 * operation.
 */
using Bellero.Infrastructure.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using WPFLocalizeExtension.Extensions;
using Bellero.Infrastructure.Constants;
using Bellero.Modules.ScreenDesign.ScreenUndoableCommands;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.SharedInterfaces.Defines;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class GroupingExecutor : IGrouping
    {
        private IScreenOperation _screenOperation;
        private readonly IResourceService _service;

        public GroupingExecutor(IScreenOperation screenOperation, IResourceService service)
        {
            _screenOperation = screenOperation;
            _service = service;
        }


        public bool CanGroup
        {
            get
            {
                var selected = _screenOperation.ScreenInformation.SelectedObjects;
                // Fewer than two objects cannot form a group.
                if (selected.Count < 2) return false;

                // The first object's parent is the reference that every other selected object must
                // share.
                IGraphicObjectViewModel parent = selected.First()?.Parent;
                if (!IsCanvas(parent?.Model)) return false;
                // Objects with a null parent are not rejected by this check.
                if (selected.Any(x => x != null && x.Parent != null && !x.Parent.Equals(parent))) return false;

                // A parent for which GetTopGroupObject finds a group is refused, so grouping
                // inside an existing group is not allowed.
                if (GraphicObjectHelper.GetTopGroupObject(parent) != null) return false;
                // A selected container is only allowed when it is itself a group.
                if (selected.Any(x => !x.IsGroupObject && x.IsContainer)) return false;
                return true;
            }
        }

        public bool CanUngroup
        {
            get
            {
                var selectedObjects = _screenOperation.ScreenInformation.SelectedObjects;
                // True as soon as at least one selected object has a top group.
                return GetTopGroupObjects(selectedObjects).Any();
            }
        }

        public void Group() 
        {
            // Sorting by each object's index in its parent's child list hands the objects to the
            // command in their current order.
            var objects = _screenOperation.ScreenInformation.SelectedObjects
                .OrderBy(x => x.Parent.GraphicObjectViewModels.IndexOf(x)).ToList();
            if (!objects.Any()) return;

            // Taking the first object's parent is enough, because CanGroup has already required
            // one shared parent.
            var parent = objects.First().Parent.Model;
            var commandEntry = new GroupCommand(CreateGroupObject(), parent, _screenOperation, objects, false, _service)
            {
                Description = Localize(Localization.Unstack_GroupObjects)
            };
            _screenOperation.CommandGroup.UndoGroup.Push(commandEntry, false, true);
        }

        public void Ungroup()
        {
            var selectedObjects = _screenOperation.ScreenInformation.SelectedObjects.ToList();
            var targetList = GetTopGroupObjects(selectedObjects);
            List<UndoableCommand> commandList = new List<UndoableCommand>();
            foreach (var target in targetList)
            {
                // This is the same command type as in Group, with the flag set to true instead of
                // false. The group's current children are passed as the objects.
                commandList.Add(new GroupCommand(target.Model, target.Model?.Parent, _screenOperation, target.GraphicObjectViewModels?.ToList(), true, _service));
            }
            // All the ungroup commands form one undo entry, so a single undo regroups every group.
            var command = new CompositeCommand(commandList, null)
            {
                Description = Localize(Localization.Unstack_UngroupObjects)
            };
            _screenOperation.CommandGroup.UndoGroup.Push(command, false, true);
        }

        /// <summary>
        /// Reads "DesiredHeight" from the settings and falls back to 200 when the key is missing or
        /// its value is not a boxed int. For example, a boxed long makes the as int? cast yield
        /// null, so 200 is returned.
        /// </summary>
        private static int DesiredHeight(IDictionary<string, object> settings)
        {
            if (!settings.ContainsKey("DesiredHeight")) return 200;
            var height = settings["DesiredHeight"] as int?;
            if (height == null) return 200;
            return height.Value;
        }

        /// <summary>
        /// Same rule as DesiredHeight, for "DesiredWidth" with a fallback of 250.
        /// </summary>
        private static int DesiredWidth(IDictionary<string, object> settings)
        {
            if (!settings.ContainsKey("DesiredWidth")) return 250;
            var width = settings["DesiredWidth"] as int?;
            if (width == null) return 250;
            return width.Value;
        }
        /// <summary>
        /// Builds an Int property named "Property" through the factory and returns only its Value.
        /// </summary>
        private static IPropertyValue IntValue(int val, IPropertyFactory factory)
        {
            return factory.GetProperty(new Dictionary<string, object>
            {
                { "Name", "Property" },
                { "Type", "Int" },
                { "Value", val }
            }).Value;
        }

        /// <summary>
        /// True only when the settings hold "CanvasType" as true. A null container or a missing key
        /// leaves false.
        /// </summary>
        private static bool IsCanvas(IPropertyObject container)
        {
            if (container == null) return false;
            var settings = container.GetSettings();
            bool isCanvas = false;
            settings.TryGetValue("CanvasType", out isCanvas);
            return isCanvas;
        }

        /// <summary>
        /// The key is prefixed with the screen design localization assembly before lookup.
        /// </summary>
        private static string Localize(string key)
        {
            return LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + key);
        }

        /// <summary>
        /// Creates a GroupObject model and sizes it from its own settings, which gives 250 by 200
        /// when no desired sizes are set. The model is then passed to the selected screen's
        /// UpdateNamesIfDuplicated before it is returned.
        /// </summary>
        private IPropertyObject CreateGroupObject()
        {
            IPropertyObject result;

            result = _screenOperation.FactoryAggregator.GraphicObjectModelFactory.CreateModel("GroupObject", ModelType.GroupObject);
            result.Name = result.Type + 1;

            var settings = result.GetSettings();

            result.Properties["Width"] = IntValue(DesiredWidth(settings), _screenOperation.FactoryAggregator.PropertyFactory);
            result.Properties["Height"] = IntValue(DesiredHeight(settings), _screenOperation.FactoryAggregator.PropertyFactory);

            var models = new List<IPropertyObject> { result };
            _screenOperation.ScreenInformation.SelectedScreenViewModel.UpdateNamesIfDuplicated(models);

            return result;
        }

        /// <summary>
        /// Drops objects without a top group, and Distinct makes a group with several selected
        /// children appear only once.
        /// </summary>
        private IEnumerable<IGraphicObjectViewModel> GetTopGroupObjects(IEnumerable<IGraphicObjectViewModel> objects)
        {
            return objects
                .Select(x => GraphicObjectHelper.GetTopGroupObject(x))
                .Where(x => x != null).Distinct();
        }
    }
}
