/*
 * Turns one operation element from XML into a token by looking up a migration object for its kind
 * and calling it with a fresh creation context. Plain operations are keyed by their OperationType
 * property, while ConditionalOperation elements are recognized by element name. Unknown types and
 * types mapped to null both produce no token. The migration objects are created once in the
 * constructor and reused for every call, and the link and conditional migrations receive this
 * factory itself. A separate entry point builds a result-of-operation token from a variable name.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Classes.V30.Model;
using Bellero.LanreLix.Classes.V30.TOA.Operations;
using Bellero.LanreLix.Interfaces.V30;
using BeepOperation = Bellero.LanreLix.Classes.V30.TOA.Operations.BeepOperation;
using BlinkOperation = Bellero.LanreLix.Classes.V30.TOA.Operations.BlinkOperation;
using DelayOperation = Bellero.LanreLix.Classes.V30.TOA.Operations.DelayOperation;
using RunFunctionOperation = Bellero.LanreLix.Classes.V30.TOA.Operations.RunFunctionOperation;
using SetFieldOperation = Bellero.LanreLix.Classes.V30.TOA.Operations.SetFieldOperation;
using StringOperation = Bellero.LanreLix.Classes.V30.TOA.Operations.StringOperation;
using VariableInitializationOperation = Bellero.LanreLix.Classes.V30.TOA.Operations.VariableInitializationOperation;
using WordOperation = Bellero.LanreLix.Classes.V30.TOA.Operations.WordOperation;

namespace Bellero.LanreLix.Classes.V30.TOA
{
    #region Migration-時の操作
    /// <summary>
    /// Implements the factory interface that the conditional-operation helper calls for each child
    /// operation of a Then or Else block.
    /// </summary>
    internal class MigrateOperationsFactory : IMigrateOperationsFactory
    {
        /// <summary>
        /// Read on every call to reach the project's target service for the creation context.
        /// </summary>
        private readonly IDomainLayer _domainLayer;
        private readonly Dictionary<string, IMigrateOperation> _migrateOperationMappings = null;

        /// <summary>
        /// MigrateOperationsFactoryクラスのコンストラクタ
        /// </summary>
        /// <param name="domainLayer"></param>
        public MigrateOperationsFactory(IDomainLayer domainLayer)
        {
            _domainLayer = domainLayer;
            // Keys are matched with the default case-sensitive string comparer, so "bit" does not
            // find the "Bit" entry. An entry with a null value marks a type that is listed but
            // yields no token.
            _migrateOperationMappings = new Dictionary<string, IMigrateOperation>
            {
                { "Bit", new BitOperation() },
                { "Word", new WordOperation() },
                { "Script", null },
                { "Panel", new PanelOperation() },
                { "Alarm", new AlarmOperation() },
                { "Effect", null },
                { "EffectSlide", null },
                { "WatchDog", null },
                { "SetField", new SetFieldOperation() },
                { "StartCalibration", null },
                { "SaveTargetSetting", null },
                { "PowerOff", new PowerOffOperation() },
                { "Blink", new BlinkOperation() },
                { "String", new StringOperation() },
                { "Wait", new DelayOperation() },
                { "RunFunction", new RunFunctionOperation() },
                { "Beep", new BeepOperation() },
                { "DataLogging", new DataLoggingOperation() },
                { "Led", null },
                { "ChangePanelWithSlide", null },
                { "Theme", null },
                { "VariableInitialization", new VariableInitializationOperation() },
                { "Recipe", new RecipeOperation() },
                { "MessageBox", null },
                { "ArrayDataMove", null },
                { "Link", new LinkOperation(this) },
                { "ExternalDevice", new ExternalDeviceOperation() },
                { "Talviza", new TalvizaOperation() },
                { "Print", new PrintOperation() },
                { "Array", new ArrayOperation() },
                { "PCApplication", new PCApplicationOperation() },
                { "Security", new SecurityOperation() },
                { "BlockTrend", new BlockTrendOperation() },
                { "OperationLog", new OperationLogOperation() },
                { "WebBrowser", new WebBrowserOperation() },
                { "ConditionalOperation", new ConditionalOperation(this) }
            };
        }

        /// <summary>
        /// 引数に応じた操作Tokenを生成する
        /// </summary>
        /// <param name="operationNavigator"></param>
        /// <param name="screenModel"></param>
        /// <returns></returns>
        public TokenNode GetOperationToken(XPathNavigator operationNavigator, IScreenModel screenModel, out TokenNode interlockConditionalToken)
        {
            // A null element returns null with a null interlock token, before the domain layer is
            // touched.
            if (operationNavigator == null)
            {
                interlockConditionalToken = null;
                return null;
            }
            // A new context is built per call, carrying the screen passed in and the target
            // service, so no context object is shared between calls.
            var context = new TokenCreateInformation { CurrentScreen = screenModel, ExternalAccessor = _domainLayer.ProjectService.TargetService };

            // The out value is cleared first, so every path that returns without calling a
            // migration hands back a null interlock token.
            interlockConditionalToken = null;
            // Conditional operations are dispatched by element name before OperationType is read,
            // so they reach the conditional migration whatever that property holds.
            if (operationNavigator.Name == "ConditionalOperation")
            {
                return _migrateOperationMappings["ConditionalOperation"].Migrate(operationNavigator, context, out interlockConditionalToken);
            }
            var operationType = operationNavigator.GetStringValueFromProperty("OperationType");

            // Covers two cases that both return null, which callers skip: an unknown type such as
            // "Foo", and a listed type with a null entry such as "Script".
            if (!_migrateOperationMappings.ContainsKey(operationType) || _migrateOperationMappings[operationType] == null)
            {
                return null;
            }

            return _migrateOperationMappings[operationType].Migrate(operationNavigator, context, out interlockConditionalToken);
        }

        /// <summary>
        /// Builds a token from a variable name, using a new ResultOfOperation on each call rather
        /// than an entry from the shared mapping.
        /// </summary>
        public TokenNode GetResultOfOperationToken(string variableName, IScreenModel screenModel)
        {
            var context = new TokenCreateInformation { CurrentScreen = screenModel, ExternalAccessor = _domainLayer.ProjectService.TargetService };

            return new ResultOfOperation().Migrate(variableName, context);
        }
    }
    #endregion
}
