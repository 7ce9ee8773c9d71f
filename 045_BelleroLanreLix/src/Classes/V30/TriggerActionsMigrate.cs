/*
 * Turns the triggers, actions and operation sets in a screen's service XML into token trees and
 * appends them to the screen's RootOperations. Migrate reads the actions, triggers and operation
 * sets from the screen XML into dictionaries and stores the operation sets in PanelOperations.
 * MigrateTOA then walks every action and resolves its trigger and operation set by name. It looks
 * in the screen's dictionaries first and in those of the global action service reader second. The
 * trigger becomes a wrapper token on the screen, and each operation token is hung under it.
 * MigrateTOA reads PanelOperations for the GlobalScripts screen, so Migrate must have run on the
 * same instance before that path is taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.LanreLix.Classes.V30.TOA;
using Bellero.LanreLix.Classes.V30.TOA.Operations;
using Bellero.LanreLix.Classes.V30.TOA.Triggers;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces;
using Bellero.Utilities;

namespace Bellero.LanreLix.Classes.V30
{
    /// <summary>
    /// TriggerActionsMigrate
    /// </summary>
    internal class TriggerActionsMigrate : IMigrateTriggerActions
    {
        /// <summary>
        /// Resolves the global action service reader and the trigger and operation factories on
        /// every migration call, and receives the PeriodicTrigger registration at construction.
        /// </summary>
        private readonly Interfaces.IServiceLocator _serviceLocator;
        /// <summary>
        /// Maps each operation set's Name to its operations, keyed by operation name. It is
        /// replaced wholesale on every Migrate call.
        /// </summary>
        public IDictionary<string, IDictionary<string, XPathNavigator>> PanelOperations { get; private set; }

        /// <summary>
        /// Maps an operation set name to the generated ROO_ variable name. It lives as long as this
        /// instance, so the variable and its value-change trigger are created only once per
        /// operation set name across all actions and calls.
        /// </summary>
        private Dictionary<string, string> _rooVariableMapper;

        public TriggerActionsMigrate(Interfaces.IServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
            _rooVariableMapper = new Dictionary<string, string>();

            // Runs on every construction and registers a PeriodicTrigger instance with the given
            // locator before any migration happens.
            Initialize(serviceLocator);
        }

        /// <summary>
        /// GetLinkedOperation
        /// </summary>
        /// <param name="linkSourceName">linkSourceName</param>
        /// <param name="operationName">operationName</param>
        /// <param name="serviceXml">serviceXml</param>
        /// <param name="globalServiceXml">globalServiceXml</param>
        /// <returns>IDictionary<string, XPathNavigator></returns>
        public static IDictionary<string, XPathNavigator> GetLinkedOperation(string linkSourceName, string operationName, XPathNavigator serviceXml, XPathNavigator globalServiceXml)
        {
            // Looks for a single Operation whose Name property equals linkSourceName, first in the
            // screen XML and only if that fails in the global XML. The search is document-wide
            // because of the leading //.
            var operation = serviceXml.SelectSingleNode("//OperationSet/Operations/Operation[Property[@ID='Name']='" + linkSourceName + "']") ?? globalServiceXml.SelectSingleNode("//OperationSet/Operations/Operation[Property[@ID='Name']='" + linkSourceName + "']");
            if (operation != null)
            {
                // A single target is returned under the link's own name, not the target's name.
                // The link's place in the caller's dictionary therefore keeps its key.
                return new Dictionary<string, XPathNavigator> { { operationName, operation } };
            }

            // If no single operation matches, a whole Operations set with that name is expanded
            // through GetOperations. Links nested inside that set are resolved the same way.
            var operationSet = serviceXml.SelectSingleNode("//OperationSet/Operations[Property[@ID='Name']='" + linkSourceName + "']") ?? globalServiceXml.SelectSingleNode("//OperationSet/Operations[Property[@ID='Name']='" + linkSourceName + "']");
            if (operationSet != null)
            {
                return GetOperations(operationSet, serviceXml, globalServiceXml);
            }

            // Null tells GetOperations that the link resolved to nothing, so it records a
            // placeholder instead.
            return null;
        }

        /// <summary>
        /// ReadActions
        /// </summary>
        /// <param name="serviceXml">serviceXml</param>
        /// <returns>Dictionary<string, XPathNavigator></returns>
        public static Dictionary<string, XPathNavigator> ReadActions(XPathNavigator serviceXml)
        {
            var actions = new Dictionary<string, XPathNavigator>();
            // Every Action anywhere in the document is keyed by its Name property. A repeated name
            // makes Dictionary.Add throw ArgumentException.
            foreach (XPathNavigator action in serviceXml.Select("//Actions/Action"))
            {
                actions.Add(action.GetStringValueFromProperty("Name"), action);
            }

            return actions;
        }

        /// <summary>
        /// ReadOperations
        /// </summary>
        /// <param name="serviceXml">serviceXml</param>
        /// <param name="globalServiceXml">globalServiceXml</param>
        /// <returns>Dictionary<string, IDictionary<string, XPathNavigator>></returns>
        public static IDictionary<string, IDictionary<string, XPathNavigator>> ReadOperations(XPathNavigator serviceXml, XPathNavigator globalServiceXml)
        {
            var operations = new Dictionary<string, IDictionary<string, XPathNavigator>>();
            // Each Operations set is expanded with its links resolved and keyed by the set's Name.
            // Two sets with the same name make Add throw.
            foreach (XPathNavigator xOperations in serviceXml.Select("//OperationSet/Operations"))
            {
                var operationsItems = GetOperations(xOperations, serviceXml, globalServiceXml);
                operations.Add(xOperations.GetStringValueFromProperty("Name"), operationsItems);
            }

            return operations;
        }

        /// <summary>
        /// ReadTriggers
        /// </summary>
        /// <param name="serviceXml">serviceXml</param>
        /// <param name="isGlobal">isGlobal</param>
        /// <param name="navigationSwitches">navigationSwitches</param>
        /// <returns>Dictionay<string, XPathNavigator></returns>
        public static Dictionary<string, XPathNavigator> ReadTriggers(XPathNavigator serviceXml, bool isGlobal, List<string> navigationSwitches = null)
        {
            var triggers = new Dictionary<string, XPathNavigator>();
            foreach (XPathNavigator trigger in serviceXml.Select("//Triggers/Trigger"))
            {
                // Any trigger whose Source ends with one of the switch strings is dropped. For
                // example, the switch "Next" drops a trigger with Source "Panel1.Next".
                if (navigationSwitches != null)
                {
                    if (navigationSwitches.Any(x => trigger.GetStringValueFromProperty("Source").EndsWith(x)))
                    {
                        continue;
                    }
                }

                // For screen XML only the first trigger for each EventType and Source pair is
                // kept, and later duplicates are skipped. Each check scans all triggers kept so
                // far.
                if (!isGlobal)
                {
                    if (triggers.Any(x => string.Equals(x.Value.GetStringValueFromProperty("EventType"), trigger.GetStringValueFromProperty("EventType"))
                                            && string.Equals(x.Value.GetStringValueFromProperty("Source"), trigger.GetStringValueFromProperty("Source"))))
                    {
                        continue;
                    }
                }

                // Triggers are keyed by Name, so a repeated name throws ArgumentException even
                // when the trigger passed the filters above.
                triggers.Add(trigger.GetStringValueFromProperty("Name"), trigger);
            }

            return triggers;
        }

        /// <summary>
        /// Migrate
        /// </summary>
        /// <param name="triggerActionNavigator">triggerActionNavigator</param>
        /// <param name="currentScreen">currentScreen</param>
        /// <param name="navigationSwitches">navigationSwitches</param>
        public void Migrate(XPathNavigator triggerActionNavigator, IScreenModel currentScreen, List<string> navigationSwitches)
        {
            // The global reader supplies the XML used to resolve links that point outside this
            // screen.
            var globalActionServiceReader = _serviceLocator.Resolve<IGlobalActionServiceReader>();
            var actions = ReadActions(triggerActionNavigator);
            var triggers = ReadTriggers(triggerActionNavigator, false, navigationSwitches);
            // PanelOperations is set here before MigrateTOA runs, because the GlobalScripts branch
            // of MigrateTOA reads it.
            PanelOperations = ReadOperations(triggerActionNavigator, globalActionServiceReader.ServiceXmlNavigator);

            MigrateTOA(actions, triggers, PanelOperations, currentScreen);
        }

        /// <summary>
        /// MigrateTOA
        /// </summary>
        /// <param name="actions">actions</param>
        /// <param name="triggers">triggers</param>
        /// <param name="operations">operations</param>
        /// <param name="currentScreen">currentScreen</param>
        public void MigrateTOA(
            IDictionary<string, XPathNavigator> actions,
            IDictionary<string, XPathNavigator> triggers,
            IDictionary<string, IDictionary<string, XPathNavigator>> operations,
            IScreenModel currentScreen)
        {
            var globalActionServiceReader = _serviceLocator.Resolve<IGlobalActionServiceReader>();
            var operationFactory = _serviceLocator.Resolve<IMigrateOperationsFactory>();

            // The GlobalScripts branch may redirect currentScreen to another screen for one
            // action. Resetting it at the top of each iteration keeps that redirect from leaking
            // into the next action.
            var ownScreen = currentScreen;
            foreach (var action in actions)
            {
                currentScreen = ownScreen;
                //To exclude MasterScreen Load and Cleanup triggers
                if (currentScreen.Name == "MasterScreen" && (action.Key == "Action1" || action.Key == "Action2"))
                {
                    continue;
                }

                // An action names its trigger and its operation set. Both are plain names resolved
                // through the dictionaries.
                var triggerName = action.Value.GetStringValueFromProperty("Trigger");
                var triggerOperations = action.Value.GetStringValueFromProperty("Operations");

                // Actions lacking either name produce no tokens.
                if (string.IsNullOrWhiteSpace(triggerName) || string.IsNullOrWhiteSpace(triggerOperations))
                {
                    continue;
                }

                // A trigger name found in the screen's triggers wins over a global trigger of the
                // same name. A name found in neither skips the action.
                var triggerNavigator =
                    triggers.ContainsKey(triggerName)
                        ? triggers[triggerName]
                        : (globalActionServiceReader.Triggers.ContainsKey(triggerName)
                              ? globalActionServiceReader.Triggers[triggerName]
                              : null);
                if (triggerNavigator == null)
                {
                    continue;
                }

                //// Get Referenced screen using actionNavigator
                if (currentScreen.Name == "GlobalScripts")
                {
                    // The operation set is resolved screen-first, then global, to find which
                    // screen its target lives on.
                    var opItem = operations.ContainsKey(triggerOperations)
                                    ? operations[triggerOperations]
                                    : (globalActionServiceReader.Operations.ContainsKey(triggerOperations)
                                          ? globalActionServiceReader.Operations[triggerOperations]
                                          : null);

                    if (opItem == null)
                    {
                        continue;
                    }

                    XPathNavigator opDetails = null;
                    // Every panel operation whose name also appears in opItem replaces that entry
                    // in opItem. The dictionary is shared with operations or the global reader, so
                    // later lookups see the panel navigator. opDetails ends as the last match
                    // across all panel sets.
                    foreach (var panelOperation in PanelOperations)
                    {
                        foreach (var item in panelOperation.Value)
                        {
                            if (opItem.ContainsKey(item.Key))
                            {
                                opItem[item.Key] = item.Value;
                                opDetails = item.Value;
                            }
                        }
                    }

                    if (opDetails != null)
                    {
                        // Target is used, with TargetName as a fallback. The part before the first
                        // dot is taken as the screen name, so "Screen2.Button1" gives "Screen2".
                        var reference = opDetails.GetStringValueFromProperty("Target");
                        if (string.IsNullOrWhiteSpace(reference))
                        {
                            reference = opDetails.GetStringValueFromProperty("TargetName");
                        }

                        if (!string.IsNullOrWhiteSpace(reference))
                        {
                            var screenName = reference.Split('.').FirstOrDefault();
                            // Screens are searched before contents. SingleOrDefault throws if two
                            // entries share the name. When neither list has it, currentScreen
                            // stays unchanged.
                            var currentScreenName = Utility.DomainLayer.ProjectService.TargetService.ScreenService.GetExistingScreens()
                                                    .SingleOrDefault(x => x.Value.Name == screenName).Value;
                            if (currentScreenName == null)
                            {
                                currentScreenName = Utility.DomainLayer.ProjectService.TargetService.ScreenService.GetExistingContents()
                                                    .SingleOrDefault(x => x.Value.Name == screenName).Value;
                            }

                            var currentScreen1 = currentScreenName;
                            if (currentScreen1 != null)
                            {
                                currentScreen = currentScreen1;
                            }
                        }
                    }
                }

                // Receives the conditional node created by a conditional trigger, or null. When
                // present, operations go into its body instead of directly under the trigger.
                TokenNode rootOfOperationNavigator;
                ////Create Trigger and Root Operation for Local Script
                var triggerToken = MigrateTriggerAndAddToScreen(triggerNavigator, currentScreen, out rootOfOperationNavigator);
                // Children[0] is the trigger token inside the wrapper built by
                // AddChildNodeAndConditionalNode. SetBlocklyDefaultLocation casts it, so this
                // check guards that cast.
                if (triggerToken != null && triggerToken.Children[0] is TokenNode)
                {
                    SetBlocklyDefaultLocation(triggerToken);

                    // The operation set is resolved again in the same screen-first order. For
                    // GlobalScripts this now sees any entries replaced above.
                    var operationItem = operations.ContainsKey(triggerOperations)
                                        ? operations[triggerOperations]
                                        : (globalActionServiceReader.Operations.ContainsKey(triggerOperations)
                                           ? globalActionServiceReader.Operations[triggerOperations]
                                           : null);

                    if (operationItem != null)
                    {
                        foreach (var operation in operationItem)
                        {
                            ////Get Trigger of Operation
                            ////Check on that one if it is result of operation

                            XPathNavigator resultOfOperationTriggerNavigator = null;
                            // Finds the first global trigger whose Source is this operation set,
                            // which marks a result-of-operation trigger. The search does not
                            // depend on the current operation, so each pass of the loop finds the
                            // same trigger.
                            foreach (var trigger in globalActionServiceReader.Triggers)
                            {
                                if (trigger.Value.GetStringValueFromProperty("Source").Equals(triggerOperations))
                                {
                                    resultOfOperationTriggerNavigator = trigger.Value;
                                    break;
                                }
                            }

                            TokenNode operationToken = null;
                            TokenNode conditionalNode = null;

                            if (resultOfOperationTriggerNavigator != null)
                            {
                                // When a result-of-operation trigger exists, the operation is
                                // wrapped under a token tied to the set's ROO_ variable, and
                                // conditionalNode stays null.
                                operationToken = CreateResultOfOperationNodes(triggerOperations, currentScreen, operation.Value, resultOfOperationTriggerNavigator);
                            }
                            else
                            {
                                operationToken = operationFactory.GetOperationToken(operation.Value, currentScreen, out conditionalNode);
                            }

                            // Placement rules: with a trigger-level conditional, tokens go into
                            // its Children[2] slot. With an operation-level conditional, the
                            // operation first goes into that conditional's Children[2], and the
                            // conditional is then placed in the operation's stead. Otherwise the
                            // token is appended to the wrapper after the trigger token.
                            if (operationToken != null)
                            {
                                if (rootOfOperationNavigator != null)
                                {
                                    if (conditionalNode != null)
                                    {
                                        ((TokenNode)conditionalNode.Children[2]).AddChild(operationToken);
                                        ((TokenNode)rootOfOperationNavigator.Children[2]).AddChild(conditionalNode);
                                    }
                                    else
                                    {
                                        ((TokenNode)rootOfOperationNavigator.Children[2]).AddChild(operationToken);
                                    }
                                }
                                else
                                {
                                    if (conditionalNode != null)
                                    {
                                        ((TokenNode)conditionalNode.Children[2]).AddChild(operationToken);
                                        // The wrapper is already in the screen's RootOperations,
                                        // so children added here appear in the screen's tree.
                                        triggerToken.AddChild(conditionalNode);
                                    }
                                    else
                                    {
                                        triggerToken.AddChild(operationToken);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// MigrateTriggerAndAddToScreen
        /// </summary>
        /// <param name="triggerNode">triggerNode</param>
        /// <param name="currentScreen">currentScreen</param>
        /// <param name="conditionalNode">conditionalNode</param>
        /// <returns>returns TokenNode</returns>
        public TokenNode MigrateTriggerAndAddToScreen(
            XPathNavigator triggerNode,
            IScreenModel currentScreen,
            out TokenNode conditionalNode)
        {
            //// Create TOA Token Node and map Props
            var triggerFactory = _serviceLocator.Resolve<IMigrateTriggerFactory>();

            // The factory picks a migrator from the trigger's Event property. A migrator that also
            // implements IMigrateTriggerConditional returns a conditional node alongside the
            // trigger token.
            var eventMigrationInstance = triggerFactory.GetMigrateTrigger(triggerNode.GetStringValueFromProperty("Event"));
            var eventMigrationConditional = eventMigrationInstance as IMigrateTriggerConditional;

            TokenNode triggerToken;
            if (eventMigrationConditional != null)
            {
                triggerToken = eventMigrationConditional.Migrate(triggerNode, currentScreen, out conditionalNode);
            }
            else
            {
                // An unknown event gives no migrator. The method then returns null, and nothing is
                // added to the screen.
                triggerToken = eventMigrationInstance != null ? eventMigrationInstance.Migrate(triggerNode, currentScreen) : null;
                conditionalNode = null;
            }

            if (triggerToken == null)
            {
                return null;
            }

            // The wrapper holds the trigger at index 0 and the conditional, if any, at index 1.
            // That wrapper, not the bare trigger token, is returned and added to the screen.
            var node = AddChildNodeAndConditionalNode(triggerToken, conditionalNode);
            AddTokenToScreen(currentScreen, node);

            return node;
        }

        /// <summary>
        /// Expands an Operations set into operation name to navigator, replacing Link operations by
        /// what they point to.
        /// </summary>
        private static IDictionary<string, XPathNavigator> GetOperations(XPathNavigator operations, XPathNavigator serviceXml, XPathNavigator globalServiceXml)
        {
            var operationsItems = new Dictionary<string, XPathNavigator>();
            // Both plain and conditional operations are taken, in document order, so the
            // dictionary's insertion order follows the XML.
            var xPathNavigatorIterator = operations.Select("Operation|ConditionalOperation");

            ////Handle global script networks when passing trigger information to variable, current script parsers cannot handle global scripts, We have to open nested script using TargetName for every operations need to open in global scripts
            ////Using selected Operation Name establish the link if link is found pass all ref operations to the result else keep just link navigator replace by original operation when you find
            foreach (XPathNavigator operation in xPathNavigatorIterator)
            {
                // A Link's targets are merged in under their own keys. An entry already present is
                // kept, so the first occurrence of a name wins.
                if (operation.GetStringValueFromProperty("OperationType") == "Link")
                {
                    var key = operation.GetStringValueFromProperty("Source");
                    var name = operation.GetStringValueFromProperty("Name");
                    var linkedOperation = GetLinkedOperation(key, name, serviceXml, globalServiceXml);
                    if (linkedOperation != null)
                    {
                        foreach (var opItem in linkedOperation)
                        {
                            if (!operationsItems.ContainsKey(opItem.Key))
                            {
                                operationsItems.Add(opItem.Key, opItem.Value);
                            }
                        }

                        continue;
                    }

                    // An unresolved link is kept as a null entry under its Source. The indexer
                    // overwrites any earlier entry with that key.
                    operationsItems[key] = null;
                }
                else
                {
                    // Ordinary operations are keyed by Name, and a later duplicate is ignored.
                    var key = operation.GetStringValueFromProperty("Name");
                    if (!operationsItems.ContainsKey(key))
                    {
                        operationsItems.Add(key, operation);
                    }
                }
            }

            return operationsItems;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="serviceLocator">serviceLocator</param>
        private static void Initialize(Interfaces.IServiceLocator serviceLocator)
        {
            // Resolves a PeriodicTrigger through the locator and registers that instance back with
            // it.
            var triggerObj =serviceLocator.ResolveDependency(typeof(PeriodicTrigger));
            serviceLocator.RegisterInstance(triggerObj);
        }

        /// <summary>
        /// AddChildNodeAndConditionalNode
        /// </summary>
        /// <param name="triggerToken">triggerToken</param>
        /// <param name="conditionalNode">conditionalNode</param>
        /// <returns>Parent Node TokenNode</returns>
        private TokenNode AddChildNodeAndConditionalNode(TokenNode triggerToken, TokenNode conditionalNode)
        {
            // Parent node whose first child is always the trigger token. The conditional node,
            // when given, becomes the second child.
            var parentNode = new TokenNode();
            parentNode.AddChild(triggerToken);

            if (conditionalNode != null)
            {
                parentNode.AddChild(conditionalNode);
            }

            return parentNode;
        }

        /// <summary>
        /// AddTokenToScreen
        /// </summary>
        /// <param name="screenModel">screenModel</param>
        /// <param name="tokenNode">tokenNode</param>
        private void AddTokenToScreen(IScreenModel screenModel, TokenNode tokenNode)
        {
            // Each screen root operation adds one more wrapper level: root, then wrapper, then
            // trigger and conditional.
            var rootToken = new TokenNode();
            rootToken.AddChild(tokenNode);

            screenModel.RootOperations.Add(rootToken);
        }

        /// <summary>
        /// CreateResultOfOperationNodes
        /// </summary>
        /// <param name="operationName">target operation name on which trigger is generated</param>
        /// <param name="currentScreen">IScreenModel</param>
        /// <param name="operationNavigator">XPathNavigator</param>
        /// <param name="resultOfOperationTriggerNavigator">XPathNavigator</param>
        /// <returns>return TokenNode</returns>
        private TokenNode CreateResultOfOperationNodes(string operationName, IScreenModel currentScreen, XPathNavigator operationNavigator, XPathNavigator resultOfOperationTriggerNavigator)
        {
            // Builds the token that stores an operation set's result in a generated variable. On
            // the first call for a set it also creates that variable and a value-change trigger
            // that runs the result-handling operations.
            bool triggerExists = true;
            TokenNode rootOfOperation = null;

            if (!_rooVariableMapper.ContainsKey(operationName))
            {
                triggerExists = false;

                // The name is ROO_ followed by year, month, day, hour, minute, second and
                // hundredths, two digits each. If the name is already taken, the loop keeps
                // regenerating it until the clock moves on to a free one.
                string variableName = "ROO_" + DateTime.Now.ToString("yyMMddHHmmssff");

                while (Utility.DomainLayer.ProjectService.TargetService.VariableService.FindByName(variableName) != null)
                {
                    variableName = "ROO_" + DateTime.Now.ToString("yyMMddHHmmssff");
                }

                _rooVariableMapper.Add(operationName, variableName);
                // A non-array string variable is created once per operation set, and its name is
                // remembered in the mapper.
                Utility.DomainLayer.ProjectService.TargetService.VariableService.Create(VariableTypes.String.ToString(), null, variableName, false);
            }

            var operationFactory = _serviceLocator.Resolve<IMigrateOperationsFactory>();

            ////It will just make call to Get some token
            rootOfOperation = operationFactory.GetResultOfOperationToken(_rooVariableMapper[operationName], currentScreen);

            TokenNode conditionalNode = null;
            var firstOperation = operationFactory.GetOperationToken(operationNavigator, currentScreen, out conditionalNode);
            if (firstOperation != null)
            {
                // The operation's token becomes a child of the result token. The conditional node
                // the factory returns here is not attached.
                rootOfOperation.AddChild(firstOperation);
            }

            //// Create ROO variable and attach at this trigger
            if (!triggerExists)
            {
                TokenNode rootOfOperationConditional = null;

                // The ValueChange migrator is cast to IMigrateTriggerConditional. Its
                // CreateResultOfOperationTrigger watches the ROO_ variable using the result
                // trigger's EventType.
                var valueChangeTrigger = _serviceLocator.Resolve<IMigrateTriggerFactory>().GetMigrateTrigger("ValueChange") as IMigrateTriggerConditional;

                TokenNode triggerToken = valueChangeTrigger.CreateResultOfOperationTrigger(_rooVariableMapper[operationName], currentScreen, out rootOfOperationConditional, resultOfOperationTriggerNavigator.GetStringValueFromProperty("EventType"));
                var parentTriggerToken = AddChildNodeAndConditionalNode(triggerToken, rootOfOperationConditional);
                SetBlocklyDefaultLocation(parentTriggerToken);

                ////Get Operation  which is result of operation trigger
                var globalActionServiceReader = _serviceLocator.Resolve<IGlobalActionServiceReader>();
                var operationsKey = string.Empty;
                // Finds the first global action bound to the result trigger. Its Operations value
                // names the set to run when the variable changes.
                foreach (var action in globalActionServiceReader.Actions)
                {
                    if (action.Value.GetStringValueFromProperty("Trigger").Equals(resultOfOperationTriggerNavigator.GetStringValueFromProperty("Name")))
                    {
                        operationsKey = action.Value.GetStringValueFromProperty("Operations");
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(operationsKey))
                {
                    // The indexer throws KeyNotFoundException if the global reader has no set with
                    // that name.
                    var roOperation = globalActionServiceReader.Operations[operationsKey];
                    if (roOperation != null)
                    {
                        foreach (var operationResult in roOperation)
                        {
                            // Each result-handling operation goes into the body slot Children[2]
                            // of the value-change trigger's conditional node.
                            var operationToken = operationFactory.GetOperationToken(operationResult.Value, currentScreen, out conditionalNode);
                            if (operationToken != null)
                            {
                                ((TokenNode)rootOfOperationConditional.Children[2]).AddChild(operationToken);
                            }
                        }
                    }
                }

                // Added to the screen only on the first call per operation set, because later
                // calls find the name in the mapper.
                AddTokenToScreen(currentScreen, parentTriggerToken);
            }

            // The caller places this token under the action's trigger or conditional node, like
            // any other operation token.
            return rootOfOperation;
        }

        /// <summary>
        /// SetBlocklyDefaultLocation
        /// </summary>
        /// <param name="triggerTokeNode">triggerTokeNode</param>
        private void SetBlocklyDefaultLocation(TokenNode triggerTokeNode)
        {
            ((TokenNode)triggerTokeNode.Children[0]).Token.Top = 40.0d;
            ((TokenNode)triggerTokeNode.Children[0]).Token.Left = 80.0d;
        }
    }
}
