using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace JaldeMex.SymbolSharing
{
    /// <summary>Raised by a sub-element (a value, a field, a dimension) when it changed.</summary>
    public delegate void InternalSubElementEventHandler();

    /// <summary>Raised by an item when one of its common properties changed.</summary>
    public delegate void ItemChangedEventHandler(IItemCommonProperties TheItem);

    /// <summary>Raised by a data type when one of its properties changed.</summary>
    public delegate void DataTypeEventHandler(DataTypeBase TheDataType);

    /// <summary>Raised when a data type is replaced by a new one of another kind.</summary>
    public delegate void DataTypeReplacedEventHandler(DataTypeBase CurrentDataType, DataTypeBase ByNewDataType);

    /// <summary>Raised by a field, or by a field list about one of its fields.</summary>
    public delegate void FieldEventHandler(Field TheField);

    /// <summary>Raised by a group of symbols when it moved to another parent group.</summary>
    public delegate void SymbolsGroupEventHandler(SymbolsGroup TheGroup);

    /// <summary>Where an item of a link comes from.</summary>
    public enum OriginType
    {
        FromLinkSource = 0,
        FromOriginalLink,
        Imported,
        Library,
        PredefinedLibrary,
        UserEditor,
    }

    /// <summary>Properties shared by every item of a link: symbols, groups, data types, fields.</summary>
    public partial interface IItemCommonProperties
    {
        string ID { get; }
        string Name { get; set; }
        string FullName { get; }
        MultiLanguageString Comment { get; }
        OriginType Origin { get; set; }
        /// <summary>A value that the engineering tool computes from the item's definition.</summary>
        object Signature { get; set; }
        /// <summary>Data that an application attaches to the item.</summary>
        DataExtension.IItemExtension ItemExtension { get; set; }
        /// <summary>True while the item moves to another owner: it is removed, then added again.</summary>
        bool OwnerIsChanging { get; }
        bool Modified { get; }
        IInternalSymbolsLink AttachedToLink { get; }
        event ItemChangedEventHandler OnNameChanged;
        event ItemChangedEventHandler OnCommentChanged;
        event ItemChangedEventHandler OnOriginChanged;
        event ItemChangedEventHandler OnSignatureChanged;
        event ItemChangedEventHandler OnItemExtensionChanged;
    }

    /// <summary>
    /// A text in several languages, keyed by two-letter language name ("en", "fr").
    /// </summary>
    public partial class MultiLanguageString : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly SortedDictionary<string, string> _Strings = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public event InternalSubElementEventHandler OnChanged;

        public int Count => _Strings.Count;

        public string[] Languages => _Strings.Keys.ToArray();

        public string this[string Language]
        {
            get { return GetString(Language); }
            set { SetString(value, Language); }
        }

        public void AddString(string Text, string Language)
        {
            SetString(Text, Language);
        }

        public void SetString(string Text, string Language)
        {
            if (Language == null) Language = string.Empty;
            string Old;
            if (_Strings.TryGetValue(Language, out Old) && Old == Text) return;
            _Strings[Language] = Text;
            OnChanged?.Invoke();
        }

        /// <summary>Keeps only the given text, under the given language.</summary>
        public void SetMonolanguageString(string Text, string Language)
        {
            _Strings.Clear();
            SetString(Text, Language);
        }

        public string GetString(string Language)
        {
            string Text;
            if (Language != null && _Strings.TryGetValue(Language, out Text)) return Text;
            return null;
        }

        /// <summary>The text of the language; with Fallback, the text that ToString gives when the language has none.</summary>
        public string ToString(string Language, bool Fallback)
        {
            string Text = GetString(Language);
            if (Text == null && Fallback) Text = ToString();
            return Text ?? string.Empty;
        }

        public bool HasLanguage(string Language) => Language != null && _Strings.ContainsKey(Language);

        public void RemoveLanguage(string Language)
        {
            if (Language != null && _Strings.Remove(Language)) OnChanged?.Invoke();
        }

        public void DeleteAll()
        {
            if (_Strings.Count == 0) return;
            _Strings.Clear();
            OnChanged?.Invoke();
        }

        public void CloneFrom(MultiLanguageString From)
        {
            _Strings.Clear();
            if (From != null)
                foreach (var Pair in From._Strings) _Strings[Pair.Key] = Pair.Value;
            OnChanged?.Invoke();
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _Strings.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _Strings.GetEnumerator();

        public override bool Equals(object obj)
        {
            MultiLanguageString Other = obj as MultiLanguageString;
            if (Other == null || Other.Count != Count) return false;
            foreach (var Pair in _Strings)
                if (Other.GetString(Pair.Key) != Pair.Value) return false;
            return true;
        }

        public override int GetHashCode() => Count;

        /// <summary>The text of the current UI language, else of English, else the first one.</summary>
        public override string ToString()
        {
            string Text = GetString(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ?? GetString("en");
            if (Text == null && _Strings.Count > 0) Text = _Strings.Values.First();
            return Text ?? string.Empty;
        }
    }

    /// <summary>
    /// Base of every item held by a link: it carries the ID, the name, the comment and the
    /// modified flag, and tells its owner list when it is disposed.
    /// </summary>
    public abstract partial class ItemBase : IItemCommonProperties, IDisposable
    {
        protected IInternalSymbolsLink _AttachedToLink;
        protected string _ID;
        protected string _Name;
        protected OriginType _Origin;
        protected readonly MultiLanguageString _Comment = new MultiLanguageString();
        protected bool _Modified = true;
        protected bool _Disposed;

        protected ItemBase(IInternalSymbolsLink TheLink, string TheID, string TheName)
        {
            _AttachedToLink = TheLink;
            _ID = string.IsNullOrEmpty(TheID) ? (TheLink != null ? TheLink.GetNewUniqueID(GetType().Name) : Guid.NewGuid().ToString("N")) : TheID;
            _Name = TheName ?? _ID;
            _Comment.OnChanged += () => { SetModified(); OnCommentChanged?.Invoke(this); };
        }

        public string ID => _ID;

        public virtual string Name
        {
            get { return _Name; }
            set
            {
                if (_Name == value) return;
                CheckWritable();
                _Name = value;
                SetModified();
                OnNameChanged?.Invoke(this);
            }
        }

        public MultiLanguageString Comment => _Comment;

        public OriginType Origin
        {
            get { return _Origin; }
            set
            {
                if (_Origin == value) return;
                _Origin = value;
                SetModified();
                OnOriginChanged?.Invoke(this);
            }
        }

        public abstract string FullName { get; }

        private object _Signature;

        public object Signature
        {
            get { return _Signature; }
            set
            {
                if (Equals(_Signature, value)) return;
                _Signature = value;
                RaiseChanged(OnSignatureChanged);
            }
        }

        private DataExtension.IItemExtension _ItemExtension;

        public DataExtension.IItemExtension ItemExtension
        {
            get { return _ItemExtension; }
            set
            {
                if (Equals(_ItemExtension, value)) return;
                _ItemExtension = value;
                RaiseChanged(OnItemExtensionChanged);
            }
        }

        public bool OwnerIsChanging { get; protected set; }

        public bool Modified => _Modified;

        public bool IsDisposed => _Disposed;

        public IInternalSymbolsLink AttachedToLink => _AttachedToLink;

        public event ItemChangedEventHandler OnNameChanged;
        public event ItemChangedEventHandler OnCommentChanged;
        public event ItemChangedEventHandler OnOriginChanged;
        public event ItemChangedEventHandler OnSignatureChanged;
        public event ItemChangedEventHandler OnItemExtensionChanged;
        public event ItemChangedEventHandler OnDisposing;

        internal event InternalSubElementEventHandler OnElementChanged;

        public void ResetModifiedFlag()
        {
            _Modified = false;
        }

        protected internal void SetModified()
        {
            _Modified = true;
            OnElementChanged?.Invoke();
        }

        protected void RaiseChanged(ItemChangedEventHandler Handler)
        {
            SetModified();
            Handler?.Invoke(this);
        }

        protected void CheckWritable()
        {
            if (_AttachedToLink != null && _AttachedToLink.ReadOnly)
                throw new InvalidOperationException("Symbol Link is Readonly.");
        }

        /// <summary>Removes the item from the list that holds it.</summary>
        protected abstract void DetachFromOwner();

        public void Dispose()
        {
            if (_Disposed) return;
            OnDisposing?.Invoke(this);
            DetachFromOwner();
            OnDispose();
            _Disposed = true;
        }

        protected virtual void OnDispose()
        {
        }

        public override string ToString() => _Name;
    }

    /// <summary>
    /// An ordered list of items, raising events when an item is added or removed.
    /// </summary>
    public abstract partial class ItemList<TItem, TList> : IEnumerable where TItem : ItemBase where TList : ItemList<TItem, TList>
    {
        protected readonly List<TItem> _Items = new List<TItem>();

        public delegate void ListElementEventHandler(TList TheList, IItemCommonProperties Element);

        public event ListElementEventHandler OnElementAdded;
        public event ListElementEventHandler OnElementRemoving;
        public event ListElementEventHandler OnElementRemoved;

        public int Count => _Items.Count;

        public TItem this[int Index] => _Items[Index];

        public TItem this[string ID] => _Items.FirstOrDefault(x => x.ID == ID);

        public IEnumerator GetEnumerator() => _Items.ToList().GetEnumerator();

        public bool Contains(TItem Item) => _Items.Contains(Item);

        public int IndexOf(TItem Item) => _Items.IndexOf(Item);

        public TItem FindByName(string Name) => _Items.FirstOrDefault(x => x.Name == Name);

        internal void AddItem(TItem Item)
        {
            if (_Items.Contains(Item)) return;
            _Items.Add(Item);
            OnElementAdded?.Invoke((TList)this, Item);
        }

        internal void RemoveItem(TItem Item)
        {
            if (!_Items.Contains(Item)) return;
            OnElementRemoving?.Invoke((TList)this, Item);
            _Items.Remove(Item);
            OnElementRemoved?.Invoke((TList)this, Item);
        }

        public void Remove(TItem Item)
        {
            if (Item != null && _Items.Contains(Item)) Item.Dispose();
        }

        public void Clear()
        {
            foreach (TItem Item in _Items.ToList()) Item.Dispose();
        }

        public List<TItem> ToList() => _Items.ToList();
    }
}
