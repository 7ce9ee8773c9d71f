/*
 * Builds the Lua Expressions table for a screen from three sources: entries registered by callers,
 * a master screen's conditional expressions, and tables returned by Lua generator functions on the
 * screen's nodes. Callers register entries with RegisterExpression, which names them in sequence,
 * and may later rewrite them with UpdateRegisteredExpression. Generate then emits registered
 * entries first, then conditional ones, then script-produced ones, through the base class
 * CreateTable. The registered list lasts across Generate calls until ClearRegisteredExpressions
 * runs. The name counter is never reset, so names stay unique even after a clear.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;


namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    /// <summary>
    /// ExpressionGeneratorのクラス(Expression用TableGeneratorクラス)
    /// </summary>
    internal class ExpressionsGenerator : AbstractLuaTableGenerator, IExpressionGeneratorService
    {
        /// <summary>
        /// BindingGeneratorのインスタンス
        /// </summary>
        private IBindingsGenerator _bindingGenerator;

        /// <summary>
        /// A計算グループ数
        /// </summary>
        private uint expressionCount;

        /// <summary>
        /// 登録済み演算格納用リスト
        /// </summary>
        private List<IDictionary<string, object>> expressions;

        /// <summary>
        /// ITargetServiceクラス
        /// </summary>
        private ITargetService targetService;

        protected override string GeneratorType
        {
            get { return "Expressions"; }
        }

        /// <summary>
        /// ExpressionGeneratorクラスを生成
        /// </summary>
        /// <param name="bindingGenerator">BindingGeneratorのインスタンス</param>
        public ExpressionsGenerator(IBindingsGenerator bindingGenerator)
            : base()
        {
            // The list must exist before RegisterExpression, UpdateRegisteredExpression or
            // ClearRegisteredExpressions run, so it is created here rather than lazily.
            this.expressions = new List<IDictionary<string, object>>();

            this.targetService = DomainServiceLocator.Default.Resolve<ITargetService>();

            this._bindingGenerator = bindingGenerator;
        }


        /// <summary>
        /// 登録済み演算をクリアする
        /// </summary>
        public void ClearRegisteredExpressions()
        {
            // Only the list is emptied and expressionCount keeps counting, so after three
            // registrations and a clear the next name is Expression3, not Expression0.
            this.expressions.Clear();
        }

        /// <summary>
        /// Expression用TableDataを作成
        /// </summary>
        /// <param name="name">Expressionの名称(PrimaryKey)</param>
        /// <param name="expression">計算式文字列</param>
        /// <returns>Expression用TableData</returns>
        public IDictionary<string, object> CreateExpressionTable(string name, string expression)
        {
            // The new table is not added to the registered list, and RegisterExpression overwrites
            // its Name, so the name passed here does not survive registration.
            var table = new Dictionary<string, object>();

            table["Name"] = name;
            table["Expression"] = expression;

            return table;
        }



        /// <summary>
        /// Expressionのコードを作成する
        /// </summary>
        /// <param name="source">対象画面</param>
        /// <param name="indent">インデント量</param>
        /// <returns>生成したExpressionコード</returns>
        /// <exception cref="System.ArgumentException">sourceがごの型</exception>
        public override string Generate(object source, int indent)
        {
            var screenModel = source as IScreenModel;
            // Any source that is not an IScreenModel, including null, is rejected with an
            // ArgumentException.
            if (screenModel == null)
            {
                throw new ArgumentException("source");
            }

            // Starting from an empty sequence lets the later Concat calls work whether or not the
            // screen is a master screen.
            IEnumerable<IDictionary<string, object>> allExpressions = new List<IDictionary<string, object>>();

            if (screenModel is IMasterScreen masterScreen)
            {
                // Only master screens add ConditionalExpressions, and they come before the
                // script-produced entries.
                allExpressions = allExpressions.Concat(masterScreen.ConditionalExpressions);
            }

            // ScriptによるExpression生成
            var scriptExpressionList = new List<IDictionary<string, object>>();

            // For every node in DescendantsAndSelf, Generator yields the Lua generator function or
            // null, and Invoke(null) calls that function with no argument. Its result is read as a
            // list, and null elements are dropped.
            var expressionsList = 
                from o in screenModel.DescendantsAndSelf()
                let scriptTable = Generator(o)?.Invoke(null)
                where scriptTable != null
                from value in scriptTable.ToValue<IList<object>>()
                where value != null
                select value;

            // Enumerating here runs the deferred query, so the script functions are called at this
            // point. Elements that are not dictionaries are skipped without error.
            foreach (var expression in expressionsList.OfType<IDictionary<string, object>>())
            {
                scriptExpressionList.Add(expression);
            }

            allExpressions = allExpressions.Concat(scriptExpressionList);

            // Output order is registered expressions, then conditional expressions, then script
            // expressions.
            return this.CreateTable(this.expressions.Concat(allExpressions), indent, false);
        }

        /// <summary>
        /// 登録済みExpressionを更新
        /// </summary>
        /// <param name="name">Expressionの名称(PrimaryKey)</param>
        /// <param name="decimalPoint">dynamic型の少数点以下表示桁数</param>
        /// <param name="round">dynamic型の四捨五入指定値</param>
        /// <param name="isUnaryMinus">マイナスか</param>
        public void UpdateRegisteredExpression(string name, object decimalPoint, object round, bool isUnaryMinus = false)
        {
            // Names match case-insensitively, and every matching row is changed, not only the
            // first.
            foreach (IDictionary<string, object> row in this.expressions)
            {
                if (row["Name"].ToString().Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    row["Type"] = "ExpressionConverter";

                    Dictionary<string, object> extData = new Dictionary<string, object>();

                    // The row's Formula moves into a nested ExpressionConverter table. With
                    // isUnaryMinus a formula "a+b" becomes "-(a+b)", so the whole expression is
                    // negated.
                    extData.Add("Formula", isUnaryMinus ? string.Concat("-(", row["Formula"], ")") : row["Formula"]);
                    extData.Add("DecimalPlace", decimalPoint);
                    extData.Add("Round", round);
                    row.Add("ExpressionConverter", extData);
                    // After removal the formula exists only inside the nested table, and the row's
                    // Type now reads ExpressionConverter.
                    row.Remove("Formula");
                }
            }
        }

        /// <summary>
        /// Expressionを登録
        /// </summary>
        /// <param name="data">Expression用TableData</param>
        /// <returns>Expressionの名称(PrimaryKey)</returns>
        /// <exception cref="System.ArgumentNullException">dataがnull</exception>
        public string RegisterExpression(IDictionary<string, object> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // The post-increment gives Expression0 on the first call and Expression1 on the next.
            // The invariant culture keeps the digits plain.
            var name = FormattableString.Invariant($"Expression{this.expressionCount++}");

            // Any Name already in data is overwritten. The caller's dictionary itself is stored,
            // so later changes by the caller or by UpdateRegisteredExpression change what Generate
            // emits.
            data["Name"] = name;
            this.expressions.Add(data);

            return name;
        }

        /// <summary>
        /// ExpressionGeneratorを取得
        /// </summary>
        /// <param name="propObj">プロパティオブジェクト</param>
        /// <returns>Generatorの式ツリー</returns>
        private static IScriptTable Generator(IPropertyObject propObj)
        {
            // Each missing step returns null, which Generate's query treats as a node without a
            // generator.
            if (propObj == null)
            {
                return null;
            }

            // Generatorの呼び出し
            var scriptTable = propObj.Script as IScriptTable;

            if (scriptTable == null)
            {
                return null;
            }

            // Generatorを持つかチェック
            if (scriptTable.ContainsKey("ExpressionGenerator") == false)
            {
                return null;
            }

            // Generatorの取得
            var generatorTable = scriptTable.Invoke("ExpressionGenerator", propObj);

            if (generatorTable == null || generatorTable.Type() != "function")
            {
                return null;
            }

            return generatorTable;
        }

    }
}
