/*
 * Turns a tree of TokenNode models into a tree of BlockNode view nodes that hold editor block
 * controls, and turns such a block tree back into a token tree. Convert walks the model tree
 * recursively. For each token, Create picks a factory from a static table keyed by token type or,
 * failing that, from a switch. Each factory builds a control whose DataContext is the token
 * itself, binds control properties to same-named view model properties and carries over the
 * token's position. Every trigger block gets an extra WhenDo child node with no model counterpart,
 * so the forward walk shifts child indexes past it and the backward walk skips it. ConvertBack
 * reads each token back from its block's DataContext, and the instance factories read the
 * CurrentScreen and ExternalResourceAccessor dependency properties at the moment a block is built.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.ScreenDesign.Controls.TOA;
using Bellero.Modules.ScreenDesign.Controls.TOA.Actions;
using Bellero.Modules.ScreenDesign.Controls.TOA.Triggers;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Modules.ScreenDesign.ViewModels.TOA;
using Bellero.Modules.ScreenDesign.Views.Converters;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Helper;
using System.Collections.Generic;
using System.Windows.Controls;
using Bellero.Modules.ScreenDesign.Models;
using Bellero.Infrastructure.Converters;
using Bellero.DomainLayer.Helpers;
using Bellero.ThemesShared.Converters;
using BindingMode = System.Windows.Data.BindingMode;

namespace Bellero.Modules.ScreenDesign.Views.Converters
{
    /// <summary>
    /// 画面デザインの<see cref="Node"/>から<see cref="BlockNode"/>へ変換するConverter
    /// </summary>
    public class NodeConverter : Freezable, IValueConverter
    {
        /// <summary>
        /// 外部リソースアクセス依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ExternalResourceAccessorProperty =
            DependencyProperty.Register("ExternalResourceAccessor", typeof(ITargetService), typeof(NodeConverter), new PropertyMetadata(null));
        /// <summary>
        /// 画面依存プロパティ
        /// </summary>
        public static readonly DependencyProperty CurrentScreenProperty =
            DependencyProperty.Register("CurrentScreen", typeof(IScreen), typeof(NodeConverter), new PropertyMetadata(null));

        /// <summary>
        /// トークンのタイプごとのブロック生成関数
        /// </summary>
        private static IDictionary<TokenTypes, Func<IToken, AbstractBlock>> createBlockFuncDictionary =
            new Dictionary<TokenTypes, Func<IToken, AbstractBlock>>
            {
                { TokenTypes.If, CreateIf },
                { TokenTypes.IfDo, CreateIfDo },
                { TokenTypes.IfElse, CreateIfElse },
                { TokenTypes.IfElseStatements, CreateIfElseStatements },
                { TokenTypes.AssignmentOperator, CreateAssignmentOperator },
                { TokenTypes.ArrayCopyOperator, CreateArrayCopyOperator },
                { TokenTypes.ArraySetOperator, CreateArraySetOperator },
                { TokenTypes.ToggleOperator, CreateToggleOperator },
                { TokenTypes.ContentChangeOperator, CreateContentChangeOperator },
                { TokenTypes.ContentStatusTrigger, CreateContentStatusTrigger },
                { TokenTypes.VariableUserInputChangeTrigger, CreateVariableUserInputChangeTrigger },
                { TokenTypes.UserInputTrigger, CreateUserInputTrigger },
                { TokenTypes.KeypadTrigger, CreateKeypadTrigger },
                { TokenTypes.GestureTrigger, CreateGestureTrigger },
                { TokenTypes.RightGestureTrigger, CreateRightButtonGestureTrigger },
                { TokenTypes.HoverGestureTrigger, CreateHoverGestureTrigger },
                { TokenTypes.PeriodicTrigger, CreatePeriodicTrigger },
                { TokenTypes.ValueChangeTrigger, CreateValueChangeTrigger },
                { TokenTypes.ConditionTrigger, CreateConditionTrigger },
                { TokenTypes.ResultOperationTrigger, CreateResultOperationTrigger },
                { TokenTypes.RuntimeApplicationTrigger, CreateRuntimeApplicationTrigger },
                { TokenTypes.ScreenStatusTrigger, CreateScreenStatusTrigger },
                { TokenTypes.AlarmOccurrenceTrigger, CreateAlarmOccurrenceTrigger },
                { TokenTypes.InactivityTrigger, CreateInactivityTrigger },
                { TokenTypes.AlarmStatusChangeTrigger, CreateAlarmStatusChangeTrigger },
                { TokenTypes.ExternalDeviceLowSpaceTrigger, CreateExternalDeviceLowSpaceTrigger },
                { TokenTypes.LowSpaceInternalTrigger, CreateLowSpaceInteralTrigger },
                { TokenTypes.ScheduleYearlyTrigger, CreateScheduleYearlyTrigger },
                { TokenTypes.ScheduleMonthlyTrigger, CreateScheduleMonthlyTrigger },
                { TokenTypes.ScheduleWeeklyTrigger, CreateScheduleWeeklyTrigger },
                { TokenTypes.ScheduleDailyTrigger, CreateScheduleDailyTrigger },
                { TokenTypes.ScheduleHourlyTrigger, CreateScheduleHourlyTrigger },
                { TokenTypes.AddOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.SubOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.MulOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.DivOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.ModOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.AndOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.OrOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.XorOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.LeftShiftOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.RightShiftOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.ExpOperator, CreateBinaryOperator<MathOperator, BinaryOperatorBlockViewModel> },
                { TokenTypes.ComparisonOperator, CreateBinaryOperator<ComparisonOperator, ComparisonOperatorBlockViewModel> },
                { TokenTypes.LogicalConditionOperator, CreateBinaryOperator<LogicalConditionOperator, LogicalConditionBlockViewModel> },
                { TokenTypes.NotOperator, CreateNotOperator },
                { TokenTypes.InitializeVariableOperator, CreateInitializeVariableOperator },
                { TokenTypes.RecipeOperator, CreateRecipeOperator },
                { TokenTypes.ScreenChangeOperator, CreateScreenChangeOperator },
                { TokenTypes.TrendGraphOperator, CreateTrendGraphOperator },
                { TokenTypes.BlockTrendOperator, CreateBlockTrendOperator },
                { TokenTypes.DataLoggingOperator, CreateDataLoggingOperator },
                { TokenTypes.ExportDataLoggingOperator, CreateExportLogDataOperator },
                { TokenTypes.ExternalDeviceOperator, CreateExternalDeviceOperator },
                { TokenTypes.BeepOperator, CreateBeepOperator },
                { TokenTypes.RuntimeApplicationOperator, CreateRuntimeOperator },
                { TokenTypes.AlarmGroupOperator, CreateAlarmGroupOperator },
                { TokenTypes.AlarmSummaryOperator, CreateAlarmSummaryOperator },
                { TokenTypes.NumericAssignmentOperator, CreateAssignmentOperator },
                { TokenTypes.BoolAssignmentOperator, CreateBoolAssignmentOperator },
                { TokenTypes.StringAssignmentOperator, CreateStringAssignmentOperator },
                { TokenTypes.DelayOperator, CreateDelayOperator },
                { TokenTypes.DriverTalvizaOperator, CreateDriverTalvizaOperator },
                { TokenTypes.ChangePictureDisplayOperator, CreatePictureDisplayChangeOperator },
                { TokenTypes.ChangeSlideFrameOperator, CreateSlideFrameChangeOperator },
                { TokenTypes.DataDisplayOperator, CreateDataDisplayInputModeChangeOperator },
                { TokenTypes.LaunchControlPanelOperator, CreateLaunchControlPanelOperator },
                { TokenTypes.PCApplicationOperator, CreateLaunchApplicationOperator },
                { TokenTypes.FileManagement, CreateFileManagementOperator },
                { TokenTypes.ExportAlarmDataOperator, CreateExportAlarmDataOperator },
                { TokenTypes.InternalStorageOperator, CreateInternalStorageOperator },
                { TokenTypes.ArrayOperator, CreateArrayOperator },
                { TokenTypes.SecurityOperator, CreateSecurityOperator },
                { TokenTypes.ExportOperationLogOperator, CreateExportOperationLogOperator },
                { TokenTypes.LogCustomMessageOperator, CreateLogCustomMessageOperator },
                { TokenTypes.ClearOperationLogOperator, CreateClearOperationLogOperator },
                { TokenTypes.LanguageChangeOperator, CreateLanguageChangeOperator },
                { TokenTypes.WebBrowser, CreateWebBrowserOperator },
                { TokenTypes.DebugPrintOperator, CreateDebugPrintOperator },
                { TokenTypes.CancelOperator, CreateCancelOperator },
                { TokenTypes.NamedConstant, CreateNamedConstant },
                { TokenTypes.NamedIntConstantToken, CreateNamedConstant },
                { TokenTypes.OperationResult, CreateOperationResult },
                { TokenTypes.Abs, CreateMathExpressionSingle },
                { TokenTypes.Sqrt, CreateMathExpressionSingle },
                { TokenTypes.Sin, CreateMathExpressionSingle },
                { TokenTypes.Cos, CreateMathExpressionSingle },
                { TokenTypes.Pow, CreateMathExpressionDouble },
                { TokenTypes.Tan, CreateMathExpressionSingle },
                { TokenTypes.Log, CreateMathExpressionSingle },
                { TokenTypes.Log10, CreateMathExpressionSingle },
                { TokenTypes.Exp, CreateMathExpressionSingle },
                { TokenTypes.Max, CreateMathExpressionDouble },
                { TokenTypes.Round, CreateMathExpressionSingle },
                { TokenTypes.Min, CreateMathExpressionDouble },
                { TokenTypes.Atan2, CreateMathExpressionDouble },
                { TokenTypes.MathExpressionLogBsToken, CreateMathExpressionDouble },
                { TokenTypes.NamedDoubleConstantToken, CreateNamedConstant },
                { TokenTypes.Floor, CreateMathExpressionSingle },
                { TokenTypes.Ceil, CreateMathExpressionSingle },
                { TokenTypes.Asin, CreateMathExpressionSingle },
                { TokenTypes.Acos, CreateMathExpressionSingle },
                { TokenTypes.Atan, CreateMathExpressionSingle },
                { TokenTypes.PhysicalKeyTrigger, CreatePhysicalKeyTrigger },
                { TokenTypes.PhysicalLedOperator, CreatePhysicalLEDOperator },
                { TokenTypes.SelfDownload, CreateSelfDownload },
                { TokenTypes.Cast, CreateCastExpression },
            };

        /// <summary>
        /// 外部リソースアクセス
        /// </summary>
        public ITargetService ExternalResourceAccessor
        {
            // Read through the dependency property on every access. CreateBlinkOperator passes
            // whatever service is set when a blink block is built, so a service set later reaches
            // only blocks created afterwards.
            get { return (ITargetService)GetValue(ExternalResourceAccessorProperty); }
            // Must be set before conversion runs for blink blocks to receive a service; the
            // registered default is null.
            set { SetValue(ExternalResourceAccessorProperty, value); }
        }

        /// <summary>
        /// Screen handed to the variable, global action and variable-change trigger view models
        /// when their blocks are built. It is copied into each view model once, at conversion time,
        /// and not bound, so setting a new screen affects only blocks created afterwards.
        /// </summary>
        public IScreenModel CurrentScreen
        {
            // The stored value is cast on every read; the registered default null reads as null,
            // and that null is what the view models then receive.
            get { return (IScreenModel)GetValue(CurrentScreenProperty); }
            set { SetValue(CurrentScreenProperty, value); }
        }

        /// <summary>
        /// <see cref="Node"/>から<see cref="BlockNode"/>への変換
        /// </summary>
        /// <param name="value">変換元の値</param>
        /// <param name="targetType">変換先の型の型情報</param>
        /// <param name="parameter">使用されません</param>
        /// <param name="culture">使用されません</param>
        /// <returns><see cref="BlockNode"/></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a TokenNode, null included, converts to null instead of
            // throwing, so a binding whose source is unexpected leaves the target empty.
            var node = value as TokenNode;
            if (node == null) return null;

            // A fresh block tree with new controls is built on every call, but each control holds
            // the original token object as its DataContext, so edits made through the blocks land
            // directly in the model.
            var blockNode = new BlockNode();
            // CreateFromModel fills the empty root in place: a block for the root token, a WhenDo
            // node if that block is a trigger, then one child node per model child.
            CreateFromModel(node, blockNode);

            return blockNode;
        }

        /// <summary>
        /// <see cref="BlockNode"/>から<see cref="Node"/>への変換
        /// </summary>
        /// <param name="value">変換元の値</param>
        /// <param name="targetType">変換先の型の型情報</param>
        /// <param name="parameter">使用されません</param>
        /// <param name="culture">使用されません</param>
        /// <returns><see cref="Node"/></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than a BlockNode, null included, converts back to null.
            var blockNode = value as BlockNode;
            if (blockNode == null) return null;

            // The new TokenNode is filled in place by CreateFromControl; the tokens put into it
            // are the objects found as block DataContexts, so the round trip returns the tokens
            // that Convert set there rather than copies.
            var node = new TokenNode();
            CreateFromControl(blockNode, node);

            return node;
        }

        /// <summary>
        /// <see cref="Freezable"/>の<see cref="Freezable.CreateInstanceCore()"/>を実装
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable calls this when it needs a new instance, for example for Clone or
            // GetAsFrozen, and then copies the dependency property values, including
            // ExternalResourceAccessor and CurrentScreen, onto the returned converter.
            return new NodeConverter();
        }

        #region インスタンス生成メソッド
        /// <summary>
        /// <see cref="IToken"/>のタイプから<see cref="AbstractBlock"/>を生成する
        /// </summary>
        /// <param name="token">TOAトークン</param>
        /// <returns>トークンから生成された<see cref="AbstractBlock"/></returns>
        private AbstractBlock Create(IToken token)
        {
            // Token types in the static table are resolved first. That table is built by a static
            // field initializer, so it can list only static factories, and a key added to it twice
            // would make the type initializer throw on first use of the class. Factories that are
            // instance methods, because they read CurrentScreen or ExternalResourceAccessor or are
            // simply declared non-static, are reached through the switch below instead.
            if (createBlockFuncDictionary.TryGetValue(token.Type, out var func))
            {
                // Several types share a factory. For example, AssignmentOperator and
                // NumericAssignmentOperator both use CreateAssignmentOperator, and NamedConstant,
                // NamedIntConstantToken and NamedDoubleConstantToken all use CreateNamedConstant.
                return func(token);
            }

            // Only types that have no entry in the table are decided here.
            switch (token.Type)
            {
                // All nine variable token kinds share one Variable control. CreateVariableOperator
                // tells them apart only to cast each token to its own view model class and hand it
                // the current screen.
                case TokenTypes.VariableVariable:
                case TokenTypes.TargetConfigurationsVariable:
                case TokenTypes.AlarmGroupVariable:
                case TokenTypes.AlarmVariable:
                case TokenTypes.DataLoggingVariable:
                case TokenTypes.RecipeVariable:
                case TokenTypes.RecipeControlVariable:
                case TokenTypes.OperationLogVariable:
                case TokenTypes.ScreenObjectVariable:
                    return CreateVariableOperator(token);
                // Change triggers on objects and variables need CurrentScreen, so their factories
                // are instance methods and cannot live in the static table.
                case TokenTypes.ObjectVariableChangeTrigger:
                    return CreateObjectVariableChangeTrigger(token);
                case TokenTypes.VariableVariableChangeTrigger:
                    return CreateVariableVariableChangeTrigger(token);
                // Next and previous tokens share one factory and one control class, so the two
                // kinds differ only in the token that becomes the DataContext.
                case TokenTypes.NextOperator:
                case TokenTypes.PreviousOperator:
                    return CreateNextPreviousOperator(token);
                // Global actions receive CurrentScreen and therefore come through this instance
                // path.
                case TokenTypes.GlobalAction:
                    return CreateGlobalActionOperator(token);
                // A container token gets a GlobalActionContainer control through
                // CreateTargetBlock, with DataContext and position and nothing more.
                case TokenTypes.GlobalActionContainer:
                    return CreateEmptyOperator(token);
                // CreateCompoundStatements reads no converter state, but it is declared as an
                // instance method, which is why it is reached from the switch and not from the
                // table.
                case TokenTypes.CompoundStatements:
                    return CreateCompoundStatements(token);
                case TokenTypes.BlockTrendOperator:
                    return CreateBlockTrendOperator(token);
                // The blink factory passes ExternalResourceAccessor to the control, so it has to
                // run on the converter instance.
                case TokenTypes.ColorBlinkOperator:
                    return CreateBlinkOperator(token);
                // CreateCancelBlinkOperator reads no converter state either, but it is an instance
                // method, so it is reached here rather than through the table.
                case TokenTypes.CancelBlinkOperator:
                    return CreateCancelBlinkOperator(token);

                case TokenTypes.If:
                    return CreateIf(token);
                case TokenTypes.IfElse:
                    return CreateIfElse(token);
                case TokenTypes.IfDo:
                    return CreateIfDo(token);

                // Any type matched nowhere becomes a Constant block. If the token is not a
                // ConstantBlockViewModel, the control gets a null DataContext and no position, and
                // its bindings have no source, so an unknown token shows as an empty constant
                // instead of failing the conversion.
                default:
                    return CreateConstantOperator(token);
            }
        }

        /// <summary>
        /// Mirrors a token node and its descendants into the given block node in place. A null node
        /// leaves the block node untouched. A node without a token still has its children mirrored,
        /// just without a block and without a WhenDo slot.
        /// </summary>
        private void CreateFromModel(TokenNode node, BlockNode blockNode)
        {
            if (node == null) return;

            // Number of WhenDo nodes put ahead of the model's children, either 0 or 1. Every model
            // child index is shifted by this amount on the block side.
            var countWhenDo = 0;

            if (node.Token != null)
            {
                blockNode.Block = Create(node.Token);
                // The WhenDo node is added before any model child is appended, so for a trigger it
                // always takes block index 0.
                if (SetWhenDoBlock(blockNode)) countWhenDo++;
            }

            if (node.Children != null)
            {
                // Each pass appends one empty BlockNode and then finds it at i + countWhenDo.
                // Example: a trigger token with two children yields block children [WhenDo, B0,
                // B1], so model child 0 maps to block index 1 and model child 1 to index 2. The
                // indexing relies on AddChild appending at the end of a block node that had no
                // other children before this call.
                for (var i = 0; i < node.Children.Count(); i++)
                {
                    // The slot is appended before the model child is checked, so the block tree
                    // gets exactly one slot per model child even when a child cannot be mirrored.
                    blockNode.AddChild(new BlockNode());
                    var child1 = node.Children[i] as TokenNode;
                    var child2 = blockNode.Children[i + countWhenDo] as BlockNode;
                    // A model child that is not a TokenNode leaves its slot as an empty BlockNode
                    // without a block, and the later children still line up with their indexes.
                    if (child1 == null || child2 == null) continue;

                    CreateFromModel(child1, child2);
                }
            }
        }

        /// <summary>
        /// Inverse of CreateFromModel: the node's token is taken from the block's DataContext, and
        /// each block child that is not a WhenDo is mirrored into the token child at the same
        /// position once the WhenDo nodes are left out. Being static, it needs no converter state,
        /// and ConvertBack never creates controls.
        /// </summary>
        private static void CreateFromControl(BlockNode blockNode, TokenNode node)
        {
            // A block whose DataContext is not an IToken sets Token to null, while a node with no
            // block keeps whatever Token it already had.
            if (blockNode.Block != null) node.Token = blockNode.Block.DataContext as IToken;

            // The loop below only ever grows the token node. It appends empty TokenNodes until
            // there is one for each block child that is not a WhenDo, and any token children
            // already present are kept. The counts therefore match exactly only when the token
            // node starts with no children. Example: block children [WhenDo, A, B] and a childless
            // token node give two appended TokenNodes.
            if (blockNode.Children != null)
            {
                // WhenDoBlock 除く
                while (blockNode.Children.Where(x => !(x.ToBlockNode().Block is WhenDo)).Count() > node.Children.Count())
                {
                    // Each pass appends one node, and the count of non-WhenDo block children is
                    // recomputed before the next pass.
                    node.AddChild(new TokenNode());
                }

                // Counts the WhenDo nodes passed so far. Subtracting it turns a block index into a
                // token index: with [WhenDo, A, B], A at block index 1 goes to token index 0 and B
                // at 2 to token index 1. A WhenDo found further down shifts only the children
                // after it.
                var countWhenDo = 0;
                for (var i = 0; i < blockNode.Children.Count(); i++)
                {
                    // WhenDo nodes exist only in the block tree, added by SetWhenDoBlock with no
                    // token, so they are skipped and never produce token children.
                    if (blockNode.Children[i].ToBlockNode().Block is WhenDo)
                    {
                        countWhenDo++;
                        continue;
                    }

                    // The growing loop above guarantees at least as many token children as
                    // non-WhenDo block children, so i - countWhenDo stays within range.
                    var child1 = node.Children[i - countWhenDo] as TokenNode;
                    var child2 = blockNode.Children[i] as BlockNode;
                    // A child that is not of the expected node type is skipped, which leaves its
                    // token counterpart as an empty TokenNode.
                    if (child1 == null || child2 == null) continue;

                    CreateFromControl(child2, child1);
                }
            }
        }

        #region typeがIFの場合
        /// <summary>
        /// Wraps an If view model in an If control with position only. A token of another class
        /// yields a control with a null DataContext, because SetPositionBinding ignores the null
        /// view model.
        /// </summary>
        private static AbstractBlock CreateIf(IToken token)
        {
            var dm = token as IfBlockViewModel;
            var block = new If { DataContext = dm };
            SetPositionBinding(block, dm);

            return block;
        }
        #endregion
        #region typeがIFDOの場合
        /// <summary>
        /// Same pattern for IfDo tokens. The control is the block itself and gets no child nodes
        /// here.
        /// </summary>
        private static AbstractBlock CreateIfDo(IToken token)
        {
            var dm = token as IfDoBlockViewModel;
            var block = new IfDo { DataContext = dm };
            SetPositionBinding(block, dm);

            return block;
        }
        #endregion
        #region typeがIFELSEの場合
        /// <summary>
        /// Same pattern for IfElse tokens: cast, DataContext and position only.
        /// </summary>
        private static AbstractBlock CreateIfElse(IToken token)
        {
            var dm = token as IfElseBlockViewModel;
            var block = new IfElse { DataContext = dm };
            SetPositionBinding(block, dm);

            return block;
        }
        #endregion
        #region typeがIFELSESTATEMENTSの場合
        /// <summary>
        /// Same pattern for IfElseStatements tokens; a mismatched token gives a control without
        /// DataContext.
        /// </summary>
        private static AbstractBlock CreateIfElseStatements(IToken token)
        {
            var dm = token as IfElseStatementsBlockViewModel;
            var block = new IfElseStatements { DataContext = dm };
            SetPositionBinding(block, dm);

            return block;
        }
        #endregion
        #region 代入Operatorの場合
        /// <summary>
        /// Used for both AssignmentOperator and NumericAssignmentOperator tokens, so both must be
        /// AssignmentOperatorBlockViewModel instances for the bindings below to find a source. The
        /// bindings carry no explicit source and resolve against the DataContext set in the
        /// initializer.
        /// </summary>
        private static AbstractBlock CreateAssignmentOperator(IToken token)
        {
            var dm = token as AssignmentOperatorBlockViewModel;
            var block = new AssignmentOperator
            {
                DataContext = dm,
            };
            SetPositionBinding(block, dm);
            // CanvasWidth is two-way, so a width set on either side reaches the other.
            var canvasWidthBinding = new Binding("CanvasWidth") { Mode = BindingMode.TwoWay };
            block.SetBinding(AssignmentOperator.CanvasWidthProperty, canvasWidthBinding);
            // The selected operator name flows back to the view model when the user picks one in
            // the block.
            var selectedOperatorNameBinding = new Binding("SelectedOperatorName") { Mode = BindingMode.TwoWay };
            block.SetBinding(AssignmentOperator.SelectedOperatorNameProperty, selectedOperatorNameBinding);
            // The choice list flows one way only, from the view model into the control.
            var operatorNamesBinding = new Binding("OperatorNames") { Mode = BindingMode.OneWay };
            block.SetBinding(AssignmentOperator.OperatorNamesProperty, operatorNamesBinding);

            return block;
        }

        /// <summary>
        /// Bool assignment blocks get only position and the CanvasWidth binding. The binding is set
        /// through the property declared on AssignmentOperator, and no operator choice is bound.
        /// </summary>
        private static AbstractBlock CreateBoolAssignmentOperator(IToken token)
        {
            var dm = token as BoolAssignmentOperatorBlockViewModel;
            var block = new BoolAssignmentOperator
            {
                DataContext = dm,
            };
            SetPositionBinding(block, dm);
            // Same two-way CanvasWidth binding as in CreateAssignmentOperator, using the
            // AssignmentOperator property.
            var canvasWidthBinding = new Binding("CanvasWidth") { Mode = BindingMode.TwoWay };
            block.SetBinding(AssignmentOperator.CanvasWidthProperty, canvasWidthBinding);

            return block;
        }

        /// <summary>
        /// String assignment blocks are wired exactly like bool assignment blocks, with their own
        /// view model class.
        /// </summary>
        private static AbstractBlock CreateStringAssignmentOperator(IToken token)
        {
            var dm = token as StringAssignmentOperatorBlockViewModel;
            var block = new StringAssignmentOperator
            {
                DataContext = dm,
            };
            SetPositionBinding(block, dm);
            var canvasWidthBinding = new Binding("CanvasWidth") { Mode = BindingMode.TwoWay };
            block.SetBinding(AssignmentOperator.CanvasWidthProperty, canvasWidthBinding);

            return block;
        }

        #endregion
        #region typeが配列組込み関数の場合
        /// <summary>
        /// Array built-in functions need only the generic wiring of DataContext and position from
        /// CreateTargetBlock.
        /// </summary>
        private static AbstractBlock CreateArrayOperator(IToken token)
        {
            return CreateTargetBlock<ArrayOperatorBlockViewModel, ArrayOperator>(token);
        }
        #endregion
        #region typeが配列操作記述の場合
        /// <summary>
        /// The copy block binds Length and the widths of its two sub-blocks two-way, so a change on
        /// either the control or the view model reaches the other.
        /// </summary>
        private static AbstractBlock CreateArrayCopyOperator(IToken token)
        {
            var dm = token as ArrayCopyOperatorBlockViewModel;
            var block = new ArrayCopyOperator()
            {
                DataContext = dm,
            };
            SetPositionBinding(block, dm);
            // These three bindings are added even when the token is not an
            // ArrayCopyOperatorBlockViewModel; they then have no source.
            var lengthBinding = new Binding("Length") { Mode = BindingMode.TwoWay };
            block.SetBinding(ArrayCopyOperator.LengthProperty, lengthBinding);
            var leftBlockWidthBinding = new Binding("LeftBlockWidth") { Mode = BindingMode.TwoWay };
            block.SetBinding(ArrayCopyOperator.LeftBlockWidthProperty, leftBlockWidthBinding);
            var rightBlockWidthBinding = new Binding("RightBlockWidth") { Mode = BindingMode.TwoWay };
            block.SetBinding(ArrayCopyOperator.RightBlockWidthProperty, rightBlockWidthBinding);

            return block;
        }
        #endregion
        #region typeが配列操作記述の場合
        /// <summary>
        /// Array set blocks bind the same three values, through ArraySetOperator's own dependency
        /// properties.
        /// </summary>
        private static AbstractBlock CreateArraySetOperator(IToken token)
        {
            var dm = token as ArraySetOperatorBlockViewModel;
            var block = new ArraySetOperator()
            {
                DataContext = dm,
            };
            SetPositionBinding(block, dm);
            var lengthBinding = new Binding("Length") { Mode = BindingMode.TwoWay };
            block.SetBinding(ArraySetOperator.LengthProperty, lengthBinding);
            var leftBlockWidthBinding = new Binding("LeftBlockWidth") { Mode = BindingMode.TwoWay };
            block.SetBinding(ArraySetOperator.LeftBlockWidthProperty, leftBlockWidthBinding);
            var rightBlockWidthBinding = new Binding("RightBlockWidth") { Mode = BindingMode.TwoWay };
            block.SetBinding(ArraySetOperator.RightBlockWidthProperty, rightBlockWidthBinding);

            return block;
        }
        #endregion
        #region typeがトグルOperatorの場合
        /// <summary>
        /// Toggle blocks get position plus a two-way CanvasWidth binding on ToggleOperator's own
        /// property.
        /// </summary>
        private static AbstractBlock CreateToggleOperator(IToken token)
        {
            var dm = token as ToggleOperatorBlockViewModel;
            var block = new ToggleOperator()
            {
                DataContext = dm
            };
            SetPositionBinding(block, dm);
            var canvasWidthBinding = new Binding("CanvasWidth") { Mode = BindingMode.TwoWay };
            block.SetBinding(ToggleOperator.CanvasWidthProperty, canvasWidthBinding);

            return block;
        }
        #endregion
        #region typeがDriverTalvizaOperatorの場合
        /// <summary>
        /// Built by the generic path, so a token of another class gives a bare control.
        /// </summary>
        private static AbstractBlock CreateDriverTalvizaOperator(IToken token)
        {
            return CreateTargetBlock<DriverTalvizaOperatorBlockViewModel, DriverTalvizaOperator>(token);
        }
        #endregion
        #region typeが画面表示変更(画像)Operatorの場合
        /// <summary>
        /// Content change blocks use the generic path: DataContext and position, nothing else.
        /// </summary>
        private static AbstractBlock CreateContentChangeOperator(IToken token)
        {
            return CreateTargetBlock<ContentChangeOperatorBlockViewModel, ContentChangeOperator>(token);
        }
        #endregion

        #region typeがConstantの場合
        /// <summary>
        /// Also the fallback for every unknown token type reaching Create's default branch.
        /// </summary>
        private static AbstractBlock CreateConstantOperator(IToken token)
        {
            var dm = token as ConstantBlockViewModel;
            var block = new Constant()
            {
                DataContext = dm,
            };
            SetPositionBinding(block, dm);
            // The constant's type and its value are both two-way, so editing either in the block
            // updates the token.
            var selectedConstantTypeBinding = new Binding("SelectedConstantType") { Mode = BindingMode.TwoWay };
            block.SetBinding(Constant.SelectedConstantTypeProperty, selectedConstantTypeBinding);
            var valueBinding = new Binding("Value") { Mode = BindingMode.TwoWay };
            block.SetBinding(Constant.ValueProperty, valueBinding);

            return block;
        }
        #endregion
        #region typeがVariableBlockViewModel系、ScreenObjectVariableBlockViewModelの場合
        /// <summary>
        /// Casts the token to the view model class matching its Type, hands it the converter's
        /// CurrentScreen and wraps it in the shared Variable control. The screen is copied once and
        /// not bound. A token whose class does not match its Type gets no screen and leaves the
        /// control's DataContext null.
        /// </summary>
        private AbstractBlock CreateVariableOperator(IToken token)
        {
            IToken dm;
            // The branches differ only in the view model class used for the cast; each assigns the
            // same CurrentScreen.
            if(token.Type == TokenTypes.ScreenObjectVariable)
            {
                var vm = token as ScreenObjectVariableBlockViewModel;
                if (vm != null)
                    vm.CurrentScreen = CurrentScreen;

                dm = vm;
            }
            else if (token.Type == TokenTypes.TargetConfigurationsVariable)
            {
                var vm = token as TargetConfigurationsVariableBlockViewModel;
                if (vm != null)
                    vm.CurrentScreen = CurrentScreen;

                dm = vm;
            }
            else if (token.Type == TokenTypes.AlarmGroupVariable)
            {
                var vm = token as AlarmGroupVariableBlockViewModel;
                if (vm != null)
                    vm.CurrentScreen = CurrentScreen;

                dm = vm;
            }
            else if (token.Type == TokenTypes.AlarmVariable)
            {
                var vm = token as AlarmVariableBlockViewModel;
                if (vm != null)
                    vm.CurrentScreen = CurrentScreen;

                 dm = vm;
            }
            else if(token.Type == TokenTypes.DataLoggingVariable)
            {
                var vm = token as DataLoggingVariableBlockViewModel;
                if (vm != null)
                    vm.CurrentScreen = CurrentScreen;

                dm = vm;
            }
            else if(token.Type == TokenTypes.RecipeVariable)
            {
                var vm = token as RecipeVariableBlockViewModel;
                if (vm != null)
                    vm.CurrentScreen = CurrentScreen;

                dm = vm;
            }
            else if(token.Type == TokenTypes.RecipeControlVariable)
            {
                var vm = token as RecipeControlVariableBlockViewModel;
                if (vm != null)
                    vm.CurrentScreen = CurrentScreen;

                dm = vm;
            }
            else if(token.Type == TokenTypes.OperationLogVariable)
            {
                var vm = token as OperationLogVariableBlockViewModel;
                if (vm != null)
                    vm.CurrentScreen = CurrentScreen;

                dm = vm;
            }
            else
            {
                // Among the types Create routes here, VariableVariable is the only one that
                // reaches this branch.
                var vm = token as VariableVariableBlockViewModel;
                if (vm != null)
                    vm.CurrentScreen = CurrentScreen;

                dm = vm;
            }

            // The DataContext is the cast view model, which is null when the cast in the chosen
            // branch failed.
            var block = new Variable
            {
                DataContext = dm
            };
            
            SetPositionBinding(block, dm);
            // Value is written back on every change rather than on focus loss, so the view model
            // sees each edit at once.
            var valueBinding = new Binding("Value") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(Variable.ValueProperty, valueBinding);
            // SourceCandidates and FilterFunc flow one way, from the view model into the control's
            // ItemsSource and FilterFunction.
            var sourceCandidatesBinding = new Binding("SourceCandidates") { Mode = BindingMode.OneWay };
            block.SetBinding(Variable.ItemsSourceProperty, sourceCandidatesBinding);
            var filterFuncBinding = new Binding("FilterFunc") { Mode = BindingMode.OneWay };
            block.SetBinding(Variable.FilterFunctionProperty, filterFuncBinding);

            return block;
        }
        #endregion
        #region typeがグローバルアクションOperatorの場合
        /// <summary>
        /// Hands the current screen to the view model before the control is created, then binds
        /// Value two-way with immediate updates and IsValid one-way from the view model.
        /// </summary>
        private AbstractBlock CreateGlobalActionOperator(IToken token)
        {
            // A token that is not a GlobalActionBlockViewModel gets no screen, and the control
            // gets a null DataContext.
            var vm = token as GlobalActionBlockViewModel;
            if (vm != null)
                vm.CurrentScreen = CurrentScreen;

            var dm = vm;

            var block = new GlobalAction
            {
                DataContext = dm
            };
            SetPositionBinding(block, dm);
            // Immediate updates push each change of the chosen global action into the view model
            // as it happens.
            var valueBinding = new Binding("Value") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(GlobalAction.ValueProperty, valueBinding);
            // IsValid is read-only from the control's side and follows the view model.
            var isValidBinding = new Binding("IsValid") { Mode = BindingMode.OneWay };
            block.SetBinding(AbstractBlock.IsValidProperty, isValidBinding);

            return block;
        }

        /// <summary>
        /// Gives a GlobalActionContainer token its matching control through CreateTargetBlock, with
        /// DataContext and position only.
        /// </summary>
        private AbstractBlock CreateEmptyOperator(IToken token)
        {
            return CreateTargetBlock<GlobalActionContainerBlockViewModel, GlobalActionContainer>(token);
        }
        #endregion

        #region typeがContentStatusTriggerの場合
        /// <summary>
        /// Trigger factories that build their control by hand have to call
        /// DoBaseBindingForTriggerBlock themselves, because only CreateTargetBlock adds the comment
        /// bindings automatically.
        /// </summary>
        private static AbstractBlock CreateContentStatusTrigger(IToken token)
        {
            var dm = token as ContentStatusTriggerBlockViewModel;
            var block = new ContentStatusTrigger
            {
                DataContext = dm
            };
            SetPositionBinding(block, dm);
            // Comment state is bound right after position, before the trigger's own bindings.
            DoBaseBindingForTriggerBlock(block);
            // Conditions supplies the choices one way, and SelectedCondition carries the user's
            // pick back two-way.
            var conditionsBinding = new Binding("Conditions") { Mode = BindingMode.OneWay };
            block.SetBinding(ContentStatusTrigger.ConditionsProperty, conditionsBinding);
            var selectedConditionBinding = new Binding("SelectedCondition") { Mode = BindingMode.TwoWay };
            block.SetBinding(ContentStatusTrigger.SelectedConditionProperty, selectedConditionBinding);

            return block;
        }
        #endregion
        #region typeがObjectVariableChangeTriggerの場合
        /// <summary>
        /// Works like the variable blocks: CurrentScreen is copied into the view model, then Value,
        /// the candidate list and the filter are bound, here to the trigger's Target properties.
        /// The screen is set after DataContext but before any binding exists.
        /// </summary>
        private AbstractBlock CreateObjectVariableChangeTrigger(IToken token)
        {
            var dm = token as ObjectVariableChangeTriggerBlockViewModel;
            var block = new ObjectVariableChangeTrigger
            {
                DataContext = dm,
            };
            // The screen is assigned only when the cast succeeds; otherwise the control is left
            // with a null DataContext.
            if (dm != null)
                dm.CurrentScreen = CurrentScreen;

            SetPositionBinding(block, dm);
            DoBaseBindingForTriggerBlock(block);
            var valueBinding = new Binding("Value") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(ObjectVariableChangeTrigger.ValueProperty, valueBinding);
            var sourceCandidatesBinding = new Binding("SourceCandidates") { Mode = BindingMode.OneWay };
            block.SetBinding(ObjectVariableChangeTrigger.TargetItemsSourceProperty, sourceCandidatesBinding);
            var filterFuncBinding = new Binding("FilterFunc") { Mode = BindingMode.OneWay };
            block.SetBinding(ObjectVariableChangeTrigger.TargetFilterFunctionProperty, filterFuncBinding);

            return block;
        }
        #endregion
        #region typeがVariableVariableChangeTriggerの場合
        /// <summary>
        /// Same wiring as the object variant, for variable-variable change triggers and their own
        /// view model class.
        /// </summary>
        private AbstractBlock CreateVariableVariableChangeTrigger(IToken token)
        {
            var dm = token as VariableVariableChangeTriggerBlockViewModel;
            var block = new VariableVariableChangeTrigger
            {
                DataContext = dm,
            };
            // One-time copy of the converter's screen; later changes to CurrentScreen do not reach
            // this view model.
            if (dm != null)
                dm.CurrentScreen = CurrentScreen;

            SetPositionBinding(block, dm);
            DoBaseBindingForTriggerBlock(block);
            var valueBinding = new Binding("Value") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(VariableVariableChangeTrigger.ValueProperty, valueBinding);
            var sourceCandidatesBinding = new Binding("SourceCandidates") { Mode = BindingMode.OneWay };
            block.SetBinding(VariableVariableChangeTrigger.TargetItemsSourceProperty, sourceCandidatesBinding);
            var filterFuncBinding = new Binding("FilterFunc") { Mode = BindingMode.OneWay };
            block.SetBinding(VariableVariableChangeTrigger.TargetFilterFunctionProperty, filterFuncBinding);

            return block;
        }
        #endregion
        #region typeがExternalDeviceLowSpaceTriggerの場合
        /// <summary>
        /// CreateTargetBlock recognises the trigger control and adds the comment bindings, so no
        /// trigger-specific code is needed here.
        /// </summary>
        private static AbstractBlock CreateExternalDeviceLowSpaceTrigger(IToken token)
        {
            return CreateTargetBlock<ExternalDeviceLowSpaceTriggerBlockViewModel, ExternalDeviceLowSpaceTrigger>(token);
        }
        #endregion
        #region typeがLowSpaceInternalTriggerの場合
        /// <summary>
        /// Internal low-space triggers come through the generic path, so they also get the comment
        /// bindings there.
        /// </summary>
        private static AbstractBlock CreateLowSpaceInteralTrigger(IToken token)
        {
            return CreateTargetBlock<LowSpaceInternalTriggerBlockViewModel, LowSpaceInternalTrigger>(token);
        }
        #endregion
        #region typeがScheduleYearlyTriggerの場合
        /// <summary>
        /// Each schedule trigger, from yearly to hourly, uses the generic path with its own view
        /// model and control pair.
        /// </summary>
        private static AbstractBlock CreateScheduleYearlyTrigger(IToken token)
        {
            return CreateTargetBlock<ScheduleYearlyTriggerBlockViewModel, ScheduleYearlyTrigger>(token);
        }
        #endregion
        #region typeがScheduleMonthlyTriggerの場合
        private static AbstractBlock CreateScheduleMonthlyTrigger(IToken token)
        {
            return CreateTargetBlock<ScheduleMonthlyTriggerBlockViewModel, ScheduleMonthlyTrigger>(token);
        }
        #endregion
        #region typeがScheduleWeeklyTriggerの場合
        private static AbstractBlock CreateScheduleWeeklyTrigger(IToken token)
        {
            return CreateTargetBlock<ScheduleWeeklyTriggerBlockViewModel, ScheduleWeeklyTrigger>(token);
        }
        #endregion
        #region typeがDelayOperatorの場合
        /// <summary>
        /// Delay blocks need only DataContext and position.
        /// </summary>
        private static AbstractBlock CreateDelayOperator(IToken token)
        {
            return CreateTargetBlock<DelayOperatorBlockViewModel, DelayOperator>(token);
        }
        #endregion
        #region typeが言語切り替えOperatorの場合
        /// <summary>
        /// A language change token of another class yields a bare LanguageChangeOperator control.
        /// </summary>
        private static AbstractBlock CreateLanguageChangeOperator(IToken token)
        {
            return CreateTargetBlock<LanguageChangeOperatorBlockViewModel, LanguageChangeOperator>(token);
        }
        #endregion
        #region typeがLogCustomMessageOperatorの場合
        private static AbstractBlock CreateLogCustomMessageOperator(IToken token)
        {
            return CreateTargetBlock<LogCustomMessageOperatorBlockViewModel, LogCustomMessageOperator>(token);
        }
        #endregion
        #region typeがClearOperationLogOperatorの場合
        private static AbstractBlock CreateClearOperationLogOperator(IToken token)
        {
            return CreateTargetBlock<ClearOperationLogOperatorBlockViewModel, ClearOperationLogOperator>(token);
        }
        #endregion
        #region typeがPictureDisplayChangeOperatorの場合
        /// <summary>
        /// Picture display changes use the generic path; a mismatched token gives a control without
        /// DataContext.
        /// </summary>
        private static AbstractBlock CreatePictureDisplayChangeOperator(IToken token)
        {
            return CreateTargetBlock<PictureDisplayChangeOperatorBlockViewModel, PictureDisplayChangeOperator>(token);
        }
        #endregion
        #region typeがWebBrowserOperatorの場合
        private static AbstractBlock CreateWebBrowserOperator(IToken token)
        {
            return CreateTargetBlock<WebBrowserOperatorBlockViewModel, WebBrowserOperator>(token);
        }
        #endregion
        #region typeがSlideFrameChangeOperatorの場合
        private static AbstractBlock CreateSlideFrameChangeOperator(IToken token)
        {
            return CreateTargetBlock<SlideFrameChangeOperatorBlockViewModel, SlideFrameChangeOperator>(token);
        }
        #endregion
        #region typeのDataDisplayInputModeChangeOperatorの場合
        /// <summary>
        /// Data display input mode changes follow the same generic pattern.
        /// </summary>
        private static AbstractBlock CreateDataDisplayInputModeChangeOperator(IToken token)
        {
            return CreateTargetBlock<DataDisplayInputModeChangeOperatorBlockViewModel, DataDisplayInputModeChangeOperator>(token);
        }
        #endregion
        #region typeがのLaunchControlPanelOperatorの場合
        private static AbstractBlock CreateLaunchControlPanelOperator(IToken token)
        {
            return CreateTargetBlock<LaunchControlPanelOperatorBlockViewModel, LaunchControlPanelOperator>(token);
        }
        #endregion
        #region typeがのLaunchApplicationOperatorの場合
        private static AbstractBlock CreateLaunchApplicationOperator(IToken token)
        {
            return CreateTargetBlock<LaunchApplicationOperatorBlockViewModel, LaunchApplicationOperator>(token);
        }
        #endregion
        #region typeがのInternalStorageOperatorの場合
        /// <summary>
        /// Internal storage operations use the generic path with DataContext and position.
        /// </summary>
        private static AbstractBlock CreateInternalStorageOperator(IToken token)
        {
            return CreateTargetBlock<InternalStorageOperatorBlockViewModel, InternalStorageOperator>(token);
        }
        #endregion
        #region typeがのFileManagementOperatorの場合
        private static AbstractBlock CreateFileManagementOperator(IToken token)
        {
            return CreateTargetBlock<FileManagementOperatorBlockViewModel, FileManagementOperator>(token);
        }
        #endregion
        #region typeがExportAlarmDataOperatorの場合
        private static AbstractBlock CreateExportAlarmDataOperator(IToken token)
        {
            return CreateTargetBlock<ExportAlarmDataOperatorBlockViewModel, ExportAlarmDataOperator>(token);
        }
        #endregion

        #region typeが<see cref="AbstractActionBlockViewModel"/>から継承した時、設定するブロックを生成する関数
        /// <summary>
        /// Shared path for blocks that need nothing beyond DataContext, position and, for trigger
        /// controls, the comment bindings. T1 is the view model class the token must have and T2
        /// the control to create. The control is always created. If the token is not a T1, it is
        /// returned bare, with no DataContext and no bindings, so callers that add bindings
        /// afterwards, such as CreateNamedConstant, then hold bindings without a source.
        /// </summary>
        private static AbstractBlock CreateTargetBlock<T1, T2>(IToken token)
                where T1 : AbstractBlockViewModel
                where T2 : AbstractBlock, new()
        {
            // The control is created before the cast, so even a failed cast returns a usable
            // control instead of null.
            var block = new T2();
            var dm = token as T1;
            // True only when dm is not null, that is when the token really is a T1.
            if (!object.Equals(null, dm))
            {
                block.DataContext = dm;
                SetPositionBinding(block, dm);

                // Whether the comment bindings are added depends on the control class alone, not
                // on the view model.
                if (block is AbstractTriggerBlock triggerBlock)
                {
                    DoBaseBindingForTriggerBlock(triggerBlock);
                }
            }
            return block;
        }
        #endregion

        #region typeがScheduleDailyTriggerの場合
        /// <summary>
        /// Daily schedule triggers come through the generic path, which adds the trigger comment
        /// bindings.
        /// </summary>
        private static AbstractBlock CreateScheduleDailyTrigger(IToken token)
        {
            return CreateTargetBlock<ScheduleDailyTriggerBlockViewModel, ScheduleDailyTrigger>(token);
        }
        #endregion
        #region typeがScheduleHourlyTriggerの場合
        private static AbstractBlock CreateScheduleHourlyTrigger(IToken token)
        {
            return CreateTargetBlock<ScheduleHourlyTriggerBlockViewModel, ScheduleHourlyTrigger>(token);
        }
        #endregion
        #region typeがBeepOperatorの場合
        /// <summary>
        /// Beep blocks carry only DataContext and position.
        /// </summary>
        private static AbstractBlock CreateBeepOperator(IToken token)
        {
            return CreateTargetBlock<BeepOperatorBlockViewModel, BeepOperator>(token);
        }
        #endregion
        #region typeがSecurityOperatorの場合
        private static AbstractBlock CreateSecurityOperator(IToken token)
        {
            return CreateTargetBlock<SecurityOperatorBlockViewModel, SecurityOperator>(token);
        }
        #endregion
        #region typeがSelfDownloadOperatorの場合
        /// <summary>
        /// Self-download tokens map to SelfDownloadOperator controls; the view model class is
        /// SelfDownloadBlockViewModel.
        /// </summary>
        private static AbstractBlock CreateSelfDownload(IToken token)
        {
            return CreateTargetBlock<SelfDownloadBlockViewModel, SelfDownloadOperator>(token);
        }
        #endregion
        #region typeがExportOperationLogOperatorの場合
        private static AbstractBlock CreateExportOperationLogOperator(IToken token)
        {
            return CreateTargetBlock<ExportOperationLogOperatorBlockViewModel, ExportOperationLogOperator>(token);
        }
        #endregion
        #region typeがRuntimeApplicationOperatorの場合
        /// <summary>
        /// Runtime application operations use the generic path like the other operators above.
        /// </summary>
        private static AbstractBlock CreateRuntimeOperator(IToken token)
        {
            return CreateTargetBlock<RuntimeApplicationOperatorBlockViewModel, RuntimeApplicationOperator>(token);
        }
        #endregion
        #region typeがAlarmGroupOperatorの場合
        private static AbstractBlock CreateAlarmGroupOperator(IToken token)
        {
            return CreateTargetBlock<AlarmGroupOperatorBlockViewModel, AlarmGroupOperator>(token);
        }
        #endregion
        #region typeがAlarmSummaryOperatorの場合
        private static AbstractBlock CreateAlarmSummaryOperator(IToken token)
        {
            return CreateTargetBlock<AlarmSummaryOperatorBlockViewModel, AlarmSummaryOperator>(token);
        }
        #endregion

        #region typeがBlinkOperatorの場合
        /// <summary>
        /// DataContext is the raw token, with no cast, so the color bindings resolve against
        /// whatever class the token is. UpdateService receives ExternalResourceAccessor as it is
        /// right now, which is null if the property was never set. Position is bound last, after
        /// the colors and the service.
        /// </summary>
        private AbstractBlock CreateBlinkOperator(IToken token)
        {
            var block =
                new BlinkOperator
                {
                    DataContext = token
                };
            // Both blink colors are two-way, so a color chosen in the block is written back to the
            // token.
            var selectedBlink1ColorBinding = new Binding("SelectedBlink1Color") { Mode = BindingMode.TwoWay };
            block.SetBinding(BlinkOperator.Color1Property, selectedBlink1ColorBinding);
            var selectedBlink2ColorBinding = new Binding("SelectedBlink2Color") { Mode = BindingMode.TwoWay };
            block.SetBinding(BlinkOperator.Color2Property, selectedBlink2ColorBinding);
            // Reading the dependency property is the reason this factory is an instance method.
            block.UpdateService(ExternalResourceAccessor);
            // Position is bound last here, but SetPositionBinding still saves and restores the
            // token's coordinates.
            SetPositionBinding(block, token);
            return block;
        }
        #endregion
        #region typeがCancelBlinkOperatorの場合
        /// <summary>
        /// Also takes the raw token as DataContext without a cast; only position is bound.
        /// </summary>
        private AbstractBlock CreateCancelBlinkOperator(IToken token)
        {
            var block =
                new CancelBlinkOperator()
                {
                    DataContext = token,
                };
            // Position is applied only when the token is not null.
            SetPositionBinding(block, token);

            return block;
        }
        #endregion

        #region typeがVariableUserInputChangeTriggerの場合
        /// <summary>
        /// Variable user-input change triggers use the generic path and so get the comment
        /// bindings.
        /// </summary>
        private static AbstractBlock CreateVariableUserInputChangeTrigger(IToken token)
        {
            return CreateTargetBlock<VariableUserInputChangeTriggerBlockViewModel, VariableUserInputChangeTrigger>(token);
        }
        #endregion
        #region typeがUserInputTriggerの場合
        /// <summary>
        /// In this method vm is the view model and dm the control. Unlike most hand-built
        /// factories, a token that is not a UserInputTriggerBlockViewModel skips everything,
        /// DataContext, position, trigger bindings and condition bindings, and the empty control is
        /// returned.
        /// </summary>
        private static AbstractBlock CreateUserInputTrigger(IToken token)
        {
            var vm = token as UserInputTriggerBlockViewModel;
            var dm = new UserInputTrigger();

            // All wiring sits inside this check, so no binding is ever left without a source.
            if (vm != null)
            {
                dm.DataContext = vm;
                SetPositionBinding(dm, vm);
                DoBaseBindingForTriggerBlock(dm);
                var conditionsBinding = new Binding("Conditions") { Mode = BindingMode.OneWay };
                dm.SetBinding(UserInputTrigger.ConditionsProperty, conditionsBinding);
                var selectedConditionBinding = new Binding("SelectedCondition") { Mode = BindingMode.TwoWay };
                dm.SetBinding(UserInputTrigger.SelectedConditionProperty, selectedConditionBinding);
            }

            return dm;
        }
        #endregion
        #region typeがKeypadTriggerの場合
        /// <summary>
        /// Keypad triggers mirror ContentStatusTrigger: base trigger bindings, one-way Conditions
        /// and two-way SelectedCondition.
        /// </summary>
        private static AbstractBlock CreateKeypadTrigger(IToken token)
        {
            var dm = token as KeypadTriggerBlockViewModel;
            var block = new KeypadTrigger
            {
                DataContext = dm
            };
            SetPositionBinding(block, dm);
            DoBaseBindingForTriggerBlock(block);
            var conditionsBinding = new Binding("Conditions") { Mode = BindingMode.OneWay };
            block.SetBinding(KeypadTrigger.ConditionsProperty, conditionsBinding);
            var selectedConditionBinding = new Binding("SelectedCondition") { Mode = BindingMode.TwoWay };
            block.SetBinding(KeypadTrigger.SelectedConditionProperty, selectedConditionBinding);

            return block;
        }
        #endregion
        #region typeがGestureTriggerの場合
        /// <summary>
        /// Besides the trigger base bindings, this wires the gesture choice plus hold and delay
        /// times. HoldTime, DelayTime and EnableDelay update the view model on every change, while
        /// IsHoldTimeVisible and IsDelayTimeVisible are view model booleans turned into Visibility,
        /// so the view model decides when each time field shows.
        /// </summary>
        private static AbstractBlock CreateGestureTrigger(IToken token)
        {
            var dm = token as GestureTriggerBlockViewModel;
            var block = new GestureTrigger
            {
                DataContext = dm
            };
            SetPositionBinding(block, dm);
            DoBaseBindingForTriggerBlock(block);
            var gesturesBinding = new Binding("Gestures") { Mode = BindingMode.OneWay };
            block.SetBinding(GestureTrigger.GesturesProperty, gesturesBinding);
            var selectedGestureBinding = new Binding("SelectedGesture") { Mode = BindingMode.TwoWay };
            block.SetBinding(GestureTrigger.SelectedGestureProperty, selectedGestureBinding);
            // Hold time is written back on each change, not when the field loses focus.
            var holdTimeBinding = new Binding("HoldTime") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(GestureTrigger.HoldTimeProperty, holdTimeBinding);
            var isHoldTimeVisibleBinding = new Binding("IsHoldTimeVisible") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            // Each visibility binding gets its own converter instance, which maps the view model's
            // boolean to the control's Visibility.
            isHoldTimeVisibleBinding.Converter = new BoolToVisibilityConverter();
            block.SetBinding(GestureTrigger.HoldTimeVisibilityProperty, isHoldTimeVisibleBinding);
            var delayTimeBinding = new Binding("DelayTime") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(GestureTrigger.DelayTimeProperty, delayTimeBinding);
            var isDelayTimeVisibleBinding = new Binding("IsDelayTimeVisible") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            isDelayTimeVisibleBinding.Converter = new BoolToVisibilityConverter();
            block.SetBinding(GestureTrigger.DelayTimeVisibilityProperty, isDelayTimeVisibleBinding);
            var enableDelayBinding = new Binding("EnableDelay") {  Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged};
            block.SetBinding(GestureTrigger.IsEnableDelayProperty, enableDelayBinding);

            return block;
        }
        #endregion
        #region typeがRightGestureTriggerの場合
        /// <summary>
        /// Right-button gestures reuse the GestureTrigger control with bindings identical to
        /// CreateGestureTrigger; only the view model class in the cast differs. Both view models
        /// must therefore expose the same property names, and a change to one factory's bindings
        /// should be made in all three gesture factories.
        /// </summary>
        private static AbstractBlock CreateRightButtonGestureTrigger(IToken token)
        {
            var dm = token as RightGestureTriggerBlockViewModel;
            var block = new GestureTrigger
            {
                DataContext = dm
            };
            SetPositionBinding(block, dm);
            DoBaseBindingForTriggerBlock(block);
            var gesturesBinding = new Binding("Gestures") { Mode = BindingMode.OneWay };
            block.SetBinding(GestureTrigger.GesturesProperty, gesturesBinding);
            var selectedGestureBinding = new Binding("SelectedGesture") { Mode = BindingMode.TwoWay };
            block.SetBinding(GestureTrigger.SelectedGestureProperty, selectedGestureBinding);
            var holdTimeBinding = new Binding("HoldTime") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(GestureTrigger.HoldTimeProperty, holdTimeBinding);
            var isHoldTimeVisibleBinding = new Binding("IsHoldTimeVisible") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            isHoldTimeVisibleBinding.Converter = new BoolToVisibilityConverter();
            block.SetBinding(GestureTrigger.HoldTimeVisibilityProperty, isHoldTimeVisibleBinding);
            var delayTimeBinding = new Binding("DelayTime") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(GestureTrigger.DelayTimeProperty, delayTimeBinding);
            var isDelayTimeVisibleBinding = new Binding("IsDelayTimeVisible") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            isDelayTimeVisibleBinding.Converter = new BoolToVisibilityConverter();
            block.SetBinding(GestureTrigger.DelayTimeVisibilityProperty, isDelayTimeVisibleBinding);
            var enableDelayBinding = new Binding("EnableDelay") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(GestureTrigger.IsEnableDelayProperty, enableDelayBinding);

            return block;
        }
        #endregion
        #region typeがHoverGestureTriggerの場合
        /// <summary>
        /// Hover gestures are the third user of the same GestureTrigger wiring, with
        /// HoverGestureTriggerBlockViewModel as the expected view model.
        /// </summary>
        private static AbstractBlock CreateHoverGestureTrigger(IToken token)
        {
            var dm = token as HoverGestureTriggerBlockViewModel;
            var block = new GestureTrigger
            {
                DataContext = dm
            };
            SetPositionBinding(block, dm);
            DoBaseBindingForTriggerBlock(block);
            var gesturesBinding = new Binding("Gestures") { Mode = BindingMode.OneWay };
            block.SetBinding(GestureTrigger.GesturesProperty, gesturesBinding);
            var selectedGestureBinding = new Binding("SelectedGesture") { Mode = BindingMode.TwoWay };
            block.SetBinding(GestureTrigger.SelectedGestureProperty, selectedGestureBinding);
            var holdTimeBinding = new Binding("HoldTime") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(GestureTrigger.HoldTimeProperty, holdTimeBinding);
            var isHoldTimeVisibleBinding = new Binding("IsHoldTimeVisible") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            isHoldTimeVisibleBinding.Converter = new BoolToVisibilityConverter();
            block.SetBinding(GestureTrigger.HoldTimeVisibilityProperty, isHoldTimeVisibleBinding);
            var delayTimeBinding = new Binding("DelayTime") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(GestureTrigger.DelayTimeProperty, delayTimeBinding);
            var isDelayTimeVisibleBinding = new Binding("IsDelayTimeVisible") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            isDelayTimeVisibleBinding.Converter = new BoolToVisibilityConverter();
            block.SetBinding(GestureTrigger.DelayTimeVisibilityProperty, isDelayTimeVisibleBinding);
            var enableDelayBinding = new Binding("EnableDelay") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(GestureTrigger.IsEnableDelayProperty, enableDelayBinding);

            return block;
        }
        #endregion
        #region typeがValueChangeTriggerの場合
        /// <summary>
        /// Value change triggers get DataContext, position and comment bindings from the generic
        /// path.
        /// </summary>
        private static AbstractBlock CreateValueChangeTrigger(IToken token)
        {
            return CreateTargetBlock<ValueChangeTriggerBlockViewModel, ValueChangeTrigger>(token);
        }
        #endregion
        #region typeがConditionTriggerの場合
        /// <summary>
        /// Condition triggers are also built generically; a mismatched token gives a bare trigger
        /// control without comment bindings.
        /// </summary>
        private static AbstractBlock CreateConditionTrigger(IToken token)
        {
            return CreateTargetBlock<ConditionTriggerBlockViewModel, ConditionTrigger>(token);
        }
        #endregion
        #region typeがResultOperationTriggerの場合
        private static AbstractBlock CreateResultOperationTrigger(IToken token)
        {
            return CreateTargetBlock<ResultOperationTriggerBlockViewModel, ResultOperationTrigger>(token);
        }
        #endregion
        #region typeがScreenStatusTriggerの場合
        private static AbstractBlock CreateScreenStatusTrigger(IToken token)
        {
            return CreateTargetBlock<ScreenStatusTriggerBlockViewModel, ScreenStatusTrigger>(token);
        }
        #endregion
        #region typeがAlarmOccurrenceTriggerの場合
        private static AbstractBlock CreateAlarmOccurrenceTrigger(IToken token)
        {
            return CreateTargetBlock<AlarmOccurrenceTriggerBlockViewModel, AlarmOccurrenceTrigger>(token);
        }
        #endregion
        #region typeがAlarmStatusChangeTriggerの場合
        private static AbstractBlock CreateAlarmStatusChangeTrigger(IToken token)
        {
            return CreateTargetBlock<AlarmStatusChangeTriggerBlockViewModel, AlarmStatusChangeTrigger>(token);
        }
        #endregion
        #region typeがInactivityTriggerの場合
        private static AbstractBlock CreateInactivityTrigger(IToken token)
        {
            return CreateTargetBlock<InactivityTriggerBlockViewModel, InactivityTrigger>(token);
        }
        #endregion
        #region typeがRuntimeApplicationTriggerの場合
        private static AbstractBlock CreateRuntimeApplicationTrigger(IToken token)
        {
            return CreateTargetBlock<RuntimeApplicationTriggerBlockViewModel, RuntimeApplicationTrigger>(token);
        }
        #endregion
        #region typeがPhysicalKeyTriggerの場合
        /// <summary>
        /// Physical key triggers use the generic path like the other triggers.
        /// </summary>
        private static AbstractBlock CreatePhysicalKeyTrigger(IToken token)
        {
            return CreateTargetBlock<PhysicalKeyTriggerBlockViewModel, PhysicalKeyTrigger>(token);
        }
        #endregion
        #region typeがPhysicalLEDOperatorの場合
        private static AbstractBlock CreatePhysicalLEDOperator(IToken token)
        {
            return CreateTargetBlock<PhysicalLEDOperatorBlockViewModel, PhysicalLEDOperator>(token);
        }
        #endregion

        /// <summary>
        /// トリガーの先頭のバインドを行う
        /// </summary>
        private static void DoBaseBindingForTriggerBlock(AbstractTriggerBlock triggerBlock)
        {
            // Binding paths come from nameof on the control's own properties, so the view model
            // must expose IsCommentOpen, IsCommentAdded and CommentWidth under exactly these
            // names. Renaming a control property without renaming the view model property breaks
            // the binding silently. All three are two-way and update on every change, and they
            // resolve against whatever DataContext the block already has.
            var gesturesBinding = new Binding(nameof(AbstractTriggerBlock.IsCommentOpen)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            triggerBlock.SetBinding(AbstractTriggerBlock.IsCommentOpenProperty, gesturesBinding);
            var selectedGestureBinding = new Binding(nameof(AbstractTriggerBlock.IsCommentAdded)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            triggerBlock.SetBinding(AbstractTriggerBlock.IsCommentAddedProperty, selectedGestureBinding);

            // The comment width is kept in step both ways, so a resized comment is stored in the
            // view model.
            var holdTimeBinding = new Binding(nameof(AbstractTriggerBlock.CommentWidth)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            triggerBlock.SetBinding(AbstractTriggerBlock.CommentWidthProperty, holdTimeBinding);
        }
        #region typeがPeriodicTriggerの場合
        /// <summary>
        /// A token that is not a PeriodicTriggerBlockViewModel still gets the unit list and
        /// bindings, but with a null DataContext.
        /// </summary>
        private static AbstractBlock CreatePeriodicTrigger(IToken token)
        {
            var dm = token as PeriodicTriggerBlockViewModel;

            var block = new PeriodicTrigger
            {
                DataContext = dm
            };
            SetPositionBinding(block, dm);
            DoBaseBindingForTriggerBlock(block);
            // The path is the name of the control's Interval property, so the view model needs a
            // property of the same name.
            var gesturesBinding = new Binding(nameof(PeriodicTrigger.Interval)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(PeriodicTrigger.IntervalProperty, gesturesBinding);
            // 周期
            var items = new List<IEnumValueItem>();
            // Each pair in PeriodicUnits becomes an EnumValueItem built from its value and the
            // string form of its key. The list is assigned directly rather than bound, and each
            // block gets a new list of its own.
            foreach (var pair in OperationItemsLists.PeriodicUnits)
                items.Add(new EnumValueItem(pair.Value, pair.Key.ToString()));
            block.Units = items;

            // The chosen unit flows back to the view model through the SelectedUnit path.
            var delayTimeBinding = new Binding(nameof(PeriodicTrigger.SelectedUnit)) { Mode = BindingMode.TwoWay };
            block.SetBinding(PeriodicTrigger.SelectedUnitProperty, delayTimeBinding);

            return block;
        }
        #endregion
        #region typeがCompoundStatementsの場合
        /// <summary>
        /// Statements is two-way but written back only when the control loses focus, unlike the
        /// immediate updates used elsewhere, so the view model keeps its previous value while an
        /// edit is in progress.
        /// </summary>
        private AbstractBlock CreateCompoundStatements(IToken token)
        {
            var dm = token as CompoundStatementsBlockViewModel;

            var block = new CompoundStatements
            {
                DataContext = dm
            };
            SetPositionBinding(block, dm);
            var gesturesBinding = new Binding(nameof(CompoundStatements.Statements)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus };
            block.SetBinding(CompoundStatements.StatementsProperty, gesturesBinding);
            // IsValid follows the view model one way, the same as for global actions.
            var selectedGestureBinding = new Binding(nameof(AbstractBlockViewModel.IsValid)) { Mode = BindingMode.OneWay };
            block.SetBinding(AbstractBlock.IsValidProperty, selectedGestureBinding);

            return block;
        }
        #endregion

        #region typeがNamedConstantの場合
        /// <summary>
        /// Starts from the generic path, then binds DisplayName one way. The binding is added even
        /// when the token is not a NamedConstantBlockViewModel, in which case it has no source.
        /// Serves NamedConstant, NamedIntConstantToken and NamedDoubleConstantToken alike.
        /// </summary>
        private static AbstractBlock CreateNamedConstant(IToken token)
        {
            var block = CreateTargetBlock<NamedConstantBlockViewModel, NamedConstant>(token);
            // The display name only flows into the control and is never written back.
            var gesturesBinding = new Binding(nameof(NamedConstant.DisplayName)) { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(NamedConstant.DisplayNameProperty, gesturesBinding);

            return block;
        }
        #endregion

        /// <summary>
        /// Binds Left and Top one-way-to-source, so moving the block updates the view model, but
        /// later changes to the token's position do not move the block. The token's coordinates are
        /// read first because attaching a OneWayToSource binding pushes the control's current value
        /// into the source. Example: a token at Left 120, Top 40 is saved, the binding may write
        /// the block's defaults into it, and assigning 120 and 40 back to the block restores both
        /// sides.
        /// </summary>
        private static void SetPositionBinding(AbstractBlock block, IToken token)
        {
            // Callers pass null when their cast to the expected view model failed; the block is
            // then left unpositioned and unbound.
            if (token == null) return;
            var gesturesBinding = new Binding(nameof(AbstractBlockViewModel.Left)) { Mode = BindingMode.OneWayToSource };
            var selectedGestureBinding = new Binding(nameof(AbstractBlockViewModel.Top)) { Mode = BindingMode.OneWayToSource };
            // Saved before SetBinding so the values the binding pushes on attach cannot lose them.
            var left = token.Left;
            var top = token.Top;
            block.SetBinding(AbstractBlock.LeftProperty, gesturesBinding);
            block.SetBinding(AbstractBlock.TopProperty, selectedGestureBinding);
            // Assigned after SetBinding, so the saved values reach the token through the binding
            // as well as the block.
            block.Left = left;
            block.Top = top;
        }
        #region typeが<see cref="BinaryOperatorBlockViewModel"/>を継承している場合
        /// <summary>
        /// The type parameter order is the reverse of CreateTargetBlock: T1 is the control and T2
        /// the view model. The eleven token types from AddOperator through ExpOperator all use
        /// MathOperator with BinaryOperatorBlockViewModel, while comparison and logical-condition
        /// tokens get their own pairs. The only extra binding is SelectedOperatorType, two-way.
        /// </summary>
        private static AbstractBlock CreateBinaryOperator<T1, T2>(IToken token)
                where T1 : BinaryOperator, new()
                where T2 : AbstractActionBlockViewModel
        {
            var block = new T1();
            var dm = token as T2;

            // Without a matching view model, the control keeps a null DataContext and no position.
            if (dm != null)
            {
                block.DataContext = dm;
                SetPositionBinding(block, dm);
            }

            // Set even when the cast failed, in which case the binding has no source.
            var gesturesBinding = new Binding(nameof(BinaryOperator.SelectedOperatorType)) {Mode = BindingMode.TwoWay};
            block.SetBinding(BinaryOperator.SelectedOperatorTypeProperty, gesturesBinding);

            return block;
        }

        /// <summary>
        /// Same pattern as CreateBinaryOperator, fixed to NotOperator and
        /// NotOperatorBlockViewModel.
        /// </summary>
        private static AbstractBlock CreateNotOperator(IToken token)
        {
            var block = new NotOperator();
            var dm = token as NotOperatorBlockViewModel;

            if (dm != null)
            {
                block.DataContext = dm;
                SetPositionBinding(block, dm);
            }

            // Bound whether or not the cast succeeded, like the binary operator binding.
            var gesturesBinding = new Binding(nameof(NotOperator.SelectedOperatorType)) { Mode = BindingMode.TwoWay };
            block.SetBinding(NotOperator.SelectedOperatorTypeProperty, gesturesBinding);

            return block;
        }
        #endregion
        #region typeがInitializeVariableOperatorの場合
        /// <summary>
        /// Variable initialization uses the generic DataContext-and-position wiring.
        /// </summary>
        private static AbstractBlock CreateInitializeVariableOperator(IToken token)
        {
            return CreateTargetBlock<InitializeVariableOperatorBlockViewModel, InitializeVariableOperator>(token);
        }
        #endregion
        #region typeがDataLoggingOperatorの場合
        private static AbstractBlock CreateDataLoggingOperator(IToken token)
        {
            return CreateTargetBlock<DataLoggingOperatorBlockViewModel, DataLoggingOperator>(token);
        }
        #endregion
        #region typeがExportLogDataOperatorの場合
        private static AbstractBlock CreateExportLogDataOperator(IToken token)
        {
            return CreateTargetBlock<ExportLogDataOperatorBlockViewModel, ExportLogDataOperator>(token);
        }
        #endregion
        #region typeがExternalDeviceOperatorの場合
        private static AbstractBlock CreateExternalDeviceOperator(IToken token)
        {
            return CreateTargetBlock<ExternalDeviceOperatorBlockViewModel, ExternalDeviceOperator>(token);
        }
        #endregion
        #region typeがTrendGraphOperatorの場合
        /// <summary>
        /// DataPointVisibility and FrequencyVisibility are view model booleans converted to
        /// Visibility. They are bound only when the token is a TrendGraphOperatorBlockViewModel;
        /// otherwise the bare control is returned.
        /// </summary>
        private static AbstractBlock CreateTrendGraphOperator(IToken token)
        {
            var block = new TrendGraphOperator();
            var dm = token as TrendGraphOperatorBlockViewModel;

            if (dm != null)
            {
                block.DataContext = dm;
                SetPositionBinding(block, dm);
                // Updates flow only from the view model, which decides whether the data point
                // section is shown.
                var dataPointVisibilityBinding = new Binding("DataPointVisibility") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                dataPointVisibilityBinding.Converter = new BoolToVisibilityConverter();
                block.SetBinding(TrendGraphOperator.DataPointVisibilityProperty, dataPointVisibilityBinding);

                var frequencyVisibilityBinding = new Binding("FrequencyVisibility") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                frequencyVisibilityBinding.Converter = new BoolToVisibilityConverter();
                block.SetBinding(TrendGraphOperator.FrequencyVisibilityProperty, frequencyVisibilityBinding);
            }

            return block;
        }
        #endregion

        #region typeがBlockTrendOperatorの場合
        /// <summary>
        /// Block trend operators get DataContext and position only, with no further bindings.
        /// </summary>
        private static AbstractBlock CreateBlockTrendOperator(IToken token)
        {
            var block = new BlockTrendOperator();
            var dm = token as BlockTrendOperatorBlockViewModel;

            if (dm != null)
            {
                block.DataContext = dm;
                SetPositionBinding(block, dm);
            }

            return block;
        }
        #endregion

        #region typeがScreenChangeOperatorの場合
        private static AbstractBlock CreateScreenChangeOperator(IToken token)
        {
            return CreateTargetBlock<ScreenChangeOperatorBlockViewModel, ScreenChangeOperator>(token);
        }
        #endregion
        #region typeがCastExpressionの場合
        /// <summary>
        /// Cast expressions use the generic path with CastExpressionBlockViewModel.
        /// </summary>
        private static AbstractBlock CreateCastExpression(IToken token)
        {
            return CreateTargetBlock<CastExpressionBlockViewModel, CastExpression>(token);
        }
        #endregion
        #region typeがDebugPrintOperatorの場合
        private static AbstractBlock CreateDebugPrintOperator(IToken token)
        {
            return CreateTargetBlock<DebugPrintOperatorBlockViewModel, DebugPrintOperator>(token);
        }
        #endregion

        #region typeが<see cref="OperationResultBlockViewModel"/>を継承している場合
        /// <summary>
        /// Operation result tokens map to OperationResult controls through the generic path.
        /// </summary>
        private static AbstractBlock CreateOperationResult(IToken token)
        {
            return CreateTargetBlock<OperationResultBlockViewModel, OperationResult>(token);
        }
        #endregion
        #region typeが<see cref="MathExpressionBlockViewModel"/>を継承し、SingleExpressionの場合
        /// <summary>
        /// Single and double expression controls share MathExpressionBlockViewModel, and which one
        /// a token gets depends only on its table entry. For example, Sqrt and Floor use
        /// ExpressionSingle, while Pow, Max, Min and Atan2 use ExpressionDouble. ExpressionType
        /// flows one way from the view model.
        /// </summary>
        private static AbstractBlock CreateMathExpressionSingle(IToken token)
        {
            var block = CreateTargetBlock<MathExpressionBlockViewModel, ExpressionSingle>(token);
            var dataPointVisibilityBinding = new Binding(nameof(ExpressionSingle.ExpressionType)) { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(ExpressionSingle.ExpressionTypeProperty, dataPointVisibilityBinding);

            return block;
        }
        #endregion
        #region typeが<see cref="MathExpressionBlockViewModel"/>を継承し、DoubleExpressionの場合
        /// <summary>
        /// Same as the single form but with the ExpressionDouble control and its own ExpressionType
        /// property.
        /// </summary>
        private static AbstractBlock CreateMathExpressionDouble(IToken token)
        {
            var block = CreateTargetBlock<MathExpressionBlockViewModel, ExpressionDouble>(token);
            var dataPointVisibilityBinding = new Binding(nameof(ExpressionDouble.ExpressionType)) { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            block.SetBinding(ExpressionDouble.ExpressionTypeProperty, dataPointVisibilityBinding);

            return block;
        }
        #endregion
        #region typeがCancelOperatorの場合
        /// <summary>
        /// Cancel operators carry only DataContext and position.
        /// </summary>
        private static AbstractBlock CreateCancelOperator(IToken token)
        {
            return CreateTargetBlock<CancelOperatorBlockViewModel, CancelOperator>(token);
        }
        #endregion
        #region typeがRecipeOperatorの場合
        /// <summary>
        /// A token that is not a RecipeOperatorBlockViewModel returns the bare control without the
        /// visibility binding.
        /// </summary>
        private static AbstractBlock CreateRecipeOperator(IToken token)
        {
            var block = new RecipeOperator();
            var dm = token as RecipeOperatorBlockViewModel;

            if (dm != null)
            {
                block.DataContext = dm;
                SetPositionBinding(block, dm);
                // ContentsVisibility is a view model boolean shown through
                // BoolToVisibilityConverter, so the view model decides when the contents area
                // appears.
                var contentsVisibilityBinding = new Binding("ContentsVisibility") { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                contentsVisibilityBinding.Converter = new BoolToVisibilityConverter();
                block.SetBinding(RecipeOperator.ContentsVisibilityProperty, contentsVisibilityBinding);
            }

            return block;
        }
        #endregion
        #region typeがNextOperator,PreviousOperatorの場合
        /// <summary>
        /// Both next and previous tokens must be NextPreviousOperatorBlockViewModel instances to be
        /// wired.
        /// </summary>
        private static AbstractBlock CreateNextPreviousOperator(IToken token)
        {
            return CreateTargetBlock<NextPreviousOperatorBlockViewModel, NextPreviousOperator>(token);
        }
        #endregion

        /// <summary>
        /// <see cref="BlockNode"/>に<see cref="WhenDo"/>を設定する
        /// </summary>
        /// <param name="blockNode">子要素を追加する<see cref="BlockNode"/></param>
        /// <returns><see cref="WhenDo"/>が追加されたか</returns>
        private static bool SetWhenDoBlock(BlockNode blockNode)
        {
            // Only blocks whose control derives from AbstractTriggerBlock qualify. The added node
            // holds a new WhenDo control and no token, so it exists only in the block tree, and
            // CreateFromControl drops it on the way back.
            if (!(blockNode.Block is AbstractTriggerBlock)) return false;

            var block = new WhenDo();
            // The WhenDo control gets no DataContext or bindings.
            var blockNode1 = new BlockNode { Block = block };
            blockNode.AddChild(blockNode1);
            // This true result makes CreateFromModel offset every following child index by one.
            return true;
        }
        /// <summary>
        /// <see cref="BlockNode"/>に<see cref="IfDo"/>を設定する
        /// </summary>
        /// <param name="blockNode">子要素を追加する<see cref="BlockNode"/></param>
        /// <returns><see cref="IfDo"/>が追加されたか</returns>
        private static bool SetIfDoBlock(BlockNode blockNode)
        {
            if (!(blockNode.Block is IfDo)) return false;

            var block = new IfDo();
            var blockNode1 = new BlockNode { Block = block };
            blockNode.AddChild(blockNode1);
            return true;
        }
        #endregion
    }
}
