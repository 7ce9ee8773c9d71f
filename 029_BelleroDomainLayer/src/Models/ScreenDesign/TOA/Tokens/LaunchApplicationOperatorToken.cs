/*
 * Models an action that launches an external application and can place its window, holding eleven
 * settings. The token can be built in three ways: parsed from a script statement, loaded from a
 * saved key/value dictionary, or created through CreateDefault. ToScript writes the settings back
 * as a Launch.App call, and its argument order matches the positional indexes the script
 * constructor reads. GetSaveDictionaryInternal writes the same keys the dictionary constructor
 * reads, so both forms round-trip, and CloneInternal reuses the dictionary path. ValidateInternal
 * adds a launch warning and range checks on top of the base checks.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// アプリケーション実行アクショントークンです。
    /// </summary>
    public class LaunchApplicationOperatorToken : AbstractActionToken
    {
        /// <summary>
        /// 必ず手前に表示されるを記すフラグのバッキングフィールド
        /// </summary>
        private bool alwaysOnTop = true;

        /// <summary>
        /// 画像ファイルのフルパスのパスのバッキングフィールド
        /// </summary>
        private string exePath;

        /// <summary>
        /// ウィドウ全体を探すかどうかを表記するのフラグのバッキングフィールド
        /// </summary>
        private bool findWholeWindow;

        /// <summary>
        /// デスクトップからの位置を表すフラグのバッキングフィールド
        /// </summary>
        private bool locationOnDesktop;

        /// <summary>
        /// パラメータのバッキングフィールド
        /// </summary>
        private string parameter;

        /// <summary>
        /// 被る表示を防ぐかどうかを記すフラグのバッキングフィールド
        /// </summary>
        private bool preventMultipleInstance;

        /// <summary>
        /// ウィンドウの高さのバッキングフィールド
        /// </summary>
        private int windowHeight;

        /// <summary>
        /// ウィンドウのタイトルの検索ワードのバッキングフィールド
        /// </summary>
        private string windowTitle;

        /// <summary>
        /// ウィンドウの幅のバッキングフィールド
        /// </summary>
        private int windowWidth;

        /// <summary>
        /// X座標のバッキングフィールド
        /// </summary>
        private int xCoordinate;

        /// <summary>
        /// Y座標のバッキングフィールド
        /// </summary>
        private int yCoordinate;

        /// <summary>
        /// A script token 生成する <see cref="LaunchApplicationOperatorToken" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        /// <param name="node">スクリプト ノード</param>
        public LaunchApplicationOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            // Only an expression statement is accepted, and any other node kind throws before a
            // single property is read.
            if (!(node is Expressions.Statements.ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            // An empty statement is allowed. All settings then keep their field initializers
            // (AlwaysOnTop true, strings null, other flags false, numbers 0) and only Type is set.
            if (node.Children.Count > 0)
            {
                // The first child is taken as the call expression, and its second child (index 1)
                // is treated as the argument list.
                ScriptNode targetNode = node.Children.First().As<ScriptNode>();
                if (targetNode.Children.Count > 1)
                {
                    ScriptNode paramettersNode = (targetNode.Children[1]).As<ScriptNode>();
                    // The arguments are read only when more than 10 ScriptNode children exist,
                    // that is at least 11. With fewer, none is read, so a partial call leaves
                    // every setting at its default instead of filling some. Indexes 0 to 10 must
                    // stay in step with the order in which ToScript writes the arguments.
                    if (paramettersNode.Children.OfType<ScriptNode>().Count() > 10)
                    {
                        // String arguments pass through ReturnFromParserString, which pairs with
                        // the ConvertToParserString used in ToScript. Flags and numbers are read
                        // directly by position.
                        this.ExePath = TOAHelper.ReturnFromParserString(TOAHelper.GetStringPropertiesFromNode(paramettersNode, 0));
                        this.Parameter = TOAHelper.ReturnFromParserString(TOAHelper.GetStringPropertiesFromNode(paramettersNode, 1));
                        this.PreventMultipleInstance = TOAHelper.GetBoolPropertiesFromNode(paramettersNode, 2);
                        this.WindowTitle = TOAHelper.ReturnFromParserString(TOAHelper.GetStringPropertiesFromNode(paramettersNode, 3));
                        this.FindWholeWindow = TOAHelper.GetBoolPropertiesFromNode(paramettersNode, 4);
                        this.AlwaysOnTop = TOAHelper.GetBoolPropertiesFromNode(paramettersNode, 5);
                        this.LocationOnDesktop = TOAHelper.GetBoolPropertiesFromNode(paramettersNode, 6);
                        // Positions 7 to 10 are X, Y, width and height, the last four arguments
                        // ToScript writes.
                        this.XCoordinate = TOAHelper.GetIntPropertiesFromNode(paramettersNode, 7);
                        this.YCoordinate = TOAHelper.GetIntPropertiesFromNode(paramettersNode, 8);
                        this.WindowWidth = TOAHelper.GetIntPropertiesFromNode(paramettersNode, 9);
                        this.WindowHeight = TOAHelper.GetIntPropertiesFromNode(paramettersNode, 10);
                    }
                }
            }

            // Type is set after the arguments regardless of how many were found, so even an empty
            // or short statement yields a PCApplicationOperator token.
            this.Type = TokenTypes.PCApplicationOperator;
        }

        /// <summary>
        /// A TOA token 生成する <see cref="LaunchApplicationOperatorToken" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        /// <param name="data">ロードするトークンのデータ</param>
        public LaunchApplicationOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            // Every key is optional, and a setting changes only when its helper reports success. A
            // missing key therefore keeps the field default, which is why the empty dictionary
            // from CreateDefault leaves only the initializer values.
            string strValue;
            if (TOAHelper.GetStringPropertiesFromDictionary("ExePath", data, out strValue))
            {
                this.ExePath = strValue;
            }

            if (TOAHelper.GetStringPropertiesFromDictionary("Parameter", data, out strValue))
            {
                this.Parameter = strValue;
            }

            bool boolValue;
            // The key here is PreventMultiInstance, not the property name.
            // GetSaveDictionaryInternal writes the same key, so the two must change together or
            // saved values stop loading.
            if (TOAHelper.GetBoolPropertiesFromDictionary("PreventMultiInstance", data, out boolValue))
            {
                this.PreventMultipleInstance = boolValue;
            }

            if (TOAHelper.GetStringPropertiesFromDictionary("WindowTitle", data, out strValue))
            {
                this.WindowTitle = strValue;
            }

            if (TOAHelper.GetBoolPropertiesFromDictionary("FindWholeWindow", data, out boolValue))
            {
                this.FindWholeWindow = boolValue;
            }

            if (TOAHelper.GetBoolPropertiesFromDictionary("AlwaysOnTop", data, out boolValue))
            {
                this.AlwaysOnTop = boolValue;
            }

            if (TOAHelper.GetBoolPropertiesFromDictionary("LocationOnDesktop", data, out boolValue))
            {
                this.LocationOnDesktop = boolValue;
            }

            int intValue;
            // The integer keys are read without range checks, so out-of-range values load as they
            // are and are reported only by ValidateInternal.
            if (TOAHelper.GetIntPropertiesFromDictionary("XCoordinate", data, out intValue))
            {
                this.XCoordinate = intValue;
            }

            if (TOAHelper.GetIntPropertiesFromDictionary("YCoordinate", data, out intValue))
            {
                this.YCoordinate = intValue;
            }

            if (TOAHelper.GetIntPropertiesFromDictionary("WindowWidth", data, out intValue))
            {
                this.WindowWidth = intValue;
            }

            if (TOAHelper.GetIntPropertiesFromDictionary("WindowHeight", data, out intValue))
            {
                this.WindowHeight = intValue;
            }

            this.Type = TokenTypes.PCApplicationOperator;
        }

        /// <summary>
        /// Gets or sets 必ず手前に表示されるを記すフラグを取得または設定します
        /// </summary>
        /// <value>必ず手前に表示されるを記すフラグ</value>
        public bool AlwaysOnTop
        {
            get { return this.alwaysOnTop; }
            // Each setter routes through the base SetProperty with its own name as a string, so
            // renaming a property means changing that string as well.
            set { this.SetProperty(ref this.alwaysOnTop, value, "AlwaysOnTop"); }
        }

        /// <summary>
        /// Gets or sets 実行したい .exe ファイルのフルパスを表すです。
        /// </summary>
        /// <value>.exe ファイルのフルパスを表すのプロパティ値</value>
        public string ExePath
        {
            get { return this.exePath; }
            set { this.SetProperty(ref this.exePath, value, "ExePath"); }
        }

        /// <summary>
        /// Gets or sets ウィドウ全体を探すかどうかを表記するのフラグのプロパティ値です。
        /// </summary>
        /// <value>ウィドウ全体を探すかどうかを表記するのフラグのプロパティ値</value>
        public bool FindWholeWindow
        {
            get { return this.findWholeWindow; }
            set { this.SetProperty(ref this.findWholeWindow, value, "FindWholeWindow"); }
        }

        /// <summary>
        /// Gets or sets デスクトップからの位置を表すフラグのフラグを表すのプロパティ値です。
        /// </summary>
        /// <value>デスクトップからの位置を表すフラグのフラグを表すのプロパティ値です。</value>
        public bool LocationOnDesktop
        {
            get { return this.locationOnDesktop; }
            set { this.SetProperty(ref this.locationOnDesktop, value, "LocationOnDesktop"); }
        }

        /// <summary>
        /// Gets or sets アプリケーションパラメータのプロパティ値です。
        /// </summary>
        /// <value>アプリケーションパラメータのプロパティ値</value>
        public string Parameter
        {
            get { return this.parameter; }
            set { this.SetProperty(ref this.parameter, value, "Parameter"); }
        }

        /// <summary>
        /// Gets or sets 被る表示を防ぐかどうかを記すフラグを取得または設定します
        /// </summary>
        /// <value>被る表示を防ぐかどうかを記すフラグ</value>
        public bool PreventMultipleInstance
        {
            get { return this.preventMultipleInstance; }
            set { this.SetProperty(ref this.preventMultipleInstance, value, "PreventMultipleInstance"); }
        }

        /// <summary>
        /// Gets or sets ウィンドウの高さの大きさの値を、取得および設定をする値です
        /// </summary>
        /// <value>ウィンドウの大きさの値</value>
        public int WindowHeight
        {
            get { return this.windowHeight; }
            set { this.SetProperty(ref this.windowHeight, value, "WindowHeight"); }
        }

        /// <summary>
        /// Gets or sets ウィンドウのタイトルの検索ワードのプロパティ値です。
        /// </summary>
        /// <value>ウィンドウのタイトルの検索ワードのプロパティ値</value>
        public string WindowTitle
        {
            get { return this.windowTitle; }
            set { this.SetProperty(ref this.windowTitle, value, "WindowTitle"); }
        }

        /// <summary>
        /// Gets or sets ウィンドウの幅の大きさの値を、取得および設定をする値です
        /// </summary>
        /// <value>ウィンドウの大きさの値</value>
        public int WindowWidth
        {
            get { return this.windowWidth; }
            set { this.SetProperty(ref this.windowWidth, value, "WindowWidth"); }
        }

        /// <summary>
        /// Gets or sets W X座標を取得または設定します
        /// </summary>
        /// <value>X座標</value>
        public int XCoordinate
        {
            get { return this.xCoordinate; }
            set { this.SetProperty(ref this.xCoordinate, value, "XCoordinate"); }
        }

        /// <summary>
        /// Gets or sets Y座標を取得または設定します
        /// </summary>
        /// <value>Y座標</value>
        public int YCoordinate
        {
            get { return this.yCoordinate; }
            set { this.SetProperty(ref this.yCoordinate, value, "YCoordinate"); }
        }

        /// <summary>
        /// A TOA token ビルドイン トークンのデフォルト値を作成する 新しい <see cref="LaunchApplicationOperatorToken" /> クラスのインスタンス
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        /// <returns> A <see cref="LaunchApplicationOperatorToken" />. </returns>
        public static IToken CreateDefault(TokenNode parentNode)
        {
            // The empty dictionary matches no key, so the dictionary constructor sets only Type.
            // The initializer then sets all eleven values explicitly, turning the null strings
            // into empty strings and repeating the field defaults for the rest.
            return new LaunchApplicationOperatorToken(parentNode, new Dictionary<string, object>())
            {
                ExePath = string.Empty,
                Parameter = string.Empty,
                PreventMultipleInstance = false,
                WindowTitle = string.Empty,
                FindWholeWindow = false,
                AlwaysOnTop = true,
                LocationOnDesktop = false,
                XCoordinate = 0,
                YCoordinate = 0,
                WindowWidth = 0,
                WindowHeight = 0,
            };
        }

        /// <summary>
        /// A 文字列 インタプリタが最終的に実行できるスクリプトを表します。
        /// </summary>
        /// <returns>インタプリタが最終的に実行できるスクリプトを表す文字列</returns>
        public override string ToScript()
        {
            StringBuilder script = new StringBuilder();
            // Example with CreateDefault values: Launch.App(<path>, <param>, False, <title>,
            // False, True, False, 0, 0, 0, 0);\n. Each string is the output of
            // ConvertToParserString, and bools print as True or False through
            // StringBuilder.Append(bool).
            script.Append("Launch.App");

            script.Append("(");

            script.Append(TOAHelper.ConvertToParserString(this.ExePath));
            script.Append(", ");
            script.Append(TOAHelper.ConvertToParserString(this.Parameter));
            script.Append(", ");
            // Flags and integers are appended as they are, with no conversion, while every string
            // goes through ConvertToParserString.
            script.Append(this.PreventMultipleInstance);
            script.Append(", ");
            script.Append(TOAHelper.ConvertToParserString(this.WindowTitle));
            script.Append(", ");
            script.Append(this.FindWholeWindow);
            script.Append(", ");
            script.Append(this.AlwaysOnTop);
            script.Append(", ");
            script.Append(this.LocationOnDesktop);
            script.Append(", ");
            script.Append(this.XCoordinate);
            script.Append(", ");
            script.Append(this.YCoordinate);
            script.Append(", ");
            script.Append(this.WindowWidth);
            script.Append(", ");
            script.Append(this.WindowHeight);

            script.Append(");\n");

            return script.ToString();
        }

        /// <summary>
        /// A 複製された値で <see cref="IToken" /> 作成するのクラスの内部実装です
        /// </summary>
        /// <returns>複製されたトークン</returns>
        protected override IToken CloneInternal()
        {
            // The copy is rebuilt through the dictionary constructor rather than the script one,
            // with the same parent node. It therefore depends on the clone dictionary holding the
            // keys read there.
            return new LaunchApplicationOperatorToken(this.ParentNode, this.GetCloneDictionary());
        }

        /// <summary>
        /// A 保存用の値をディクショナリに返すクラスの内部実装です
        /// </summary>
        /// <param name="dictionary">値を返す辞書</param>
        /// <param name="needValidationID">検証のためのIDを含んでいるかどうか</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Type names the token kind as LaunchApplication. IDictionary.Add throws when a key is
            // already present, so the dictionary passed in must not already hold any of these
            // keys.
            dictionary.Add("Type", "LaunchApplication");
            dictionary.Add("ExePath", this.ExePath);
            dictionary.Add("Parameter", this.Parameter);
            dictionary.Add("PreventMultiInstance", this.PreventMultipleInstance);
            dictionary.Add("WindowTitle", this.WindowTitle);
            dictionary.Add("FindWholeWindow", this.FindWholeWindow);
            dictionary.Add("AlwaysOnTop", this.AlwaysOnTop);
            dictionary.Add("LocationOnDesktop", this.LocationOnDesktop);
            dictionary.Add("XCoordinate", this.XCoordinate);
            dictionary.Add("YCoordinate", this.YCoordinate);
            dictionary.Add("WindowWidth", this.WindowWidth);
            dictionary.Add("WindowHeight", this.WindowHeight);
        }

        /// <summary>
        /// A 内部の値の検証をするクラスの内部実装です
        /// </summary>
        /// <param name="errors">エラーでしてくる位置情報</param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            // Base checks run first, so their errors come before the ones added here.
            base.ValidateInternal(ref errors);

            // A warning is recorded whenever a path is set, carrying the path and the parameter as
            // message arguments. A null or empty path adds nothing.
            if (!string.IsNullOrEmpty(this.ExePath))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_LAUNCH_APPLICATION", this.ExePath, this.Parameter));
            }

            // Each range check reports under a short label (Width, Height, X, Y) rather than under
            // the property name.
            this.ValidateIntRange(this.WindowWidth, 0, 65535, "Width", ref errors);             // NOTE: 65535 は解像度として設定できる上限値
            this.ValidateIntRange(this.WindowHeight, 0, 65535, "Height", ref errors); // NOTE: 65535 は解像度として設定できる上限値
            this.ValidateIntRange(this.XCoordinate, -32768, 32767, "X", ref errors); // NOTE: 32767/-32768 はSHRT_MAX/SHRT_MIN（2バイト符号付整数の上限と下限）の値
            this.ValidateIntRange(this.YCoordinate, -32768, 32767, "Y", ref errors); // NOTE: 32767/-32768 はSHRT_MAX/SHRT_MIN（2バイト符号付整数の上限と下限）の値
        }
    }
}
