/*
 * Tests of the TOA blocks over token trees. A TokenNode holds one token and its child nodes. Each
 * token is built with its owning node and a dictionary of saved properties, and each block view
 * model wraps a token so that it can be shown and edited. Several tests build an operation node,
 * save it with ToaSerializer.GetSaveOperation, load it back with LoadOperation, and wrap the
 * reloaded tokens in new blocks to check that the choices survive the round trip. Answers.Create
 * builds the interface objects that the factories need from dictionaries keyed by member name.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers;
using Bellero.Modules.ScreenDesign.ViewModels.TOA;
using Xunit;
using Answers = Bellero.Tests.ScreenDesignToa.GlobalActionParserTests.Answers;

namespace Bellero.Tests.Toa
{
    /// <summary>The TOA blocks of a screen object: trigger and operation blocks over their tokens.</summary>
    public class ToaBlockTests
    {
        /// <summary>
        /// The token is optional because every token's constructor needs its node, so most nodes
        /// are created empty and given their token afterwards.
        /// </summary>
        private static TokenNode Node(IToken token = null)
        {
            return new TokenNode { Token = token };
        }

        /// <summary>A "set" operation: destination variable slot and source slot under its node.</summary>
        private static (TokenNode node, AssignmentOperatorToken token) Assignment(string operation, IToken source)
        {
            // The destination is child 0 and the source is child 1; the tests reach the source as
            // Children[1]. A null source leaves that node empty, which the error test relies on.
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
        public void AClickTriggerWithASetOperationIsSavedWithTheObjectAndShownAgainWhenReopened()
        {
            // An operation of a screen object: the trigger first, then the action.
            var operation = Node();
            var triggerNode = Node();
            var trigger = new GestureTriggerToken(triggerNode, new Dictionary<string, object> { { "EventType", "Press" } });
            triggerNode.Token = trigger;
            operation.AddChild(triggerNode);
            // The block is not kept. Setting its gesture is what changes the token from Press, as
            // the Click read back after reopening shows.
            new GestureTriggerBlockViewModel(trigger) { SelectedGesture = GestureTypes.Click };

            var sourceNode = Node();
            var (assignmentNode, assignment) = Assignment("AddTo", new ConstantToken(sourceNode, new Dictionary<string, object> { { "Type", "Long" }, { "Value", "42" } }));
            operation.AddChild(assignmentNode);
            // The token is built as AddTo but expected back as Set, so the block's selection is
            // written into the token before saving.
            new AssignmentOperatorBlockViewModel(assignment) { SelectedOperatorName = OperatorNames.Set };

            var saved = ToaSerializer.GetSaveOperation(operation, null, null);

            // Reopened: the operation is loaded from what was saved and its blocks are shown again.
            var reopened = ToaSerializer.LoadOperation(null, saved, null).RootToken;
            var reopenedTrigger = new GestureTriggerBlockViewModel((AbstractToken)((TokenNode)reopened.Children[0]).Token);
            var reopenedAssignmentNode = (TokenNode)reopened.Children[1];
            var reopenedOperation = new AssignmentOperatorBlockViewModel((AbstractToken)reopenedAssignmentNode.Token);
            // The source is child 1 of the assignment node, matching the layout built by
            // Assignment.
            var reopenedSource = new ConstantBlockViewModel((AbstractToken)((TokenNode)reopenedAssignmentNode.Children[1]).Token);
            Assert.Equal(GestureTypes.Click, reopenedTrigger.SelectedGesture);
            Assert.Equal(OperatorNames.Set, reopenedOperation.SelectedOperatorName);
            Assert.Equal("42", reopenedSource.Value);
            // No error is reported because the source slot holds the constant 42.
            Assert.False(reopenedOperation.HasError);
        }

        [Fact]
        public void AnOperationWithoutItsSourceParameterIsReportedAsAnError()
        {
            var (node, assignment) = Assignment("Set", null);
            var block = new AssignmentOperatorBlockViewModel(assignment);
            // The source node has no token, so the block reports an error.
            Assert.True(block.HasError);

            var sourceNode = (TokenNode)node.Children[1];
            sourceNode.Token = new ConstantToken(sourceNode, new Dictionary<string, object> { { "Type", "Long" }, { "Value", "1" } });
            // The block was not told of the new token, yet its error clears, so HasError follows
            // the node's current token.
            Assert.False(block.HasError);
        }

        [Fact]
        public void ACopyOfABlockCanBeChangedWithoutChangingTheBlock()
        {
            var node = Node();
            var token = new ConstantToken(node, new Dictionary<string, object> { { "Type", "Long" }, { "Value", "42" } });
            node.Token = token;
            var block = new ConstantBlockViewModel(token);

            var copy = (ConstantBlockViewModel)block.Clone();
            // The original still reads 42 afterwards, so the clone keeps its own value rather than
            // writing through to the shared token.
            copy.Value = "7";

            Assert.Equal("42", block.Value);
        }

        [Fact]
        public void TheObjectNameOfAnObjectChangeTriggerCanBeCleared()
        {
            var node = Node();
            var trigger = new ObjectVariableChangeTriggerToken(node, new Dictionary<string, object> { { "Target", "Lamp1" }, { "Property", "Color" } });
            node.Token = trigger;
            var block = new ObjectVariableChangeTriggerBlockViewModel(trigger);
            // Value joins Target and Property with a dot, so "Lamp1" and "Color" give
            // "Lamp1.Color".
            Assert.Equal("Lamp1.Color", block.Value);

            // The editor clears its text.
            block.Value = null;

            // Clearing yields null, not a bare dot or empty parts.
            Assert.Null(block.Value);
        }

        [Fact]
        public void ANewFileManagementAlarmExportOrInternalStorageOperationIsShownAsItsOwnBlock()
        {
            // No current screen or external accessor is given; these three token types are created
            // without them.
            var info = Answers.Create<ITokenCreateInformation>(new Dictionary<string, object> { ["CurrentScreen"] = null, ["ExternalAccessor"] = null });

            // The factory picks the block class from the token's type, and each of the three types
            // gets its own class.
            Assert.IsType<FileManagementOperatorBlockViewModel>(BlockViewModelFactory.Create(TokenFactory.Create(TokenTypes.FileManagement, info).Token));
            Assert.IsType<ExportAlarmDataOperatorBlockViewModel>(BlockViewModelFactory.Create(TokenFactory.Create(TokenTypes.ExportAlarmDataOperator, info).Token));
            Assert.IsType<InternalStorageOperatorBlockViewModel>(BlockViewModelFactory.Create(TokenFactory.Create(TokenTypes.InternalStorageOperator, info).Token));
        }

        [Fact]
        public void AnAlarmOccurrenceTriggerKeepsItsConditionAndSeverityWhenReopened()
        {
            // Reopened: the alarm group comes back from the screen's binding data.
            var source = Answers.Create<IBindingSource>(new Dictionary<string, object> { ["Synchronize"] = null, ["ElementName"] = "Line1" });
            // These are the binding answers that TriggerFactory uses to rebuild the alarm group
            // named by SelectedObjectName.
            var binding = Answers.Create<IBindingService>(new Dictionary<string, object>
            {
                ["GetBindingSource"] = new Dictionary<string, object> { ["Source"] = new Dictionary<string, object>() },
                ["CreateBindingSource"] = source,
            });
            var service = Answers.Create<ITargetService>(new Dictionary<string, object> { ["BindingService"] = binding, ["AlarmService"] = null });
            var screen = Answers.Create<IScreenModel>(new Dictionary<string, object> { ["Id"] = 1, ["Identifier"] = "Screen1" });
            var saved = new Dictionary<string, object>
            {
                ["Type"] = "AlarmOccurrenceTrigger", ["SelectedObjectName"] = "Line1", ["Condition"] = ">=", ["Severity"] = 5L,
            };

            // The cast holds only if the factory chose the alarm occurrence trigger from the saved
            // Type.
            var trigger = (AlarmOccurrenceTriggerToken)TriggerFactory.Create(Node(), saved, screen, service);

            Assert.Equal(">=", trigger.SelectedCondition);
            Assert.Equal(5, trigger.SeverityValue);
        }

        [Fact]
        public void APowBlockKeepsBothOperandsWhenReopened()
        {
            // The default math token of the given type goes on the node and the operands follow as
            // children in order; returning the node lets the calls nest.
            TokenNode Math(TokenNode node, TokenTypes type, params TokenNode[] operands)
            {
                node.Token = MathExpressionToken.CreateDefault(node, type);
                foreach (var operand in operands) node.AddChild(operand);
                return node;
            }
            TokenNode Constant(string value)
            {
                var node = Node();
                node.Token = new ConstantToken(node, new Dictionary<string, object> { { "Type", "Long" }, { "Value", value } });
                return node;
            }

            // set x = pow(2, abs(3))
            var (assignmentNode, _) = Assignment("Set", null);
            // The assignment's empty source node becomes the pow node, with 2 and the nested
            // abs(3) as its operands.
            Math((TokenNode)assignmentNode.Children[1], TokenTypes.Pow, Constant("2"), Math(Node(), TokenTypes.Abs, Constant("3")));
            var operation = Node();
            operation.AddChild(assignmentNode);

            var reopened = ToaSerializer.LoadOperation(null, ToaSerializer.GetSaveOperation(operation, null, null), null).RootToken;

            // The assignment is the operation's only child, and its child 1 is the reloaded pow.
            var pow = (AbstractToken)((TokenNode)((TokenNode)reopened.Children[0]).Children[1]).Token;
            // The script names both operands, so losing either one on reload would change the
            // text.
            Assert.Equal("Math.pow(2, Math.abs(3))", pow.ToScript());
        }
    }
}
