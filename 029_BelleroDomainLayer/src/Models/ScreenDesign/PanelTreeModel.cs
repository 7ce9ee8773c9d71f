/*
 * Models one panel entry in the screen-design tree and exposes bindable state for a WPF tree view.
 * The visible label is not stored: it is computed on each read from a static table of formatters,
 * chosen by the item type parsed from Type. For that reason the setters of PanelId, PanelName and
 * Description raise change notifications for DisplayLabel. State comes in through the
 * constructors, SetTreeDictionary or UpdateComment, and goes out through GetTreeDictionary.
 * RootItem links the item to its folder, which decides the initial-screen icon and the reported
 * parent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Models.ScreenDesign.Constants;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Universe;
using WPFLocalizeExtension.Extensions;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    /// <summary>
    ///     パネルツリーアイテムのモデルを定義します。
    /// </summary>
    [System.Serializable]
    public class PanelTreeModel : INotifyPropertyChanged, IPanelTreeModel, IDragDropUniverseItem
    {
        /// <summary>
        /// Maps each item type to a formatter that takes panel id, description and name. Only five
        /// types are registered, so DisplayLabel throws KeyNotFoundException for any other parsed
        /// type.
        /// </summary>
        private static readonly IDictionary<ScreenDesignItemType, System.Func<int, string, string, string>>
            DisplayLabelDictionary;

        private string description;
        private bool isSearchMatch;
        private bool isSelected;
        private int panelId;
        private string panelName;

        /// <summary>
        /// The backing field is marked NonSerialized, so serializing the model does not try to
        /// serialize the subscribed handlers.
        /// </summary>
        [field:System.NonSerialized] public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #region PropertyEvents

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The delegate is copied into a local before the null check, so a handler removed
            // between the check and the call cannot cause a null invocation.
            System.ComponentModel.PropertyChangedEventHandler eventHandler = this.PropertyChanged;
            if (eventHandler != null)
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Returns false and raises no notification when the new value equals the stored one
            // under the default comparer for T.
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        #endregion


        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Models.ScreenDesign.PanelTreeModel" /> の静的プロパティの初期化を行います。
        /// </summary>
        static PanelTreeModel()
        {
            // Filled once before the type is first used; after that the table is only read.
            DisplayLabelDictionary = new Dictionary<ScreenDesignItemType, System.Func<int, string, string, string>>();
            // Common screens show a C prefix, the id padded to five digits, then the name, or the
            // description when the name is null or empty. For id 42 and name Main the label is
            // C00042 : Main; an id above 99999 prints all its digits. Invariant formatting keeps
            // the digits independent of the UI culture.
            DisplayLabelDictionary.Add(ScreenDesignItemType.CommonScreen, (id, description, name) =>
            {
                return string.IsNullOrEmpty(name)
                    ? System.FormattableString.Invariant($"C{id:d5} : {description}")
                    : System.FormattableString.Invariant($"C{id:d5} : {name}");
            });
            // Same layout as common screens with an S prefix: id 7, an empty name and description
            // Top give S00007 : Top.
            DisplayLabelDictionary.Add(ScreenDesignItemType.Screen, (id, description, name) =>
            {
                return string.IsNullOrEmpty(name)
                    ? System.FormattableString.Invariant($"S{id:d5} : {description}")
                    : System.FormattableString.Invariant($"S{id:d5} : {name}");
            });
            DisplayLabelDictionary.Add(ScreenDesignItemType.CommonScreenFolder, (id, description, name) =>
            {
                // Ignores id, description and name, and shows the English fallback when the
                // localized resource lookup returns null.
                return LocExtension.GetLocalizedValue<string>
                           (Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + "MASTER_SCREEN") ??
                       "Master Screen";
            });
            // Screen folders get no label text.
            DisplayLabelDictionary.Add(ScreenDesignItemType.ScreenFolder,
                (id, description, name) => { return string.Empty; });
            // Like the common screen folder, returns a fixed localized caption with an English
            // fallback.
            DisplayLabelDictionary.Add(ScreenDesignItemType.GlobalScripts, (IDataErrorInfo, description, name) =>
            {
                return LocExtension.GetLocalizedValue<string>
                           (Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + "GLOBAL_SCRIPTS") ??
                       "GlobalScripts";
            });
        }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Models.ScreenDesign.PanelTreeModel" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public PanelTreeModel()
        {
            // Children is non-null after either constructor, which Dispose relies on; this
            // constructor leaves Description null.
            Children = new ObservableCollection<IUniverseItem>();
            // Items start as matching before any search has been applied.
            this.isSearchMatch = true;
        }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Models.ScreenDesign.PanelTreeModel" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public PanelTreeModel(int id, string name)
        {
            Children = new ObservableCollection<IUniverseItem>();
            PanelId = id;
            PanelName = name;
            // Unlike the parameterless constructor, Description starts empty rather than null.
            Description = string.Empty;

            this.isSearchMatch = true;
        }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Interface.Models.ScreenDesign.IPanelTreeModel" />
        ///     の子要素を取得または設定します。
        /// </summary>
        /// <value>
        ///     <see cref="Bellero.DomainLayer.Interface.Models.Universe.IUniverseItem" /> を要素とする
        ///     <see cref="System.Collections.ObjectModel.ObservableCollection{T}" /> 。
        /// </value>
        public ObservableCollection<IUniverseItem> Children { get; set; }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Interface.Models.ScreenDesign.IPanelTreeModel" />
        ///     の説明を取得または設定します。
        /// </summary>
        /// <value>
        ///     文字列。
        /// </value>
        public string Description
        {
            get { return this.description; }
            set
            {
                // There is no equality check, so every assignment raises a notification, even for
                // the same value.
                this.description = value;
                // Only DisplayLabel is notified, because the label is derived from this value.
                OnPropertyChanged(nameof(DisplayLabel));
            }
        }

        /// <summary>
        ///     表示文字列を取得または設定します。
        /// </summary>
        /// <value>
        ///     文字列。
        /// </value>
        public string DisplayLabel
        {
            get
            {
                // Recomputed on every read: the Type string is parsed to an item type, and the
                // matching formatter receives PanelId, Description and PanelName in that order.
                var target =
                    DisplayLabelDictionary[CommonHelper.Parse(this.Type)].Invoke(this.PanelId, Description, PanelName);
                return target;
            }

            set
            {
            }
        }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Interface.Models.ScreenDesign.IPanelTreeModel" />
        ///     が検索条件に一致するかどうかを示す値を取得または設定します。
        /// </summary>
        /// <value>
        ///      検索条件に一致した場合は <c>true</c>。
        /// </value>
        public bool IsSearchMatch
        {
            get { return this.isSearchMatch; }

            set
            {
                // Notifies on each assignment without comparing against the old value.
                this.isSearchMatch = value;
                OnPropertyChanged(nameof(IsSearchMatch));
            }
        }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Interface.Models.ScreenDesign.IPanelTreeModel" />
        ///     が選択されているかどうかを示す値を取得または設定します。
        /// </summary>
        /// <value>
        ///     選択(フォーカス)されている場合は <c>true</c>。
        ///     それ以外の場合は <c>false</c>。
        /// </value>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        ///     アイテムのイメージソースを取得します。
        /// </summary>
        /// <value>
        ///     文字列。
        /// </value>
        public string ItemImageSource
        {
            get
            {
                // GlobalScripts is checked first, so a global scripts node never gets the
                // initial-screen icon even if its id matches the folder's initial screen id. Any
                // other item that is not the initial screen gets the screen icon.
                var target = Constants.PackUri.ScreenIcon;
                if (this.Type == ScreenDesignItemType.GlobalScripts.ToString())
                    target = Constants.PackUri.GlobalScripts;
                else if (IsInitialScreen())
                    target = Constants.PackUri.InitialScreen;

                return target;
            }
        }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Interface.Models.ScreenDesign.IPanelTreeModel" />
        ///     のパネルID を取得または設定します。
        /// </summary>
        /// <value>
        ///     パネルID。
        /// </value>
        public int PanelId
        {
            get { return this.panelId; }
            set
            {
                // The id also drives the initial-screen check, but only DisplayLabel is notified
                // here; the icon is refreshed only through UpdateImageSource.
                this.panelId = value;
                OnPropertyChanged(nameof(DisplayLabel));
            }
        }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Interface.Models.ScreenDesign.IPanelTreeModel" />
        ///     のパネル名を取得または設定します。
        /// </summary>
        /// <value>
        ///     パネル名。
        /// </value>
        public string PanelName
        {
            get { return this.panelName; }
            set
            {
                // In screen labels a non-empty PanelName takes precedence over Description, so
                // setting one switches the label away from the description.
                this.panelName = value;
                OnPropertyChanged(nameof(DisplayLabel));
            }
        }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Interface.Models.ScreenDesign.IPanelTreeModel" />
        ///     の属しているフォルダ(例えば、 <see cref="Bellero.DomainLayer.Models.ScreenDesign.ScreenFolderModel" />
        ///     ）を取得または設定します。
        /// </summary>
        /// <value>
        ///     <see cref="Bellero.DomainLayer.Interface.Models.ScreenDesign.IPanelTreeModel" />
        ///     の属しているフォルダ。
        /// </value>
        public ITreeModel RootItem { get; set; }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Interface.Models.ScreenDesign.IPanelTreeModel" />
        ///     の種別を取得または設定します。
        ///     <list type="bullet">
        ///         <listheader>種別一覧</listheader>
        ///         <item>
        ///             <term>Screen</term>
        ///             <description>スクリーン</description>
        ///         </item>
        ///         <item>
        ///             <term>ScreenFolder</term>
        ///             <description>スクリーンフォルダ</description>
        ///         </item>
        ///         <item>
        ///             <term>CommonScreen</term>
        ///             <description>共通スクリーン</description>
        ///         </item>
        ///     </list>
        /// </summary>
        /// <value>
        ///     種別。
        /// </value>
        public string Type { get; set; }

        /// <summary>
        ///     このアイテムの所属する親を設定します。
        /// </summary>
        public IUniverseItem UniverseParent
        {
            // The parent is derived from RootItem and is null when RootItem is unset or is not an
            // IUniverseItem.
            get { return this.RootItem as IUniverseItem; }
            // The assigned value is not stored; the setter only raises a notification, so changing
            // the parent means assigning RootItem.
            set { OnPropertyChanged(nameof(UniverseParent)); }
        }

        /// <summary>
        ///     イメージソースの変更を通知します。
        /// </summary>
        public void UpdateImageSource()
        {
            // ItemImageSource is computed on read, so this notification is how bindings pick up a
            // changed RootItem or initial screen id.
            OnPropertyChanged(nameof(ItemImageSource));
        }

        /// <summary>
        ///     このアイテムが初期画面かどうか
        /// </summary>
        /// <returns>
        ///   ScreenModelの初期画面のフラグ
        /// </returns>
        private bool IsInitialScreen()
        {
            // True only when the owner is a screen folder whose initial screen id equals this
            // panel's id; items under any other kind of root are never the initial screen.
            var item = this.RootItem as IScreenFolderModel;
            return item != null && item.InitialScreenId == this.PanelId;
        }

        /// <summary>
        ///     このオブジェクトで使用されているすべてのリソースを解放します。
        /// </summary>
        public void Dispose()
        {
            // Releases the children first, then suppresses finalization as in the standard dispose
            // pattern.
            Dispose(true);
            var panelTreeModel = this as IPanelTreeModel;
            if (panelTreeModel != null)
                // コードアナリシスによる警告 CA1816 対応
                System.GC.SuppressFinalize(panelTreeModel);
        }

        /// <summary>
        /// DisplayLabelのバインド
        /// </summary>
        public void LabelUpdate()
        {
            // Raises the same notification as UpdateDisplayLabel.
            OnPropertyChanged(nameof(DisplayLabel));
        }

        /// <summary>
        ///     コメントを更新する。
        /// </summary>
        /// <param name="list">
        ///     パネルIDをキーとするスクリーンモデルの辞書。
        /// </param>
        public void UpdateComment(IDictionary<int, IScreenModel> list)
        {
            // Ids absent from the dictionary, or mapped to null, leave Description untouched.
            if (list.ContainsKey(this.PanelId))
            {
                var model = list[this.PanelId];
                if (model != null)
                {
                    // Description falls back to the screen model's Name when its own description
                    // is null or empty. Each assignment raises a DisplayLabel notification, so one
                    // update raises two.
                    Description = string.Empty;
                    if (!string.IsNullOrEmpty(model.Description))
                        Description = model.Description;
                    else
                        Description = model.Name;
                }
            }
        }

        /// <summary>
        ///     <see cref="Bellero.DomainLayer.Models.ScreenDesign.PanelTreeModel" />
        ///     のアンマネージ リソースの解放を行います。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は <c>true</c>。それ以外の場合は <c>false</c>。</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes only children that implement IDisposable, and does so before clearing,
                // so each is released while still in the collection; other children are just
                // removed.
                foreach (var item in Children.OfType<System.IDisposable>())
                {
                    item.Dispose();
                }

                Children.Clear();
            }
        }

        /// <summary>
        /// ツリー表示情報より設定する。
        /// </summary>
        /// <param name="data">
        /// ツリー表示情報
        /// </param>
        public void SetTreeDictionary(IDictionary<string, object> data)
        {
            object panelId;
            // A missing PanelID key leaves the value null, which becomes an empty string, and
            // int.Parse then throws FormatException. A stored 42, either as a number or as the
            // string "42", parses to 42 under the invariant culture.
            data.TryGetValue("PanelID", out panelId);
            var idString = panelId?.ToString() ?? string.Empty;
            PanelId = int.Parse(idString, System.Globalization.CultureInfo.InvariantCulture);

            object name;
            // PanelName is kept as it is when the Name key is absent, while a present null value
            // becomes an empty string.
            if (data.TryGetValue("Name", out name))
            {
                PanelName = name?.ToString() ?? string.Empty;
            }

            // Description is always reset first, so an absent or null Description entry clears any
            // earlier text; the panelId local is reused here to hold that entry.
            Description = string.Empty;
            if (data.ContainsKey("Description"))
            {
                data.TryGetValue("Description", out panelId);
                if (panelId != null)
                    Description = panelId.ToString();
            }
        }

        /// <summary>
        /// ツリー表示情報を取得する
        /// </summary>
        /// <returns>
        /// ツリー表示情報
        /// </returns>
        public IDictionary<string, object> GetTreeDictionary()
        {
            // Produces the keys SetTreeDictionary reads (PanelID, Name and Description), plus
            // Folder, fixed to false for panels, and Type, which SetTreeDictionary does not read
            // back.
            return
                new Dictionary<string, object> 
                {
                     { "Folder", false },
                     { "PanelID", PanelId },
                     { "Description", Description },
                     { "Type", this.Type },
                     { "Name", this.PanelName }
                };
        }

        /// <summary>
        ///     表示の更新
        /// </summary>
        public void UpdateDisplayLabel()
        {
            OnPropertyChanged(nameof(DisplayLabel));
        }

        /// <summary>
        /// 要素をドラグ可能か否か
        /// </summary>
        public bool DragAllowed
        {
            get
            {
                // Allowed for Screen and for the three item types whose numeric values follow it,
                // so the result depends on the enum's declared order.
                ScreenDesignItemType type = CommonHelper.Parse(this.Type);
                return type >= ScreenDesignItemType.Screen && type <= ScreenDesignItemType.Screen + 3;
            }
        }

        /// <summary>
        /// 要素をドロップ可能か否かのフラグ
        /// </summary>
        public bool DropAllowed
        {
            get
            {
                // Every panel accepts drops, whatever its type.
                return true;
            }
        }
    }
}
