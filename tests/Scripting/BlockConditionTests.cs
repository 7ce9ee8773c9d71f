using System;
using System.Threading.Tasks;
using Bellero.UI.Shared.Common;
using Bellero.Tests.DomainLayer;
using Domain.Core.Common;
using Domain.Core.ProjectManagement;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;
using Domain.Core.TextScripting;
using Domain.Core.ValidationSystem;
using Xunit;

namespace Bellero.Tests.Scripting
{
    /// <summary>
    /// The block editor's conditions as it asks for them (BlockEditorViewModelBase.CreateItemForDragDrop: the block made
    /// by the domain's factory from its script definition, then ApplyConditionsAsync): the condition checker that the
    /// designer's domain services hold evaluates the conditions of the block's property definitions against the block's
    /// values as the editor holds them, and names the actions per property.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class BlockConditionTests
    {
        [Fact]
        public async Task AConditionOnABlocksValueHidesAnotherPropertyOnlyWhileItIsMet()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var domain = provider.Resolve<IDomainServiceProvider>();
            var threshold = new PropertyDefinition { PropertyName = "Threshold", PropertyType = "Int32", ShowAtInstance = true, DefaultValue = 10 };
            threshold.Conditions.Add(new PropertyCondition
            {
                PropertyFullName = "StorageType",
                Values = { "USBStorage" },
                Actions = { new ConditionAction { ActionType = ConditionActionType.NotVisible } }
            });
            var lowSpace = new ScriptBlockDefinition { Name = "LowSpace", Type = ScriptBlockType.Trigger };
            lowSpace.Properties["StorageType"] = new PropertyDefinition { PropertyName = "StorageType", PropertyType = "Storage", ShowAtInstance = true, DefaultValue = "USBStorage" };
            lowSpace.Properties["Threshold"] = threshold;
            ((ScriptDefinitionStore)domain.GetService<IScriptDefinitionStore>()).AddScriptDefinition(lowSpace);

            // The editor makes the block from its definition and asks for the conditions before the block is in a section.
            var block = domain.GetService<IPropertyObjectFactory>().CreateScriptObject(ScriptBlockType.Trigger, "LowSpace");
            var screenId = Guid.NewGuid();
            var objectInfo = new ObjectInfo(block.Type, block.SubType, block.UniqueId, screenId) { Properties = new PropertyInfoCollectionWrapper(block, screenId) };
            var checker = domain.GetService<IConditionChecker>();

            var actions = Assert.Single(await checker.GetActionsToPerformAsync(objectInfo, null));
            Assert.Equal("Threshold", actions.PropertyFullName);
            Assert.Equal(ConditionActionType.NotVisible, Assert.Single(actions).ActionType);

            block.SetValue("StorageType", "SDCard");
            Assert.Empty(await checker.GetActionsToPerformAsync(objectInfo, null));
        }

        /// <summary>
        /// Without values from the editor the checker reads the stored object (here the project's settings), and a
        /// member's condition names an enum value by its name.
        /// </summary>
        [Fact]
        public async Task AMembersConditionIsEvaluatedAgainstTheStoredObject()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var domain = provider.Resolve<IDomainServiceProvider>();
            var scripts = new PropertyDefinition { PropertyName = "Scripts" };
            var autoFormat = new PropertyDefinition { PropertyName = "AutoFormat" };
            autoFormat.Conditions.Add(new PropertyCondition
            {
                PropertyFullName = "Scripts.ScriptMode",
                Values = { "Blockly" },
                Actions = { new ConditionAction { ActionType = ConditionActionType.NotEditable } }
            });
            scripts.AddChild(autoFormat);
            ((PropertyDefinitionStore)domain.GetService<IPropertyDefinitionStore>()).AddPropertyDefinition(ObjectType.Project, null, scripts);
            var settings = domain.GetService<IProjectService>().GetProjectSettings();
            var checker = domain.GetService<IConditionChecker>();

            settings.Scripts.ScriptMode = ScriptMode.Blockly;
            var actions = Assert.Single(await checker.GetActionsToPerformAsync(new ObjectInfo(ObjectType.Project, settings.UniqueId), null));
            Assert.Equal("Scripts.AutoFormat", actions.PropertyFullName);
            Assert.Equal(ConditionActionType.NotEditable, Assert.Single(actions).ActionType);

            settings.Scripts.ScriptMode = ScriptMode.Text;
            Assert.Empty(await checker.GetActionsToPerformAsync(new ObjectInfo(ObjectType.Project, settings.UniqueId), null));
        }
    }
}
