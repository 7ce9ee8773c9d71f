/*
 * Models an alarm filter as a set of alarm group ids, a flag for showing system errors, and an
 * ExceptReturn flag that adds a Status not-equal condition, and converts it to and from a nested
 * criteria dictionary. Reading starts at the root "Value" entry and goes through ParseCriteria and
 * ParseCriteriaCore, which set the public properties as they go. Writing classifies the current
 * state as a SaveState and hands off to one of six serializer objects built once in the
 * constructor. Those that need data read it through lambdas over the live properties, so each save
 * sees the current values. Clone uses the same save-and-parse round trip.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    using System;

    public sealed class CriteriaValue : IPropertyValue, INotifyPropertyChanged
    {
        /// <summary>
        /// Column Name for ScreenProperty.Eq(Data: .., Column: "Group Name", Condition: ..)
        /// </summary>
        const string ColmunName = "Group Name";
        /// <summary>
        /// Null until the constructor assigns an empty list; Equals and GetHashCode still handle
        /// the null case.
        /// </summary>
        IEnumerable<int> alarmGroups;
        bool exceptRtn;
        /// <summary>
        /// Lets the savers read the current flags and groups at save time without keeping a
        /// reference to this instance.
        /// </summary>
        GetterAggregator getter;
        /// <summary>
        /// Maps each combination that CurrentState can return to its serializer. CurrentState
        /// yields only these six keys, so the lookup in GetSaveDictionary always finds an entry.
        /// </summary>
        Dictionary<SaveState, IDictionarySerializer> saveDictFuncs;
        bool showSystemError;

        public CriteriaValue()
        {
            // A new criteria shows system errors and no groups, so its total is 1 and it saves as
            // OneGroup: a single Equal criterion with Data -1.
            ShowSystemError = true;
            // alarmGroups is still null at this point, so the setter assigns the list without
            // calling SequenceEqual.
            ShownAlarmGroups = new List<int>();

            getter = new GetterAggregator
            {
                GetShowSystemError = () => ShowSystemError,
                GetExceptReturn = () => ExceptReturn,
                GetShownGroups = () => ShownAlarmGroups
            };

            // Built once and reused for every save, because the serializers keep no state apart
            // from the shared getter.
            saveDictFuncs = new Dictionary<SaveState, IDictionarySerializer>();
            saveDictFuncs[SaveState.NoGroup]                         = new None();
            saveDictFuncs[SaveState.NoGroup | SaveState.ExceptReturn] = new NonWithExceptRetun();
            saveDictFuncs[SaveState.OneGroup ]                       = new One(getter);
            saveDictFuncs[SaveState.OneGroup | SaveState.ExceptReturn] = new OneWithExceptReturn(getter);
            saveDictFuncs[SaveState.MultiGroups]                     = new Multi(getter);
            saveDictFuncs[SaveState.MultiGroups | SaveState.ExceptReturn] = new MultiWithExceptReturn(getter);
        }

        /// <summary>
        /// Starts from the defaults of the parameterless constructor and then overwrites them from
        /// data. If the dictionary lacks an expected key, parsing stops early and the defaults
        /// stay.
        /// </summary>
        public CriteriaValue(IDictionary<string, object> data)
            : this()
        {
            ParseCriteria(data);
        }

        public IEnumerable<IProperty> Children { get; }

        public bool ExceptReturn
        {
            get
            {
                return exceptRtn;
            }
            set
            {
                if (exceptRtn != value)
                { 
                    exceptRtn = value;
                    OnPropertyChanged("ExceptReturn");
                }
            }
        }

        public IEnumerable<int> ShownAlarmGroups
        {
            get
            {
                return alarmGroups;
            }
            set
            {
                // Assigning a sequence that matches the current one element by element is ignored,
                // so no notification is raised.
                if (alarmGroups == null || !alarmGroups.SequenceEqual(value))
                {
                    alarmGroups  = value;
                    OnPropertyChanged("ShownAlarmGroups");
                }
            }
        }

        public bool ShowSystemError
        {
            get
            {
                return showSystemError;
            }
            set
            {
                if (showSystemError != value)
                { 
                    showSystemError = value;
                    OnPropertyChanged("ShowSystemError");
                }
            }
        }

        /// <summary>
        /// Built anew on each access, so each saved tree gets its own dictionary instead of sharing
        /// one instance.
        /// </summary>
        private static IDictionary<string, object> ExceptReturnDictionary
            => new Dictionary<string, object>
            {
                { "Type", "Criteria" },
                { "Column", "Status" },
                { "Condition", Conditions.NotEqual.ToString() }
            };

        /// <summary>
        /// Counts a shown system error as one group, because it is saved as a criterion with Data
        /// -1. For example, groups {3} with ShowSystemError false and ExceptReturn true give total
        /// 1 and OneGroup | ExceptReturn, which selects OneWithExceptReturn.
        /// </summary>
        private SaveState CurrentState
        {
            get
            {
                SaveState exceptR = exceptRtn ? SaveState.ExceptReturn : 0;
                int total = alarmGroups.Count() + (showSystemError ? 1 : 0);

                if (total == 0)
                    return SaveState.NoGroup | exceptR;

                if (total == 1)
                    return SaveState.OneGroup | exceptR;

                return SaveState.MultiGroups | exceptR;
            }
        }

        #region Public methods
        public IPropertyValue Clone()
        {
            // Copies by saving and then parsing, so the clone holds only what survives that round
            // trip. For example, no groups, no system error and ExceptReturn true save as the bare
            // Status criterion, which ParseCriteriaCore reads back as ExceptReturn true and
            // ShowSystemError false.
            return new CriteriaValue(GetSaveDictionary());
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            return saveDictFuncs[CurrentState].GetSaveDictionary();
        }
        #endregion

        #region Private methods
        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region Equals

        public override bool Equals(object obj)
        {
            var value = obj as CriteriaValue;
            if (value == null) return false;

            // The reference check runs after the type check. The rest compares both flags and then
            // the groups in order, and null groups are equal only to null groups.
            if (this == obj) return true;
            if (exceptRtn != value.exceptRtn) return false;
            if (showSystemError != value.showSystemError) return false;

            if (alarmGroups == null)
            {
                if (value.alarmGroups != null) return false;
            }
            else
            {
                if (value.alarmGroups == null) return false;
                else if (!alarmGroups.SequenceEqual(value.alarmGroups)) return false;
            }

            return true;
        }

        #endregion

        public override int GetHashCode()
        {
            // XOR of the element hashes ignores order, so sequences that Equals finds equal get
            // the same hash. An int hashes to itself, so groups {3, 5} give 0 ^ 3 ^ 5 = 6.
            int hash = alarmGroups == null
                       ? 0
                       : alarmGroups.Aggregate(0, (accum, x) => accum.GetHashCode() ^ x.GetHashCode());

            return exceptRtn.GetHashCode()
                   ^ showSystemError.GetHashCode()
                   ^ hash;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void Add(IProperty item)
        {
            // A criteria value takes no child properties.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws on a null dictionary. When an expected key is missing or holds the wrong type, it
        /// returns quietly and leaves the current values in place.
        /// </summary>
        void ParseCriteria(IDictionary<string, object> data)
        {
            if (data == null)
                throw new ArgumentNullException();

            // Root dictionary ({ "Value": ... })
            object crintObj;
            if (!data.TryGetValue("Value", out crintObj))
                return;

            var crint = crintObj as IDictionary<string, object>;
            if (crint == null)
                return;

            // Get the criteria type ("AndCriteria" or "OrCriteria")
            object typeObj;
            if (!crint.TryGetValue("Type", out typeObj))
                return;

            // Only the two ExceptReturn savers write an AndCriteria root, so that type alone sets
            // ExceptReturn here and any other type clears it.
            var type = typeObj as string;

            // Excepturn flag
            ExceptReturn = string.Equals(type, "AndCriteria");

            // Get second criteria tree from first one 
            if (ExceptReturn)
            {
                // Those savers put the Status criterion first and the group criteria second, so
                // only the second child is parsed. With fewer than two children, First throws
                // InvalidOperationException.
                object childrenObj;
                if (!crint.TryGetValue("Children", out childrenObj))
                    return;

                var children = childrenObj as IEnumerable<object>;
                if (children == null)
                    return;

                ParseCriteriaCore(children.Skip(1).First() as IDictionary<string, object>);
            }

            else
                ParseCriteriaCore(crint);
        }

        /// <summary>
        /// Reads either a single Criteria node or an OrCriteria node of Criteria children, which
        /// are the shapes the One and Multi savers write.
        /// </summary>
        void ParseCriteriaCore(IDictionary<string, object> data)
        {
            if (data == null) return;

            // Get the criteria type ("Criteria" or "OrCriteria")
            object typeObj;
            if (!data.TryGetValue("Type", out typeObj))
                return;

            if (string.Equals(typeObj as string, "Criteria"))
            {
                // Get column
                object columnObj;
                if (!data.TryGetValue("Column", out columnObj))
                    return;

                // A lone Status criterion is what NonWithExceptRetun writes, so it stands for
                // ExceptReturn with no groups and no system error.
                if (String.Equals(columnObj as string, "Status", StringComparison.Ordinal))
                {
                    ExceptReturn = true;
                    ShowSystemError = false;
                    return;
                }

                // Get data
                object dataObj;
                if (!data.TryGetValue("Data", out dataObj))
                    return;

                // Unboxing requires the boxed object to be exactly a long; a boxed int here would
                // throw InvalidCastException, which is why the savers store Data as long. Data -1
                // stands for the system error entry rather than a group.
                var id = (int)(long)dataObj;
                // This branch leaves ShownAlarmGroups as it is, which is the empty list after
                // construction.
                if (id == -1)
                {
                    ShowSystemError = true;
                    return;
                }

                showSystemError = false;
                ShownAlarmGroups = new List<int> { id };
            }

            else
            {
                // Or Or having Other Data

                // Get children
                object childrenObj;
                if (!data.TryGetValue("Children", out childrenObj))
                    return;

                var children = childrenObj as IEnumerable<object>;
                if (children != null)
                {
                    var groupIds = new List<int>();
                    // Each child dictionary must carry a Data entry; a child without one makes the
                    // indexer throw KeyNotFoundException. Items that are not dictionaries are
                    // skipped.
                    foreach (var item in children.OfType<IDictionary<string, object>>())
                        groupIds.Add((int)(long)item["Data"]);

                    // Example: children with Data 3, 5 and -1 give ShowSystemError true and groups
                    // {3, 5}. Remove drops only the first -1.
                    ShowSystemError = groupIds.Contains(-1);
                    groupIds.Remove(-1);

                    ShownAlarmGroups = groupIds;
                }
            }
        }
        #region Private classses
        /// <summary>
        /// CurrentState sets exactly one of NoGroup, OneGroup and MultiGroups, optionally combined
        /// with ExceptReturn. None is the zero value that stands for ExceptReturn being off.
        /// </summary>
        [Flags]
        enum SaveState
        {
            None          = 0,
            ExceptReturn  = 1,
            NoGroup       = 2,
            OneGroup      = 4,
            MultiGroups   = 8,
        }

        /// <summary>
        /// Base for the serializers that read live state through the shared GetterAggregator.
        /// </summary>
        abstract class Saver : IDictionarySerializer
        {
            protected Saver(GetterAggregator getter)
            {
                Getter = getter;
            }

            protected abstract IDictionary<string, object> GetSaveDictionaryInternal();

            protected GetterAggregator Getter { get; private set; }

            public IDictionary<string, object> GetSaveDictionary()
            {
                return GetSaveDictionaryInternal();
            }

            /// <summary>
            /// Lists one Equal criterion per group in the order ShownAlarmGroups yields them, then
            /// one with Data -1 when system errors are shown. ParseCriteriaCore turns this list
            /// back into the same groups and flag.
            /// </summary>
            protected List<IDictionary<string, object>> GetSaveList()
            {
                var list = new List<IDictionary<string, object>>();

                foreach (var id in Getter.GetShownGroups())
                    AddDataToList(list, id);

                if (Getter.GetShowSystemError())
                    AddDataToList(list, -1);

                return list;
            }

            // give SaveDictionary a tiny massage
            static void AddDataToList(List<IDictionary<string, object>> list, int id)
            {
                list.Add(new Dictionary<string, object>
                {
                    { "Type", "Criteria" },
                    { "Column", ColmunName },
                    { "Data", (long) id },  // it needs to be 'long' type
                    { "Condition", Conditions.Equal.ToString() }
                });
            }
        }

        /// <summary>
        /// Writes an OrCriteria with no children, which parses back to no groups and
        /// ShowSystemError false.
        /// </summary>
        class None : IDictionarySerializer
        {
            public IDictionary<string, object> GetSaveDictionary()
            {
                var dict = new Dictionary<string, object>();
                dict["Type"] = "OrCriteria"; // Do not change case
                dict["Children"] = new List<IDictionary<string, object>>();

                return new Dictionary<string, object>
                {
                    { "Value", dict }
                };
            }
        }

        /// <summary>
        /// Writes only the Status not-equal criterion, with no group condition.
        /// </summary>
        class NonWithExceptRetun : IDictionarySerializer
        {
            public IDictionary<string, object> GetSaveDictionary()
            {
                return new Dictionary<string, object>
                {
                    { "Value", ExceptReturnDictionary },
                };
            }
        }

        /// <summary>
        /// Used when the total is one: either the system error alone, saved as Data -1, or exactly
        /// one group id with the system error hidden.
        /// </summary>
        class One : Saver
        {
            public One(GetterAggregator getter)
                : base(getter)
            { }

            protected override IDictionary<string, object> GetSaveDictionaryInternal()
            {
                var dict = new Dictionary<string, object>();
                dict["Type"] = "Criteria"; // Do not change case
                dict["Condition"] = Conditions.Equal.ToString();
                dict["Column"] = ColmunName;
                // The conditional widens the int group id to long, matching the long that
                // ParseCriteriaCore unboxes.
                dict["Data"] = Getter.GetShowSystemError()
                                ? -1L
                                : Getter.GetShownGroups().First();

                return new Dictionary<string, object>
                {
                    { "Value", dict }
                };
            }
        }

        /// <summary>
        /// Writes the same single criterion as One, placed second in an AndCriteria whose first
        /// child is the Status not-equal criterion. ParseCriteria depends on that order.
        /// </summary>
        class OneWithExceptReturn : Saver
        {
            public OneWithExceptReturn(GetterAggregator getter)
                : base(getter)
            { }

            protected override IDictionary<string, object> GetSaveDictionaryInternal()
            {
                var dict = new Dictionary<string, object>();
                dict["Type"] = "AndCriteria"; // Do not change case
                var not = new Dictionary<string, object>();
                not["Type"] = "Criteria"; // Do not change case
                not["Condition"] = Conditions.Equal.ToString();
                not["Column"] = ColmunName;
                not["Data"] = Getter.GetShowSystemError()
                               ? -1L
                               : Getter.GetShownGroups().First();

                var children = new List<IDictionary<string, object>>();
                children.Add(ExceptReturnDictionary);
                children.Add(not);

                dict[ "Children"] = children;

                return new Dictionary<string, object>
                {
                    { "Value", dict }
                };
            }
        }

        /// <summary>
        /// Used for two or more entries, counting the system error as one: an OrCriteria over the
        /// list from GetSaveList.
        /// </summary>
        class Multi : Saver
        {
            public Multi(GetterAggregator getter)
                : base(getter)
            { }

            protected override IDictionary<string, object> GetSaveDictionaryInternal()
            {
                var dict     = new Dictionary<string, object>();
                dict["Type"] = "OrCriteria"; // Do not change case
                var children = GetSaveList();

                dict["Children"] = children;

                return new Dictionary<string, object>
                {
                     { "Value", dict }
                };
            }
        }

        /// <summary>
        /// Wraps the OrCriteria that Multi would write in an AndCriteria after the Status
        /// criterion, so ParseCriteria's second-child rule finds the group list.
        /// </summary>
        class MultiWithExceptReturn : Saver
        {
            public MultiWithExceptReturn(GetterAggregator getter)
                : base(getter)
            { }

            protected override IDictionary<string, object> GetSaveDictionaryInternal()
            {
                var dict = new Dictionary<string, object>();
                dict["Type"] = "AndCriteria"; // Do not change case
                var or = new Dictionary<string, object>();
                var children = GetSaveList();
                or["Type"] = "OrCriteria"; // Do not change case
                or["Children"] = children;

                var andChildren = new List<IDictionary<string, object>>();
                andChildren.Add(ExceptReturnDictionary);
                andChildren.Add(or);

                dict["Children"] = andChildren;

                return new Dictionary<string, object>
                {
                    { "Value", dict },
                };
            }
        }

        /// <summary>
        /// Holds delegates over the owning CriteriaValue's properties, set once in its constructor.
        /// </summary>
        class GetterAggregator
        {
            public Func<bool> GetExceptReturn { get; set; }
            public Func<IEnumerable<int>> GetShownGroups { get; set; }
            public Func<bool> GetShowSystemError { get; set; }
        }
        #endregion
    }
}
