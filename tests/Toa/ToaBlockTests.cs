using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.Modules.ScreenDesign.ViewModels.TOA;
using Xunit;

namespace Bellero.Tests.Toa
{
    /// <summary>The TOA blocks of a screen object: trigger and operation blocks over their tokens.</summary>
    public class ToaBlockTests
    {
        private static TokenNode Node(IToken token = null)
        {
            return new TokenNode { Token = token };
        }

        /// <summary>A "set" operation: destination variable slot and source slot under its node.</summary>
        private static (TokenNode node, AssignmentOperatorToken token) Assignment(string operation, IToken source)
        {
            var node = Node();
            var token = new AssignmentOperatorToken(node, new Dictionary<string, object> { { "Type", operation } });
            node.Token = token;
            var destination = Node();
            destination.Token = new ConstantToken(destination, new Dictionary<string, object> { { "Type", "Long" }, { "Value", "0" } });
            node.AddChild(destination);
            node.AddChild(Node(source));
            return (node, token);
        }

        [Fact]
        public void AClickTriggerWithASetOperationIsSavedAndShownAgainFromWhatWasSaved()
        {
            var triggerNode = Node();
            var trigger = new GestureTriggerToken(triggerNode, new Dictionary<string, object> { { "EventType", "Press" } });
            triggerNode.Token = trigger;
            var triggerBlock = new GestureTriggerBlockViewModel(trigger) { SelectedGesture = GestureTypes.Click };

            var sourceNode = Node();
            var source = new ConstantToken(sourceNode, new Dictionary<string, object> { { "Type", "Long" }, { "Value", "42" } });
            var (_, assignment) = Assignment("AddTo", source);
            var operationBlock = new AssignmentOperatorBlockViewModel(assignment) { SelectedOperatorName = OperatorNames.Set };

            var savedTrigger = triggerBlock.GetSaveDictionary();
            var savedOperation = operationBlock.GetSaveDictionary();

            Assert.Equal("Click", savedTrigger["EventType"]);
            Assert.Equal("42", ((IDictionary<string, object>)savedOperation["Source"])["Value"]);

            // Reopened: the blocks are made again from what was saved.
            var reopenedTrigger = new GestureTriggerBlockViewModel(new GestureTriggerToken(Node(), savedTrigger));
            var reopenedOperation = new AssignmentOperatorBlockViewModel(new AssignmentOperatorToken(Node(), savedOperation));
            Assert.Equal(GestureTypes.Click, reopenedTrigger.SelectedGesture);
            Assert.Equal(OperatorNames.Set, reopenedOperation.SelectedOperatorName);
        }

        [Fact]
        public void AnOperationWithoutItsSourceParameterIsReportedAsAnError()
        {
            var (node, assignment) = Assignment("Set", null);
            var block = new AssignmentOperatorBlockViewModel(assignment);
            Assert.True(block.HasError);

            var sourceNode = (TokenNode)node.Children[1];
            sourceNode.Token = new ConstantToken(sourceNode, new Dictionary<string, object> { { "Type", "Long" }, { "Value", "1" } });
            Assert.False(block.HasError);
        }
    }
}
