/*
 * Persists and restores alarm configuration: alarm groups and their alarms go to and from an
 * Alarm.db database in a directory chosen by Create or Load, while the all-alarm, operation-log
 * and system-error-group settings are kept as JSON text files. Save and Load share the stored
 * database path, so Save writes to whichever directory the last Create or Load chose. Writing goes
 * through CreateTables, which turns groups into record rows and saves every table through one
 * DbExecutor. Reading rebuilds the alarms from their rows first and then the groups that hold
 * them. The remaining public methods hand object creation to the alarm factory, compact a database
 * with VACUUM, or fill in empty state and type labels in an existing database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Data.Common;
using Codeplex.Data;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Models.Alarm;
using IAlarmGroup = Bellero.DomainLayer.Interface.Models.Alarm.IAlarmGroup;
using IAlarm = Bellero.DomainLayer.Interface.Models.Alarm.IAlarm;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Models;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.SharedInterfaces.Defines;

using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Alarm
{
    /// <summary>
    /// アラームデータベース操作用のクラスです。
    /// </summary>
	internal sealed class AlarmDbConnector : IAlarmDbConnector, IDataService<IAlarmGroup>
	{
        #region 定数宣言
        /// <summary>
        /// Default text that UpdateStateLabels writes into empty state-label rows: state_id 1 gets
        /// Active, 2 gets Ack, 3 gets Return and 4 gets UnAck.
        /// </summary>
        private const string AckLabel = "Ack";
        private const string ActiveLabel = "Active";
        private const string ReturnLabel = "Return";
        private const string UnAckLabel = "UnAck";
        #endregion

        #region フィールド

        /// <summary>
        /// Builds groups, alarms and messages for the Create* methods and for the loaders; only the
        /// constructor sets it.
        /// </summary>
        private IAlarmFactory _alarmFactory;

        /// <summary>
        /// Hands out connections by file path; when it is null, Connection yields null, so
        /// CreateTables writes nothing and UpdateStateAndTypeLabel returns at once.
        /// </summary>
        private IDbConnector connector;
        /// <summary>
        /// Backing store for DbPath; it holds the full file path including Alarm.db and stays null
        /// until Create or Load sets it.
        /// </summary>
        private string path;

        #endregion

        #region プロパティ

        /// <summary>
        /// Resolved from the service locator on every access rather than kept in a field; the
        /// record helpers receive it, or its Variables, when alarms are converted to rows and back.
        /// </summary>
        private IVariableService _variableService
        {
            get { return DomainServiceLocator.Default.Resolve<IVariableService>(); }
        }
        /// <summary>
        /// Supplies CurrentProjectCachePath, the directory that the JSON Save methods write into.
        /// </summary>
        private IApplicationEnvService _appEnvService;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// The parameterless form pulls all three dependencies from the domain service locator.
        /// </summary>
        public AlarmDbConnector()
            : this(
                DomainServiceLocator.Default.Resolve<IDbConnector>(),
                DomainServiceLocator.Default.Resolve<IAlarmFactory>(),
                DomainServiceLocator.Default.Resolve<IApplicationEnvService>())
        {
        }

        /// <summary>
        /// Stores the dependencies as given; none of them is checked for null here.
        /// </summary>
        public AlarmDbConnector(
            IDbConnector connector,
            IAlarmFactory alarmfactory,
            IApplicationEnvService appEnvService)
        {
            this.connector = connector;
            this._alarmFactory = alarmfactory;
            this._appEnvService = appEnvService;
        }

        #endregion

        #region 内部プロパティ

        /// <summary>
        /// Asks the connector for a connection on every read, so each table read in LoadCore makes
        /// its own request; it is null while no path is set or when there is no connector.
        /// </summary>
        private IDbConnection Connection
        {
            get
            {
                if (string.IsNullOrEmpty(this.DbPath) || this.connector == null)
                    return null;
                return this.connector.GetConnection(this.DbPath);
            }
        }


        #endregion

        #region データベースのパスを扱うプロパティ

        /// <summary>
        /// The setter takes a directory and appends the file name, so setting "proj" stores "proj"
        /// joined with "Alarm.db" by the platform separator; the getter returns that full file
        /// path, not the directory.
        /// </summary>
        private string DbPath
        {
            get { return this.path; }
            set { this.path = Path.Combine(value, "Alarm.db"); }
        }

        #endregion


        #region 作成系のメソッド

        /// <summary>
        /// アラームデータを作成します。
        /// </summary>
        /// <param name="path_">パス</param>
		public void Create(string path_)
        {
            // パスが空文字列の場合は何もしない
            if (string.IsNullOrEmpty(path_)) return;

            // パスをセット
            DbPath = path_;

            // 作成先へすでにファイルは存在しない場合
            if (!File.Exists(this.DbPath))
            {
                // 空のアラームデータを作成
                this.CreateTables(new List<IAlarmGroup>(), this.Connection);
            }
        }

        /// <summary>
        /// 指定したコネクションを使用してデータベースにテーブルを作成し、
        /// アラームグループを含めた各データを保存します。
        /// </summary>
        /// <param name="alarms">アラームデータ</param>
        /// <param name="con">データベースのコネクション</param>
        /// <returns>成功した場合はtrue 失敗した場合はfalse</returns>
		private bool CreateTables(IEnumerable<IAlarmGroup> alarms, IDbConnection con)
        {
            // コネクションがnullの場合falseを返す。
            if (con == null) return false;

            // Every table write below goes through this one executor, opened with ReadCommitted
            // isolation.
            using (var exec = new DbExecutor(con, IsolationLevel.ReadCommitted))
            {
                if (exec == null)
                    return false;

                // アラームレコードへ変換
                AlarmRecord[] records = AlarmRecordHelper.ToAlarmRecords(alarms, this._variableService).ToArray();

                // 各テーブルを作成・登録
                DBHelper.SaveAlarmGroupTable(exec, AlarmRecordHelper.ToAlarmGroupRecords(alarms));
                // records was turned into an array because it is used twice, here and by
                // SaveActiveAlarmOrgTable; the other ToXxxRecords calls each convert alarms on
                // their own.
                DBHelper.SaveAlarmTable(exec, records);
                DBHelper.SaveBoolAlarmTable(exec, AlarmRecordHelper.ToBoolAlarmRecords(alarms));
                DBHelper.SaveLevelAlarmTable(exec, AlarmRecordHelper.ToLevelAlarmRecords(alarms));
                DBHelper.SaveStateLabelTable(exec, AlarmRecordHelper.ToStateLabelRecords(alarms));
                DBHelper.SaveTypeLabelTable(exec, AlarmRecordHelper.ToTypeLabelRecords(alarms));
                // These calls take no alarm input, so the content of these tables does not depend
                // on the groups being saved; only the system-error table gets an explicit list,
                // SystemError.Defaults.
                DBHelper.SaveAlarmStateTable(exec);
                DBHelper.SaveAlarmTypeTable(exec);
                DBHelper.SaveErrorLevelTable(exec);
                DBHelper.SaveEventTypeTable(exec);
                DBHelper.SaveSystemErrorTypeTable(exec);
                DBHelper.SaveSystemErrorTable(exec, SystemError.Defaults);
                DBHelper.SaveActiveAlarmOrgTable(exec, records);

                // Reached only when every save above returned without throwing; an exception skips
                // this call and leaves the executor to be disposed without it.
                exec.TransactionComplete();
            }

            // True means the tables were written; false is returned only for a missing connection.
            return true;
        }
        #endregion

        #region 保存系のメソッド

        /// <summary>
        /// アラーム情報を保存します。
        /// </summary>
        /// <param name="elements">アラーム情報</param>
        public void Save(IEnumerable<IAlarmGroup> elements)
        {
            // A null or empty set deletes the existing database file first, so CreateTables starts
            // a new file holding only empty tables. DbPath must already have been set by Create or
            // Load; otherwise File.Exists receives null and returns false, and CreateTables
            // receives a null connection and writes nothing.
            if (elements == null || !elements.Any())
            {
                if (File.Exists(this.DbPath))
                {
                    File.Delete(this.DbPath);
                }
            }
            // Runs for empty and non-empty input alike; its bool result is ignored, so a missing
            // connection goes unreported to the caller.
            this.CreateTables(elements, this.Connection);
        }

        /// <summary>
        /// AllAlarmの値をjson形式で保存する
        /// </summary>
        /// <param name="_allAlarm">AllAlarm情報</param>
        public void Save(IDataLocation _allAlarm)
        {
            // A null location writes nothing, and neither does a null cache path below.
            if (_allAlarm == null) return;

            var save = this._appEnvService.CurrentProjectCachePath;
            if (save == null) return;

            // The whole file is overwritten with the JSON of GetSaveDictionary; LoadAllAlarm reads
            // the same file name back from a directory that its caller passes.
            var savepath = Path.Combine(save, "AllAlarm.dat");

            var datastr = string.Empty;
            datastr = JsonHelper.Serialize(_allAlarm.GetSaveDictionary(), false);
            File.WriteAllText(savepath, datastr);
        }

        /// <summary>
        /// Operationのアラーム保存
        /// </summary>
        /// <param name="operationLogGroup">アラームグループ</param>
        public void Save(IOperationLog operationLogGroup)
        {
            var save = this._appEnvService.CurrentProjectCachePath;
            if (save == null) return;

            // Follows the same pattern as the AllAlarm save, but targets OperationLog.dat, which
            // LoadOperationLog reads back.
            var savepath = Path.Combine(save, "OperationLog.dat");

            var datastr = string.Empty;
            datastr = JsonHelper.Serialize(operationLogGroup.GetSaveDictionary(), false);

            File.WriteAllText(savepath, datastr);
        }
        #endregion

        #region 読み込み系のメソッド

        /// <summary>
        /// アラームファイルを読み込みます。
        /// </summary>
        /// <param name="path_">パス</param>
        /// <returns>アラームファイル</returns>
		public IEnumerable<IAlarmGroup> Load(string path_)
        {
            // パスが空の場合は空のコレクションを返す
            if (string.IsNullOrEmpty(path_)) return new List<IAlarmGroup>();

            // 処理の本体を呼び出す
            return this.LoadCore(path_);
        }

        /// <summary>
        /// AllAlarmの値をjsonから読み込みます
        /// </summary>
        /// <param name="projectPath">保存先パス</param>
        /// <param name="id">all alarmのid</param>
        /// <returns>IAllAlarm</returns>
        public IAllAlarm LoadAllAlarm(string projectPath, int id)
        {
            // projectPath is a directory here; when AllAlarm.dat is missing the result is null,
            // not an empty object.
            projectPath = Path.Combine(projectPath, "AllAlarm.dat");
            if (File.Exists(projectPath))
            {
                // If the JSON root is not a dictionary, the as-cast gives null and the factory
                // receives that null.
                var datastr = JsonHelper.Deserialize(File.ReadAllText(projectPath)) as Dictionary<string, object>;
                return this._alarmFactory.CreateAllAlarmFromData(datastr, id);
            }
            return null;
        }

        /// <summary>
        /// Operationログアラームの読み込み
        /// </summary>
        /// <param name="projectPath">保存先パス</param>
        /// <param name="operationLog">Operationログアラーム</param>
        public void LoadOperationLog(string projectPath, IOperationLog operationLog)
        {
            // Fills the caller's operationLog in place through the factory; when OperationLog.dat
            // is absent nothing changes and no error is raised.
            projectPath = Path.Combine(projectPath, "OperationLog.dat");
            if (File.Exists(projectPath))
            {
                var datastr = JsonHelper.Deserialize(File.ReadAllText(projectPath)) as Dictionary<string, object>;
                this._alarmFactory.CreateOperationGroupFromData(datastr, operationLog);
            }
        }

        /// <summary>
        /// SystemErrorアラームの有効状態の読み込み
        /// </summary>
        /// <param name="projectPath">保存先パス</param>
        /// <returns>有効な場合はtrue</returns>
        public bool LoadSystemErrorGroup(string projectPath)
        {
            // Defaults to enabled, so a missing file, a non-dictionary root or a missing
            // SystemError key all return true.
            var enable = true;
            projectPath = Path.Combine(projectPath, "SystemErrorGroup.dat");
            if (File.Exists(projectPath))
            {
                var datastr = JsonHelper.Deserialize(File.ReadAllText(projectPath)) as Dictionary<string, object>;
                var dic = datastr;
                if (datastr != null)
                {
                    if (dic.ContainsKey("SystemError"))
                    {
                        // bool.TryParse accepts "True" or "False" in any letter case; for any
                        // other text it sets enable to false, so an unreadable Enable value turns
                        // the group off instead of keeping the default.
                        bool.TryParse(dic["Enable"].ToString(), out enable);
                    }
                }
            }
            return enable;
        }

        /// <summary>
        /// 指定したパスのデータベースからアラームグループ、
        /// アラーム情報などをすべて読み込んで返す
        /// </summary>
        /// <param name="path_">パス</param>
        /// <returns>アラームグループを含めたアラーム情報</returns>
        private IEnumerable<IAlarmGroup> LoadCore(string path_)
        {
            // パスが空でない場合はデータベースパスを変更する
            if (!string.IsNullOrEmpty(path_)) this.DbPath = path_;

            // データベースファイルが存在しない場合は空のコレクションを返す
            if (!File.Exists(this.DbPath)) return new List<IAlarmGroup>();

            // Alarms are built first from the alarm, bool-alarm and level-alarm rows plus the
            // current variables, then grouped using the group and label rows, so the groups
            // receive alarm objects that are already built.
            try
            {
                // 各データベースを読み込み
                var alarmGroupRecords = DBHelper.FromAlarmGroupTable(this.Connection);
                var typeLabelRecords = DBHelper.FromTypeLabelTable(this.Connection);
                var stateLabelRecords = DBHelper.FromStateLabelTable(this.Connection);
                var alarmRecords = DBHelper.FromAlarmTable(this.Connection);
                var boolAlarmRecords = DBHelper.FromBoolAlarmTable(this.Connection);
                var levelAlarmRecords = DBHelper.FromLevelAlarmTable(this.Connection);
                var alarms = AlarmRecordHelper.CreateAlarms(alarmRecords, boolAlarmRecords, levelAlarmRecords, this._variableService.Variables, this._alarmFactory).ToArray();

                return AlarmRecordHelper.CreateAlarmGroups(alarmGroupRecords, stateLabelRecords, typeLabelRecords, alarmRecords, alarms, this._alarmFactory);
            }
            catch (DbException)
            {
                // A DbException thrown inside the try block yields an empty list rather than a
                // partial result.
                return new List<IAlarmGroup>();
            }
        }
        #endregion

        #region  新たにSQLiteに保存する際に必要なメソッド

        /// <summary>
        /// メモリ上にアラームグループを作成して返します。
        /// </summary>
        /// <param name="id">アラームグループのID</param>
        /// <param name="name">アラームグループ名</param>
        /// <returns>アラームグループ</returns>
        public IAlarmGroup CreateAlarmGroup(int id, string name)
        {
            // Delegates straight to the factory; nothing is written to Alarm.db here or in the
            // other Create* methods below.
            return this._alarmFactory.CreateAlarmGroup(id, name);
        }

        /// <summary>
        /// レベル型のアラームメッセージを作成するメソッド
        /// </summary>
        /// <param name="index">通知インデックス</param>
        /// <param name="message">通知メッセージ</param>
        /// <returns>IMessage</returns>
        public IMessage CreateAlarmMessage(string message, int? index = null)
        {
            // Messages are created bindable both ways (read and write). The index
            // is optional and may be null.
            return new AlarmMessage(message, index, Bindable.ReadWrite);
        }

        /// <summary>
        /// AllAlarmを作成
        /// </summary>
        /// <returns>IAllAlarm</returns>
        public IAllAlarm CreateAllAlarm(int id, string name)
        {
            return this._alarmFactory.CreateAllAlarm(id, name);
        }

        /// <summary>
        /// メモリ上にデジタル型アラームを作成して返します。
        /// </summary>
        /// <param name="id">アラームID</param>
        /// <returns>BoolAlarmオブジェクト</returns>
        public IBoolAlarm CreateBoolAlarm(int id)
        {
            // The new alarm exists only in memory; it reaches the database only when a group
            // holding it is passed to Save.
            return this._alarmFactory.CreateBoolAlarm(id);
        }

        /// <summary>
        /// メモリ上にレベル型アラームを作成して返します。
        /// </summary>
        /// <param name="id">アラームID</param>
        /// <returns>LevelAlarmオブジェクト</returns>
        public ILevelAlarm CreateLevelAlarm(int id)
        {
            return this._alarmFactory.CreateLevelAlarm(id);
        }
        /// <summary>
        /// メモリ上にオペレーションログアラームグループを作成して返します。
        /// </summary>
        /// <param name="id">アラームグループのID</param>
        /// <param name="name">アラームグループ名</param>
        /// <returns>アラームグループ</returns>
        public IOperationLog CreateOperationLogGroup(int id, string name)
        {
            return this._alarmFactory.CreateOperationGroup(id, name);
        }

        /// <summary>
        /// メモリ上にシステムエラーアラームグループを作成して返します。
        /// </summary>
        /// <param name="id">アラームグループのID</param>
        /// <param name="name">アラームグループ名</param>
        /// <returns>アラームグループ</returns>
        public IAlarmGroup CreateSystemAlarmGroup(int id, string name)
        {
            return this._alarmFactory.CreateSystemAlarmGroup(id, name);
        }

        /// <summary>
        /// 指定したSQLiteファイルのVACUUMを行います
        /// </summary>
        /// <param name="projectDBPath">SQLiteファイルのパス</param>
        public void RunVacuum(string projectDBPath)
        {
            // コネクションの取得
            using (var connection = connector.GetConnection(projectDBPath))
            {
                // VACUUMの実行
                DomainLayerUtilities.RunVacuum(connection);
            }
        }

        /// <summary>
        /// SystemErrorAlarmの保存
        /// </summary>
        /// <param name="systemErrorGroup">アラームグループ</param>
        public void SaveSystemErrorGroup(IAlarmGroup systemErrorGroup)
        {
            // Writes only the group's name and enable flag, under the keys SystemError and Enable
            // that LoadSystemErrorGroup looks for; a null cache path skips the write.
            var save = this._appEnvService.CurrentProjectCachePath;
            if (save == null) return;

            var savepath = Path.Combine(save, "SystemErrorGroup.dat");

            var lists = new Dictionary<string, object>();
            lists["SystemError"] = systemErrorGroup.Name;
            lists["Enable"] = systemErrorGroup.Enable;

            var datastr = string.Empty;
            datastr = JsonHelper.Serialize(lists, false);

            File.WriteAllText(savepath, datastr);
        }

        #endregion

        #region ラベルのアップデート

        /// <summary>
        /// State,TypeのLabelが不正な時アップデートします。
        /// </summary>
        /// <param name="projectDBPath">プロジェクトファイルのパス</param>
        public void UpdateStateAndTypeLabel(string projectDBPath)
        {
            // projectDBPath is a full database file path here, unlike Create and Load, which take
            // a directory; with no connector or no path, nothing is updated.
            if (this.connector == null || string.IsNullOrEmpty(projectDBPath))
                return;
            var conn = this.connector.GetConnection(projectDBPath);
            if (conn == null)
                return;
            // Both label updates write through this one executor, and their writes are completed
            // together at the end; each helper reads the current rows through its own connection
            // from the connector.
            using (var exec = new DbExecutor(conn, IsolationLevel.ReadCommitted))
            {
                if (exec == null)
                    return;

                if (this.connector.GetConnection(projectDBPath) == null)
                    return;

                // State labels are fixed before type labels; the two saves touch different tables,
                // so the order only decides which save runs first.
                this.UpdateStateLabels(projectDBPath, exec);
                this.UpdateTypeLabels(projectDBPath, exec);

                exec.TransactionComplete();
            }
        }

        /// <summary>
        /// StateLabelを更新します。
        /// </summary>
        /// <param name="projectDBPath">プロジェクトファイルのパス</param>
        /// <param name="exec">DBexecutor</param>
        private void UpdateStateLabels(string projectDBPath, DbExecutor exec)
        {
            // Rows are read through a separate connection, while the changes go back through exec,
            // together with the caller's other writes.
            var conn = this.connector.GetConnection(projectDBPath);
            if (conn == null)
                return;
            var stateLabels = DBHelper.FromStateLabelTable(conn);
            // Only rows whose label is null or empty and whose state_id is 1 to 4 are picked;
            // other labels and ids stay as they are. For example, a row with state_id 3 and an
            // empty label becomes "Return", while a row with state_id 3 and the label "Cleared"
            // keeps its text.
            var activeLabels = stateLabels.Where(x => x.state_id == 1 && string.IsNullOrEmpty(x.state_label));
            var ackLabels = stateLabels.Where(x => x.state_id == 2 && string.IsNullOrEmpty(x.state_label));
            var returnLabels = stateLabels.Where(x => x.state_id == 3 && string.IsNullOrEmpty(x.state_label));
            var unAckLabels = stateLabels.Where(x => x.state_id == 4 && string.IsNullOrEmpty(x.state_label));
            foreach (var label in activeLabels)
            {
                label.state_label = ActiveLabel;
            }
            foreach (var label in ackLabels)
            {
                label.state_label = AckLabel;
            }
            foreach (var label in returnLabels)
            {
                label.state_label = ReturnLabel;
            }
            foreach (var label in unAckLabels)
            {
                label.state_label = UnAckLabel;
            }
            // The full set is saved, including rows that were not changed.
            DBHelper.SaveStateLabelTable(exec, stateLabels);
        }

        /// <summary>
        /// TypeLabelを更新します。
        /// </summary>
        /// <param name="projectDBPath">プロジェクトファイルのパス</param>
        /// <param name="exec">DBexecutor</param>
        private void UpdateTypeLabels(string projectDBPath, DbExecutor exec)
        {
            var conn = this.connector.GetConnection(projectDBPath);
            if (conn == null)
                return;
            var typeLabels = DBHelper.FromTypeLabelTable(conn);
            // The same rule applies to level types: empty labels for type_id 1, 2, 3 and 4 become
            // HiHi, Hi, Lo and LoLo. For example, a row with type_id 2 and a null label becomes
            // "Hi", while a row with type_id 5 is never touched.
            var hihiLabels = typeLabels.Where(x => x.type_id == 1 && string.IsNullOrEmpty(x.type_label));
            var hiLabels = typeLabels.Where(x => x.type_id == 2 && string.IsNullOrEmpty(x.type_label));
            var loLabels = typeLabels.Where(x => x.type_id == 3 && string.IsNullOrEmpty(x.type_label));
            var lololabels = typeLabels.Where(x => x.type_id == 4 && string.IsNullOrEmpty(x.type_label));
            foreach (var label in hihiLabels)
            {
                label.type_label = "HiHi";
            }
            foreach (var label in hiLabels)
            {
                label.type_label = "Hi";
            }
            foreach (var label in loLabels)
            {
                label.type_label = "Lo";
            }
            foreach (var label in lololabels)
            {
                label.type_label = "LoLo";
            }
            // Saves every type-label row read above through the caller's executor.
            DBHelper.SaveTypeLabelTable(exec, typeLabels);
        }

        #endregion
    }
}
