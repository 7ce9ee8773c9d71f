using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interfaces.Helper;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Helpers.ScreenDesign
{
    /// <summary>
    /// Class to work with Navigation between MasterScreens
    /// </summary>
    internal class NavigationHelper : INavigationHelper
    {
        /// <summary>
        /// Build hierarchical view of Navigation for Master ScreenFolders
        /// </summary>
        /// <param name="screens">Screenfolder that should be read</param>
        /// <returns>Hierarchical view of Navigation</returns>
        public IList<INavigationInfo> GetNavigationInfoList(IScreenFolderModel screens)
        {
            // Create info list
            var infolist = new List<INavigationInfo>();

            // Only direct subfolders become top-level entries. Their own subfolders become
            // ChildrenInfo through recursion.
            foreach (var item in screens.Children.OfType<IScreenFolderModel>())
            {
                var folderInfo = this.CreateNavigationInfo(item);
                infolist.Add(folderInfo);
            }

            return infolist;
        }

        /// <summary>
        /// Create navigation info for one masterscreen
        /// </summary>
        /// <param name="folder">Masterscreen folder</param>
        /// <returns>Navigation info</returns>
        private INavigationInfo CreateNavigationInfo(IScreenFolderModel folder)
        {
            // Folders without a master screen get id -1 and a null type. No panel is expected to
            // match -1, so these entries are skipped during generation.
            var navigationInfo = new NavigationInfo(folder.MasterScreen != null ? folder.MasterScreen.Id : -1, folder.MasterScreen?.MasterScreenType);

            foreach (var item in folder.Children.OfType<IScreenFolderModel>())
            {
                var childInfo = this.CreateNavigationInfo(item);

                navigationInfo.ChildrenInfo.Add(childInfo);
            }

            return navigationInfo;
        }

        /// <summary>
        /// Fill list with operation object {Trigger,Operations(parent),Operations(child)}
        /// </summary>
        /// <param name="trigger">Trigger</param>
        /// <param name="parentOperation">Trigger parent operation</param>
        /// <param name="childOperation">Trigger child operation</param>
        /// <param name="operations">Operation list</param>
        private static void CreateOperation(IDictionary<string, object> trigger, IDictionary<string, object> parentOperation, IDictionary<string, object> childOperation, IList<IDictionary<string, object>> operations)
        {
            // The parent operation runs before the child operation in the "Operations" list.
            var operation = new Dictionary<string, object>
            {
                ["Trigger"] = trigger,
                ["Operations"] = new List<object> { parentOperation, childOperation },
            };

            operations.Add(operation);
        }

        /// <summary>
        /// Create and add condtional expressions to parent master screen
        /// </summary>
        /// <param name="item">Navigation info</param>
        /// <param name="parentScreen">Parent master screen (target)</param>
        /// <param name="typeOfOperationsToAdd">Names of different type actions</param>
        private void AddConditionalOperations(INavigationInfo item, IMasterScreen parentScreen, string typeOfOperationsToAdd)
        {
            var ids = new List<int>();

            switch (typeOfOperationsToAdd)
            {
                case "Icon":
                    // Only children whose own type matches contribute. No operation is added when
                    // none match, or when typeOfOperationsToAdd is empty because no child was
                    // merged.
                    ids.AddRange(item.ChildrenInfo.Where(x => x.NavigationType == "Icon").Select(x => x.Id));

                    if (ids.Any())
                    {
                        var hoverIcons = this.GetMenuClickOperations(ids, "Icon");

                        // The Icon chain runs on a click of "S_Home". The Left chain below runs
                        // when "_ToggleSwitch" becomes checked.
                        parentScreen.SystemOperation.Add(new Dictionary<string, object>
                        {
                            ["Trigger"] = this.GetEventTrigger("S_Home", "Click"),
                            ["Operations"] = new List<object> { hoverIcons }
                        });
                    }

                    break;

                case "Left":
                    ids.AddRange(item.ChildrenInfo.Where(x => x.NavigationType == "Left").Select(x => x.Id));

                    if (ids.Any())
                    {
                        var leftswitch = this.GetMenuClickOperations(ids, "Left");

                        parentScreen.SystemOperation.Add(new Dictionary<string, object>
                        {
                            ["Trigger"] = this.GetEventTrigger("_ToggleSwitch", "Checked"),
                            ["Operations"] = new List<object> { leftswitch }
                        });
                    }

                    break;
            }
        }

        /// <summary>
        /// Create and add condtional expressions to parent master screen by id
        /// </summary>
        /// <param name="parent">Target master screen</param>
        /// <param name="id">Screen id</param>
        private void AddCondtionalExpressions(IMasterScreen parent, int id)
        {
            parent.ConditionalExpressions.Add(this.GetEachExpression(id));
        }

        /// <summary>
        /// Change left parent data (add child)
        /// </summary>
        /// <param name="master">Parent master screen</param>
        /// <param name="stack">Child stack</param>
        private void ChangeLeftParentData(IMasterScreen master, IPropertyObject stack)
        {
            if (stack == null)
            {
                return;
            }

            var containerMaster = master.DescendantsAndSelf().FirstOrDefault(x => x.Name == "_LeftGrid");

            if (containerMaster != null)
            {
                // 2 is the collapsed value, so an added child panel stays hidden until a menu or
                // switch operation shows it. When the parent has no "_LeftGrid", the stack is
                // silently dropped.
                stack.Properties["Visibility"] = 2; // Visibility.Collapsed;
                containerMaster.PropertyObjects.Add(stack);
            }
        }

        /// <summary>
        /// Change left parent operation (add child operation and update styles)
        /// </summary>
        /// <param name="master">Target operation-parent</param>
        /// <param name="childOperations">Child operations</param>
        /// <param name="childId">Child id</param>
        private void ChangeLeftParentOperation(IMasterScreen master, IList<IDictionary<string, object>> childOperations, int childId)
        {
            // Update parent operations (remove old navobj and add new navbackswitch)
            this.UpdateParentOperations(master, childId);

            // Collapse master styles and show child styles
            var operations = master.SystemOperation.Concat(childOperations).ToList();

            master.SystemOperation = operations;
        }

        /// <summary>
        /// Change operation of back navigation switch return to parent screen
        /// </summary>
        /// <param name="parent">Parent master screen (target)</param>
        /// <param name="id">Child screen id</param>
        private void ChangeOperationOfBackNavigationSwitch(IMasterScreen parent, int id)
        {
            // Back switches always use the "Icon" naming here. On a click, "ScrollViewer1" becomes
            // visible again and the child's suffixed viewer collapses.
            parent.SystemOperation.Add(this.GetBackSwitchOperation(id, "Icon"));
        }

        /// <summary>
        /// Change operation of folder navigation switch triggered button by target masterscreen type
        /// </summary>
        /// <param name="parent">Parent master screen (target)</param>
        /// <param name="childId">Screen id</param>
        private void ChangeOperationOfFolderNavigationSwitch(IMasterScreen parent, int childId)
        {
            // Get parent operations
            var parentOperations = parent.SystemOperation;

            // Go through parent operations and find target navigation operation, then remove it and get switch name
            string switchname = this.RemoveTargetNavigationAndGetSwitchName(childId, parentOperations);

            // Update parent operation with new switch trigger
            if (!string.IsNullOrEmpty(switchname))
            {
                // The replacement click collapses the parent's "ScrollViewer1" and shows the moved
                // child viewer, for example "ScrollViewer17" for child 7. It is only added when
                // the original setScreenId operation was found and had a switch name.
                var collapsename = "ScrollViewer1";
                var expandname = collapsename + childId.ToString(CultureInfo.InvariantCulture);

                var tr = this.GetEventTrigger(switchname, "Click");
                var fst = this.GetVisibilityChangeOperation(collapsename, Visibility.Collapsed);
                var snd = this.GetVisibilityChangeOperation(expandname, Visibility.Visible);

                CreateOperation(tr, fst, snd, parentOperations);
            }

            // change parent operations
            parent.SystemOperation = parentOperations;
        }

        /// <summary>
        /// Create navigation structure for masterscreens with icon navigation type
        /// </summary>
        /// <param name="parent">Parent master screen</param>
        /// <param name="child">Child master screen</param>
        /// <returns>Parent and child screens</returns>
        private Tuple<IScreenModel, IScreenModel> CreateIconIconScreens(IMasterScreen parent, IMasterScreen child)
        {
            // Add child scrollviewer to parent
            this.MoveChildScrollViewerToParentMasterScreen(parent, child);

            // Change parent operations to work with new child
            this.ChangeOperationOfFolderNavigationSwitch(parent, child.Id);

            // Change child navigation back switch to call parent screen
            this.ChangeOperationOfBackNavigationSwitch(parent, child.Id);

            // Add expression to child
            this.AddCondtionalExpressions(parent, child.Id);

            return new Tuple<IScreenModel, IScreenModel>(parent, child);
        }

        /// <summary>
        /// Create navigation structure for masterscreens with left navigation type
        /// </summary>
        /// <param name="parent">Parent master screen</param>
        /// <param name="child">Child master screen</param>
        /// <returns>Parent and child screens</returns>
        private Tuple<IScreenModel, IScreenModel> CreateLeftLeftScreens(IMasterScreen parent, IMasterScreen child)
        {
            // Get system operations by id and leave back switch in child master
            var childOperations = this.GetAndUpdateLeftChildOperation(child);

            // Get left property object and change names of gird, stack panel, switch
            IPropertyObject stack = this.GetAndUpdateLeftChildData(child);

            // Change left parent operation (add child operation and update styles)
            this.ChangeLeftParentOperation(parent, childOperations, child.Id);

            // Change left parent data (add child)
            this.ChangeLeftParentData(parent, stack);

            // Add expressions
            this.AddCondtionalExpressions(parent, child.Id);

            return new Tuple<IScreenModel, IScreenModel>(parent, child);
        }

        /// <summary>
        /// Get left property object and change names of gird, stack panel, switch
        /// </summary>
        /// <param name="child">Masterscreen that should haved changed names</param>
        /// <returns>Left property object</returns>
        private IPropertyObject GetAndUpdateLeftChildData(IMasterScreen child)
        {
            IPropertyObject frame = child.DescendantsAndSelf().FirstOrDefault(x => x.Name == "_LeftGrid");
            IPropertyObject stack = frame?.PropertyObjects.FirstOrDefault(x => x.Name == "_StackPanel");
            IPropertyObject jointswitch = stack?.PropertyObjects.FirstOrDefault(x => x.Name == "_BackSwitch");

            if (stack != null)
            {
                // The id suffix keeps names unique once the stack panel is moved into the parent.
                // For id 4 the names become "_StackPanel4" and "_BackSwitch4", which the
                // back-switch and menu operations target.
                stack.Name += child.Id.ToString(CultureInfo.InvariantCulture);
            }

            if (jointswitch != null)
            {
                jointswitch.Name += child.Id.ToString(CultureInfo.InvariantCulture);
            }

            if (frame != null)
            {
                // The frame is detached from the child after its stack is taken. Only the stack is
                // later placed into the parent's "_LeftGrid".
                frame.Parent?.PropertyObjects.Remove(frame);
            }

            return stack;
        }

        /// <summary>
        /// Get and return operation of left navigation. Create new list with all system operation left in parent master screen without left navigation
        /// </summary>
        /// <param name="master">Master creen that should be changed</param>
        /// <returns>Left navigation operation list</returns>
        private IList<IDictionary<string, object>> GetAndUpdateLeftChildOperation(IMasterScreen master)
        {
            IList<IDictionary<string, object>> operations = master.SystemOperation;

            // Item1 replaces the child's operations, and Item2 holds the operations to move to the
            // parent.
            System.Tuple<IList<IDictionary<string, object>>, IList<IDictionary<string, object>>> opers = this.GetSeparatedLeftChildOperation(operations, master.Id);

            master.SystemOperation = opers.Item1;

            return opers.Item2;
        }

        /// <summary>
        /// Get back switch operation
        /// </summary>
        /// <param name="childId">Child screen id</param>
        /// <param name="masterScreenType">Target master screen type</param>
        /// <returns>Back switch operation</returns>
        private IDictionary<string, object> GetBackSwitchOperation(int childId, string masterScreenType)
        {
            var trname = "_BackSwitch" + childId.ToString(CultureInfo.InvariantCulture);

            var viexpandname = string.Empty;
            var vicollapsename = string.Empty;

            switch (masterScreenType)
            {
                case "Left":
                    viexpandname = "_StackPanel";
                    vicollapsename = "_StackPanel" + childId.ToString(CultureInfo.InvariantCulture);
                    break;

                case "Icon":
                    viexpandname = "ScrollViewer1";
                    vicollapsename = "ScrollViewer1" + childId.ToString(CultureInfo.InvariantCulture);
                    break;
            }

            var tr = this.GetEventTrigger(trname, "Click");
            var fstop = this.GetVisibilityChangeOperation(viexpandname, Visibility.Visible);
            var sndop = this.GetVisibilityChangeOperation(vicollapsename, Visibility.Collapsed);

            return new Dictionary<string, object>
            {
                ["Trigger"] = tr,
                ["Operations"] = new List<object> { fstop, sndop },
            };
        }

        /// <summary>
        /// Get condition for statement
        /// </summary>
        /// <param name="id">Id of screen</param>
        /// <returns>Condition</returns>
        private IDictionary<string, object> GetCondition(int id)
        {
            if (id >= 0)
            {
                return new Dictionary<string, object>
                {
                    ["Object"] = new List<object> { "Expressions", "Expression" + id },
                    ["Property"] = new List<object> { "ResultValue" },
                };
            }

            return null;
        }

        /// <summary>
        /// Get navigation expression for masterscreen
        /// </summary>
        /// <param name="id">Screen id</param>
        /// <returns>Navigation expression</returns>
        private IDictionary<string, object> GetEachExpression(int id)
        {
            return new Dictionary<string, object>
            {
                ["Name"] = "Expression" + id,
                ["Type"] = "Formula",
                ["Formula"] = "Values[1] == " + id,
                ["Values"] = new List<object>
                {
                    new Dictionary<string, object>
                    {
                        ["Object"] = new List<object> { "Container", "F1" },
                        ["Property"] = new List<object> { "ScreenId" }
                    },
                },
            };
        }

        /// <summary>
        /// Get event trigger
        /// </summary>
        /// <param name="targetName">Target name</param>
        /// <param name="eventName">Event name</param>
        /// <returns>Event trigger</returns>
        private IDictionary<string, object> GetEventTrigger(string targetName, string eventName)
        {
            return new Dictionary<string, object>
            {
                ["Object"] = new List<object> { "Container", targetName },
                ["Event"] = eventName,
            };
        }

        /// <summary>
        /// Get menu operations by all ids (for left navigation this list will be orderly when we choose left switch)
        /// </summary>
        /// <param name="ids">All ids that select masterscreen</param>
        /// <param name="type">navigation type</param>
        /// <returns>New generated operation</returns>
        private IDictionary<string, object> GetMenuClickOperations(IList<int> ids, string type)
        {
            var result = new Dictionary<string, object>
            {
                ["Statements"] = new List<object>()
            };

            // An empty id list yields {"Statements": []}. The caller detects this as the end of
            // the chain.
            if (ids.Count > 0)
            {
                // Create condition and operations for each menu item
                var menuItemStatement = new Dictionary<string, object>
                {
                    ["Condition"] = this.GetCondition(ids.First()),
                    ["Operations"] = this.GetOperationsWithOutStatements(ids.First(), type)
                };

                (result["Statements"] as IList<object>)?.Add(menuItemStatement);

                // Create else statement if it is not last menu item
                ids.Remove(ids.First());

                // This recursion consumes the list. Each call removes the first id, so the
                // caller's ids list is empty afterwards. Each remaining id becomes an else branch
                // nested inside the previous one. With ids [3, 5] the result is if Expression3
                // then show 3, else (if Expression5 then show 5, else default).
                var elseoption = this.GetMenuClickOperations(ids, type);

                // An empty "Statements" list means no ids were left. In that case the innermost
                // else is built instead. For "Icon" it restores ScrollViewer1 and hides Blank1 and
                // S_Home. For "Left" it adds nothing.
                if (elseoption != null && elseoption["Statements"] is List<object> && ((List<object>)elseoption["Statements"]).Any())
                {
                    var option = new Dictionary<string, object>
                    {
                        ["Operations"] = new List<object> { elseoption }
                    };

                    (result["Statements"] as IList<object>)?.Add(option);
                }
                else if (type == "Icon")
                {
                    var option = new Dictionary<string, object>
                    {
                        ["Operations"] = new List<object>
                        {
                            this.GetVisibilityChangeOperation("ScrollViewer1", Visibility.Visible),
                            this.GetVisibilityChangeOperation("Blank1", Visibility.Hidden),
                            this.GetVisibilityChangeOperation("S_Home", Visibility.Hidden),
                        }
                    };

                    (result["Statements"] as IList<object>)?.Add(option);
                }
            }

            return result;
        }

        /// <summary>
        /// Get name of navigation switch from operation object
        /// </summary>
        /// <param name="operation">Target object</param>
        /// <returns>Name of navigation object</returns>
        private string GetNavigationSwitchName(IDictionary<string, object> operation)
        {
            if (operation.ContainsKey("Trigger"))
            {
                var trigger = operation["Trigger"] as IDictionary<string, object>;
                if (trigger?.ContainsKey("Object") == true)
                {
                    var structure = trigger["Object"] as IList<object>;
                    if (structure?.Count == 2)
                    {
                        return structure[1]?.ToString();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get all action without statement
        /// </summary>
        /// <param name="id">Target screen id</param>
        /// <param name="navigationType">If navigation type should be 'Left' (or other) then diffrent operations will be with diffrent names</param>
        /// <returns>List of operations without statements</returns>
        private IList<object> GetOperationsWithOutStatements(int id, string navigationType)
        {
            // A negative id yields null operations, matching GetCondition, which also returns null
            // for a negative id. NavigationInfo uses -1 when a folder has no master screen.
            if (id >= 0)
            {
                var operations = new List<object>();

                switch (navigationType)
                {
                    case "Left":
                        operations.Add(this.GetVisibilityChangeOperation("_StackPanel", Visibility.Hidden));
                        operations.Add(this.GetVisibilityChangeOperation("_StackPanel" + id, Visibility.Visible));
                        break;

                    case "Icon":
                        // Id 0 adds no "ScrollViewer10"-style target, because no screen named with
                        // a 0 suffix is shown to it. The home elements are still hidden.
                        if (id != 0)
                        {
                            operations.Add(this.GetVisibilityChangeOperation("ScrollViewer1" + id, Visibility.Visible));
                        }
                        operations.Add(this.GetVisibilityChangeOperation("Blank1", Visibility.Hidden));
                        operations.Add(this.GetVisibilityChangeOperation("ScrollViewer1", Visibility.Hidden));
                        operations.Add(this.GetVisibilityChangeOperation("S_Home", Visibility.Hidden));
                        break;
                }

                return operations;
            }

            return null;
        }

        /// <summary>
        /// Get and separted operations based on navigation type, add switch back and return two values
        /// </summary>
        /// <param name="operations">Operation object list</param>
        /// <param name="id">Screen Id</param>
        /// <returns>Left operation list</returns>
        private Tuple<IList<IDictionary<string, object>>, IList<IDictionary<string, object>>> GetSeparatedLeftChildOperation(IList<IDictionary<string, object>> operations, int id)
        {
            var newparentoperations = new List<IDictionary<string, object>>();
            var newchildoperations = new List<IDictionary<string, object>>();

            // Non-navigation operations are kept in newparentoperations, which Item1 assigns back
            // to the child. Its navigation-switch operations move entirely to the returned child
            // list.
            foreach (var item in operations)
            {
                if (this.IsNavigationOperation(item))
                {
                    newchildoperations.Add(item);
                }
                else
                {
                    newparentoperations.Add(item);
                }
            }

            // Add childops
            newchildoperations.Add(this.GetBackSwitchOperation(id, "Left"));

            return new Tuple<IList<IDictionary<string, object>>, IList<IDictionary<string, object>>>(newparentoperations, newchildoperations);
        }

        /// <summary>
        /// Get target navigation operation from operation list
        /// </summary>
        /// <param name="operations">Operation list</param>
        /// <param name="id">Target id</param>
        /// <returns>Target navigation operation</returns>
        private IDictionary<string, object> GetTargetNavigationChangeOperation(IList<IDictionary<string, object>> operations, int id)
        {
            return operations.FirstOrDefault(x =>
            {
                if (x.TryGetValue("Operations", out IList<object> childOperations))
                {
                    foreach (var item in childOperations)
                    {
                        var operation = item as IDictionary<string, object>;

                        // An operation matches only when it is a "ScreenChange" whose method is
                        // "setScreenId" with an int "Value" equal to the id. The first such
                        // operation in the list is returned.
                        if (operation is IDictionary<string, object> && operation.TryGetValue("OperationType", out string operationType) && operationType == "ScreenChange" &&
                            operation.TryGetValue("Method", out IDictionary<string, object> method) && method.TryGetValue("Name", out string methodName) && methodName == "setScreenId" &&
                            method.TryGetValue("Value", out int screenId) && screenId == id)
                        {
                            return true;
                        }
                    }
                }
                return false;
            });
        }

        /// <summary>
        /// Get visibility change operation
        /// </summary>
        /// <param name="targetName">Target name</param>
        /// <param name="visibility">Visibility state</param>
        /// <returns>Visibility operation</returns>
        private IDictionary<string, object> GetVisibilityChangeOperation(string targetName, Visibility visibility)
        {
            // These numbers are the serialized Visibility values used across the screen data: 0
            // Visible, 1 Hidden, 2 Collapsed. ChangeLeftParentData and
            // MoveChildScrollViewerToParentMasterScreen write 2 directly for collapsed.
            var visibilityVal = 0;

            switch (visibility)
            {
                case Visibility.Visible:
                    visibilityVal = 0;
                    break;

                case Visibility.Hidden:
                    visibilityVal = 1;
                    break;

                case Visibility.Collapsed:
                    visibilityVal = 2;
                    break;
            }

            return new Dictionary<string, object>
            {
                ["Object"] = new List<object> { "Container", targetName },
                ["Method"] = new Dictionary<string, object>
                {
                    ["Name"] = "setValue",
                    ["Property"] = new List<object> { "Visibility" },
                    ["Value"] = visibilityVal,
                },
            };
        }

        /// <summary>
        /// Check whether operation is triggered by a navigation switch
        /// </summary>
        /// <param name="operation">Navigation operation object</param>
        /// <returns>True if it is a navigation operation</returns>
        private bool IsNavigationOperation(IDictionary<string, object> operation)
        {
            if (operation.ContainsKey("Trigger"))
            {
                var trigger = operation["Trigger"] as IDictionary<string, object>;
                if (trigger?.ContainsKey("Object") == true)
                {
                    var structure = trigger["Object"] as IList<object>;
                    // structure[1] is dereferenced without a null check here, unlike
                    // GetNavigationSwitchName. A null target name would throw.
                    if (structure?.Count == 2 && structure[1].ToString().Contains("_NavigationSwitch"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Move child scrollviewer to parent masterscreen
        /// </summary>
        /// <param name="parent">Parent masterscreen</param>
        /// <param name="child">Child masterscreen</param>
        private void MoveChildScrollViewerToParentMasterScreen(IMasterScreen parent, IMasterScreen child)
        {
            var scroll = child.DescendantsAndSelf().FirstOrDefault(x => x.Name == "ScrollViewer1");

            if (scroll != null)
            {
                // Get parent system operations
                var parentoperation = parent.SystemOperation;

                // Get child system operations
                var childo = child.SystemOperation;

                child.SystemOperation = childo;

                // Only operations whose trigger is a "_NavigationSwitch" object are copied into
                // the parent. The child keeps its own list unchanged, and the same dictionaries
                // are shared by both lists.
                foreach (var item in childo)
                {
                    if (this.IsNavigationOperation(item))
                    {
                        parentoperation.Add(item);
                    }
                }

                // Change parent old system operations
                parent.SystemOperation = parentoperation;

                // Move ScrollViewer1 between master screen
                var parscroll = scroll.Parent;
                // The child id is appended to make the name unique inside the parent. For child 7
                // the name becomes "ScrollViewer17", the name the folder switch and back switch
                // operations target.
                scroll.Name = "ScrollViewer1" + child.Id;
                scroll.Properties["Visibility"] = 2;
                // Inserted at index 0, so the moved child scroll viewer sits before the parent's
                // existing children in its first container. It starts with Visibility 2,
                // collapsed, the same code GetVisibilityChangeOperation uses for Collapsed.
                parent.PropertyObjects[0].Insert(0, scroll);

                // Rename back switch
                child.DescendantsAndSelf().FirstOrDefault(x => x.Name == "Body1").DescendantsAndSelf().FirstOrDefault(x => x.Type == "NavigationSwitch" && x.Name == "_BackSwitch").Name = "_BackSwitch" + child.Id;

                // Remove scrollviewer from right place
                parscroll.PropertyObjects.Remove(scroll);
            }
        }

        /// <summary>
        /// Remove target navigation operation and return its switch name
        /// </summary>
        /// <param name="childId">Target id</param>
        /// <param name="operations">Master screen operations</param>
        /// <returns>Name of switch target</returns>
        private string RemoveTargetNavigationAndGetSwitchName(int childId, IList<IDictionary<string, object>> operations)
        {
            string switchname = null;
            var chnavop = this.GetTargetNavigationChangeOperation(operations, childId);

            if (chnavop != null)
            {
                // The switch name is the second entry of the trigger's "Object" list, such as
                // ["Container", name]. The operation is removed whether or not a name is found.
                switchname = this.GetNavigationSwitchName(chnavop);

                operations.Remove(chnavop);
            }

            return switchname;
        }

        /// <summary>
        /// Update parent operations
        /// </summary>
        /// <param name="master">Master screen that will be updated</param>
        /// <param name="childId">Child id</param>
        private void UpdateParentOperations(IMasterScreen master, int childId)
        {
            // Get parent operations
            var parentOperations = master.SystemOperation;

            // Go through parent operations and find target navigation operation, then remove it and get switch name
            string switchname = this.RemoveTargetNavigationAndGetSwitchName(childId, parentOperations);

            // Update parent operation with new switch trigger
            if (!string.IsNullOrEmpty(switchname))
            {
                // This is the left-menu counterpart. The switch now collapses "_StackPanel" and
                // shows "_StackPanel" plus the child id instead of changing screen.
                var collapsename = "_StackPanel";
                var expandname = collapsename + childId.ToString(CultureInfo.InvariantCulture);

                var tr = this.GetEventTrigger(switchname, "Click");
                var fst = this.GetVisibilityChangeOperation(collapsename, Visibility.Collapsed);
                var snd = this.GetVisibilityChangeOperation(expandname, Visibility.Visible);

                CreateOperation(tr, fst, snd, parentOperations);
            }

            // change parent operations
            master.SystemOperation = parentOperations;
        }

        /// <summary>
        /// Generate masterscreens by navigation rules
        /// </summary>
        /// <param name="navigationInfoList">Navigation info list with structure</param>
        /// <param name="panels">List of all masterscreens</param>
        /// <param name="generator">Generator action for new panel</param>
        /// <param name="screenServiceNavigationHelper">Action that will switch to true screen and return updated screen</param>
        /// <param name="screenFolderlist">List of all screenfolders</param>
        /// <param name="progressNotification">Progress notification</param>
        /// <param name="counter">Progress value object</param>
        public void GenerateNavigationPanels(
            IList<INavigationInfo> navigationInfoList,
            IEnumerable<IPanelIndex> panels,
            Action<IScreenModel> generator,
            IScreenServiceNavigationHelper screenServiceNavigationHelper,
            IDictionary<int, IScreenFolderModel> screenFolderlist,
            Action<int, string, string> progressNotification,
            IProgressCounter counter)
        {
            // Generate 1st level master panels
            this.Generate1stLevelMasterPanels(
                navigationInfoList,
                panels,
                generator,
                screenServiceNavigationHelper,
                screenFolderlist,
                progressNotification,
                counter);
        }

        /// <summary>
        /// Generate masterscreens by navigation rules (parent->children)
        /// </summary>
        /// <param name="navigationInfoList">Navigation info list with structure</param>
        /// <param name="panels">List of all masterscreens</param>
        /// <param name="generator">Generator action for new panel</param>
        /// <param name="screenServiceNavigationHelper">Action that will switch to true screen and return updated screen</param>
        /// <param name="screenFolderlist">List of all screenfolders</param>
        /// <param name="progressNotification">Progress notification</param>
        /// <param name="counter">Progress value object</param>
        /// <returns>Result of operation</returns>
        private bool Generate1stLevelMasterPanels(
            IList<INavigationInfo> navigationInfoList,
            IEnumerable<IPanelIndex> panels,
            Action<IScreenModel> generator,
            IScreenServiceNavigationHelper screenServiceNavigationHelper,
            IDictionary<int, IScreenFolderModel> screenFolderlist,
            Action<int, string, string> progressNotification,
            IProgressCounter counter)
        {
            var result = true;

            foreach (var item in navigationInfoList)
            {
                // Info entries without a matching panel index are skipped silently and do not
                // advance the counter.
                var targetindex = panels.FirstOrDefault(x => x.Id == item.Id);

                if (targetindex != null)
                {
                    counter.Inc();

                    IMasterScreen masterpanel = null;
                    var masterpanelValidationresult = false;

                    progressNotification.Invoke(counter.ProgressCurrent, "MSG_LOAD_SCREEN_ARG", $"[{targetindex.Id}]");
                    screenServiceNavigationHelper.DoAction(targetindex.Id, targetindex.Type, origpanel =>
                    {
                        progressNotification.Invoke(counter.ProgressCurrent, "MSG_GENERATE_SCREEN_ARG", $"[{origpanel.Id}] {origpanel.Name}");
                        masterpanelValidationresult = screenServiceNavigationHelper.ValidateOneItem(new KeyValuePair<int, IScreenModel>(targetindex.Id, origpanel as IScreenModel));
                        // The screen is cloned inside the callback, so later changes affect only
                        // the copy. It stays null if DoAction never invokes the callback, which
                        // stops all further generation.
                        masterpanel = origpanel.CloneScreen() as IMasterScreen;
                    });

                    if (masterpanel == null)
                    {
                        result = false;
                        break;
                    }

                    // When no folder matches, the default pair's Value is null, so SetScreens
                    // receives null.
                    masterpanel.SetScreens(screenFolderlist.FirstOrDefault(target => target.Key == masterpanel.Id).Value as IPropertyObject, false);

                    // Generate 2nd level master panels
                    if (!this.PopulateListWithSameNavigationTypeMasterScreens(
                        item,
                        masterpanel,
                        panels,
                        generator,
                        screenServiceNavigationHelper,
                        screenFolderlist,
                        progressNotification,
                        masterpanelValidationresult,
                        counter))
                    {
                        result = false;
                        break;
                    }

                    masterpanel.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Populate list with same navigation type masterscreens (children in parent)
        /// </summary>
        /// <param name="navigationInfo">Navigation info list with structure</param>
        /// <param name="parentScreen">Actually parentpanel</param>
        /// <param name="panels">List of all masterscreens</param>
        /// <param name="generator">Generator action for new panel</param>
        /// <param name="screenServiceNavigationHelper">Action that will switch to true screen and return updated screen</param>
        /// <param name="screenFolderlist">List of all screenfolders</param>
        /// <param name="progressNotification">Progress notification</param>
        /// <param name="masterpanelValidationresult">Parent panel key value</param>
        /// <param name="counter">Progress value object</param>
        /// <returns>Result of function</returns>
        private bool PopulateListWithSameNavigationTypeMasterScreens(
            INavigationInfo navigationInfo,
            IMasterScreen parentScreen,
            IEnumerable<IPanelIndex> panels,
            Action<IScreenModel> generator,
            IScreenServiceNavigationHelper screenServiceNavigationHelper,
            IDictionary<int, IScreenFolderModel> screenFolderlist,
            Action<int, string, string> progressNotification,
            bool masterpanelValidationresult,
            IProgressCounter counter)
        {
            var navtype = string.Empty;

            foreach (var child in navigationInfo.ChildrenInfo)
            {
                var targetindex = panels.FirstOrDefault(x => x.Id == child.Id);

                if (targetindex != null)
                {
                    var childValidationResult = false;
                    counter.Inc();

                    progressNotification.Invoke(counter.ProgressCurrent, "MSG_LOAD_SCREEN_ARG", $"[{targetindex.Id}]");

                    IMasterScreen childpanel = null;
                    screenServiceNavigationHelper.DoAction(targetindex.Id, targetindex.Type, originalchild =>
                    {
                        progressNotification.Invoke(
                            counter.ProgressCurrent,
                            "MSG_VALIDATE_SCREEN_ARG",
                            $"[{originalchild.Id}] {originalchild.Name}");
                        childValidationResult = screenServiceNavigationHelper.ValidateOneItem(new KeyValuePair<int, IScreenModel>(
                            targetindex.Id,
                            originalchild as IScreenModel));
                        childpanel = originalchild.CloneScreen() as IMasterScreen;
                    });

                    // A missing child clone ends the loop for the remaining children. The parent
                    // is still completed and generated afterwards.
                    if (childpanel == null)
                    {
                        break;
                    }

                    childpanel.SetScreens(screenFolderlist.FirstOrDefault(target => target.Key == childpanel.Id).Value as IPropertyObject, false);

                    var result = new Tuple<IScreenModel, IScreenModel>(parentScreen, childpanel);

                    // Children are merged only when parent and child share a navigation type. A
                    // mixed pair keeps the unmerged tuple and is generated unchanged.
                    if (navigationInfo.NavigationType == "Icon" && child.NavigationType == "Icon")
                    {
                        result = this.CreateIconIconScreens(parentScreen, childpanel);
                        navtype = "Icon";
                    }
                    else if (navigationInfo.NavigationType == "Left" && child.NavigationType == "Left")
                    {
                        result = this.CreateLeftLeftScreens(parentScreen, childpanel);
                        navtype = "Left";
                    }

                    // result is never null at this point. A child is regenerated only when its
                    // validation failed, and it is disposed only in that case.
                    if (result != null && !childValidationResult)
                    {
                        // Generate new panel
                        generator(result.Item2);

                        childpanel.Dispose();
                    }
                }
            }

            // navtype holds the type of the last merged child, so the conditional chain uses that
            // type.
            this.AddConditionalOperations(navigationInfo, parentScreen, navtype);

            // The parent is generated once, after all children are merged into it, and only when
            // its own validation failed.
            if (!masterpanelValidationresult)
            {
                generator(parentScreen);
            }

            return true;
        }
    }
}
