/*
 * Represents one named property in a screen-design property tree, whose content is an
 * IPropertyValue that may be a plain value, a list, a brush or a data binding. The Value setter is
 * the central path: it unhooks handlers from the old value, stores the new one, wires a binding's
 * target, SourceUpdated handler and fallback, disposes a replaced binding, hooks the new value and
 * raises change notices. Change notices from the value are raised again with this property's name
 * as a prefix, and errors from list and brush values are passed on through NotifyError. Children,
 * validation targets and the save dictionary are all read from the current value, so they change
 * whenever Value does.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.Properties
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Helpers.Extensions;

    using Bellero.SharedInterfaces.Defines;
    using Bellero.SharedInterfaces.Events;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// プロパティを提供するクラスです。
    /// </summary>
    [Serializable]
    public class Property
        : IValidatedProperty, IProperty, INotifyPropertyChanged, IDictionarySerializer, IUpdateRelativeProperty, IBindableProperty
        , IBindableBaseProperty, IValidate, IWatermarkForProperty, IDisposable, IPropertyExt, ISortableProperty
    {
        /// <summary>
        /// プロパティオブジェクトを取得する関数です。
        /// </summary>
        private Func<IPropertyObject> _getPropertyObjectFunc;

        /// <summary>
        /// 破棄済みフラグ。
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// <see cref="DefaultWatermark"/>を保持します。
        /// </summary>
        private object defaultWatermark;

        /// <summary>
        /// <see cref="IsDefault"/>を保持します。
        /// </summary>
        private bool isDefault;

        /// <summary>
        /// <see cref="Value"/>を保持します。
        /// </summary>
        private IPropertyValue propValue;

        /// <summary>
        /// <see cref="ValidationRule"/>を保持します。
        /// </summary>
        private IValidationRule rule;

        /// <summary>
        /// <see cref="Watermark"/>を保持します。
        /// </summary>
        private object watermark;
        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="_name">プロパティの名前。</param>
        public Property(string _name)
        {
            // The constructor leaves Sortable false and Type and Value null, so Children is empty
            // until a value is assigned.
            this.Name = _name;
            this.isDefault = false;
            this.Hidden = false;
            this.Bindable = Bindable.None;
        }
        /// <summary>
        /// デフォルト更新通知イベント。
        /// </summary>
        public event EventHandler<PropertyValueChangedEventArgs> DefaultUpdate;

        /// <summary>
        /// エラー通知イベント。
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<ErrorIdentifierArgs> NotifyError;

        /// <summary>
        /// プロパティの変更通知イベント。
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 関連プロパティ変更通知イベント。
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChangedForRelativeProperty;
        /// <summary>
        /// プロパティがバインド可能か設定値returnするインターフェース
        /// </summary>
        public Bindable Bindable {
            get;
            set;
        }

        /// <summary>
        /// バインドを取得します。
        /// </summary>
        public IBinding Binding
        {
            // Non-null only while the current value is an IBinding; IsDataBound depends on this.
            get { return this.propValue as IBinding; }
        }
        /// <summary>
        /// プロパティのバインド更新時に「対象アプリケション」へ反映するための新規プロパティを作成する関数。
        /// </summary>
        public Func<IProperty, IPropertyValue, IProperty> CheckAndClone { get; set; }
        /// <summary>
        /// プロパティを使用できるかを判定する関数を取得または設定します。
        /// </summary>
        public Func<bool> CheckEnable { get; set; }
        /// <summary>
        /// 子プロパティのリストを取得します。
        /// </summary>
        public IEnumerable<IProperty> Children
        {
            get
            {
                // With no value there are no children, so an empty list is returned rather than
                // null, and callers can enumerate without a check.
                if (this.propValue == null)
                {
                    IEnumerable<IProperty> properties = new List<IProperty>();
                    return properties;
                }

                return this.propValue.Children;
            }
        }

        /// <summary>
        /// デフォルトのウォーターマークを取得します。
        /// </summary>
        public object DefaultWatermark 
        {
            get { return this.defaultWatermark; }
        }
        /// <summary>
        /// 最初に見つかったエラーレベルを取得します。
        /// </summary>
        public ErrorLevels FirstErrorLevel
        {
            // Always UnConfigured; nothing in this class computes a level from its errors.
            get { return ErrorLevels.UnConfigured; }
        }
        /// <summary>
        /// プロパティオブジェクトを取得します。
        /// </summary>
        public Func<IPropertyObject> GetPropertyObject
        {
            get
            {
                // When nothing is set, a function returning null is handed out, so callers such as
                // AddError can invoke it without a null check.
                if (this._getPropertyObjectFunc != null)
                {
                    return this._getPropertyObjectFunc;
                }
                else
                {
                    return () =>
                        {
                            return null;
                        };
                }
            }
            set
            {
                this._getPropertyObjectFunc = value;
                // A list value gets the same function so that it and this property resolve the
                // same property object; the Value setter does the same when a list is assigned
                // later.
                if (this.Value is IListProperty l)
                {
                    l.GetPropertyObject = value;
                }
            }
        }
        /// <summary>
        /// 非表示フラグを取得します。
        /// </summary>
        public bool Hidden { get; set; }
        /// <summary>
        /// このプロパティがデータバインドされているかを取得します。
        /// </summary>
        public bool IsDataBound
        {
            get { return this.Binding != null; }
        }
        /// <summary>
        /// デフォルトを設定します。
        /// </summary>
        /// <remarks>デフォルトの場合は、UI設定でデフォルト値を設定します。</remarks>
        public bool IsDefault
        {
            get { return this.isDefault; }
            set { this.isDefault = value; }
        }
        /// <summary>
        /// プロパティの名前を取得します。
        /// </summary>
        public string Name
        {
            get;
            private set;
        }
        /// <summary>
        /// プロパティの親を取得または設定します。
        /// </summary>
        public IProperty Parent { get; set; }
        /// <summary>
        /// ユーザーによるソート操作に利用可能か否を取得または設定します。
        /// </summary>
        public bool Sortable { get; set; }
        /// <summary>
        /// プロパティの型を取得または設定します。
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 再帰処理で走査するプロパティ。
        /// </summary>
        public IEnumerable<IValidate> ValidateTargets
        {
            // Only children that implement IValidate take part in recursive validation.
            get { return this.Children.OfType<IValidate>(); }
        }
        /// <summary>
        /// バリデーションルールを取得または設定します。
        /// </summary>
        public IValidationRule ValidationRule
        {
            get
            {
                return this.rule;
            }
            set
            {
                this.rule = value;
            }
        }
        /// <summary>
        /// 値を取得または設定します。
        /// </summary>
        public IPropertyValue Value
        {
            get
            {
                return this.propValue;
            }

            set
            {
                // IsSame treats two nulls as equal and null against non-null as different;
                // otherwise the old value's own IsSame decides, so assigning an equivalent value
                // raises no events.
                if (!IsSame(this.propValue, value))
                {
                    // Any real change of value ends the default state.
                    this.isDefault = false;

                    if (this.propValue is INotifyPropertyChanged o0)
                    {
                        o0.PropertyChanged -= this.OnPropertyValueChanged;
                    }

                    IPropertyValue oldValue = this.propValue;
                    if (this.propValue is IBinding)
                    {
                        // Replacing a binding raises NotifyError at UnConfigured level with the
                        // raise flag false, before the binding is disposed further down.
                        this.AddError(new ErrorIdentifier(ErrorLevels.UnConfigured, string.Empty), false);
                    }

                    if (this.propValue is IListProperty l1)
                    {
                        l1.NotifyError -= this.List_NotifyError;
                    }

                    if (this.propValue is IBrushValue b1)
                    {
                        b1.NotifyError -= this.List_NotifyError;
                    }


                    this.propValue = value;
                    // Bind runs before the old binding is disposed, because FallbackValue may read
                    // that old binding's fallback; reversing the order would read from a disposed
                    // binding.
                    this.Bind(oldValue, this.propValue);


                    if (oldValue is IBinding b2)
                    {
                        // The replaced binding loses its SourceUpdated handler and is disposed
                        // here; the property owns any binding it holds.
                        this.UnsubscribeBindingEvents(ref b2);
                    }

                    if (this.propValue is INotifyPropertyChanged o)
                    {
                        o.PropertyChanged += this.OnPropertyValueChanged;
                    }

                    if (this.propValue is IListProperty l)
                    {
                        l.NotifyError += this.List_NotifyError;
                        // Gives the new list the same property-object function this property uses.
                        l.GetPropertyObject = this.GetPropertyObject;
                    }

                    if (this.propValue is IBrushValue b)
                    {
                        // Removing before adding keeps a single subscription even if this handler
                        // was already attached to the brush.
                        b.NotifyError -= this.List_NotifyError;
                        b.NotifyError += this.List_NotifyError;
                    }
                    // Listeners get the replaced value as the old value, for example the binding
                    // just disposed when a binding is cleared.
                    this.NotifyPropertyChanged("Value", oldValue);
                }
            }
        }
        /// <summary>
        /// 関連プロパティを通知する時にWatchします。
        /// GetUpdatedPropertyは、更新プロパティ分通知が来るので、Watchプロパティを抽出して、通知する。
        /// </summary>
        public IPropertyCollection WatchProperties { get; set; }
        /// <summary>
        /// ウォーターマークを取得または設定します。
        /// </summary>
        public object Watermark
        {
            get { return this.watermark; }

            set
            {
                if (this.watermark != value)
                {
                    // While the property is in its default state, the watermark set is also
                    // recorded as DefaultWatermark; outside that state only Watermark changes.
                    if (this.isDefault)
                    {
                        this.defaultWatermark = value;
                    }

                    this.watermark = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Watermark"));
                }

            }
        }
        /// <summary>
        /// 子プロパティを追加します。
        /// </summary>
        /// <param name="item">子プロパティ。</param>
        public void Add(IProperty item)
        {
            // The child's parent is set before the value stores it, so the value sees a child
            // already linked to this property.
            item.Parent = this;
            this.propValue.Add(item);
        }
        /// <summary>
        /// エラーを追加します。
        /// </summary>
        /// <param name="errorIdentifier">エラー識別子。</param>
        public void AddError(ErrorIdentifier errorIdentifier)
        {
            this.AddError(errorIdentifier, true);
        }
        /// <summary>
        /// エラーを追加します。
        /// </summary>
        /// <param name="propertyName">プロパティ名。</param>
        /// <param name="feedbackItems">フィードバックの集まり。</param>
        public void AddError(string propertyName, IEnumerable<IFeedbackItem> feedbackItems)
        {
            // Feedback is passed on only when it names this property, and only to a property
            // object that implements IValidate; otherwise it is ignored.
            if (this.Name == propertyName)
            {
                (this.GetPropertyObject() as IValidate)?.AddError(propertyName, feedbackItems);
            }
        }
        /// <summary>
        /// データバインディングを解除します。
        /// </summary>
        public void ClearBinding()
        {
            if (this.propValue is IBinding binding)
            {
                // Drops the binding and restores its fallback through the Value setter, so handlers,
                // disposal and change notices are handled there.
                this.Value = binding.FallbackValue;
            }
        }
        /// <summary>
        /// 現在のインスタンスの複製を作成します。
        /// </summary>
        /// <returns>このインスタンスのコピー。</returns>
        public IProperty Clone()
        {
            // Initializer assignments run in order: setting Value clears isDefault, so IsDefault
            // must come after it to copy the original flag. Parent is copied but the clone is not
            // added to that parent, and CheckEnable, ValidationRule, Watermark, WatchProperties,
            // the property-object function and event handlers are not copied.
            Property cloned = new Property(this.Name)
            {
                Parent = this.Parent,
                Type = this.Type,
                Hidden = this.Hidden,
                Sortable = this.Sortable,
                Bindable = this.Bindable,
                Value = Equals(this.Value, null) ? null : this.Value.Clone(),
                IsDefault = this.IsDefault,
                CheckAndClone = this.CheckAndClone,
            };

            var additionalDict = this.GetAdditionalProperties();
            if (additionalDict != null)
            {
                cloned.AddOrUpdateAdditionalPropertyRange(additionalDict);
            }

            // Children come from the cloned value, so they may still point at the original as
            // parent. A child whose parent's name parses as an integer, such as "0", sits under an
            // intermediate item node; that node is moved under the clone instead of the child.
            if (cloned.Children != null && cloned.Children.Any())
            {
                int ignore;

                foreach (IProperty cloneChild in cloned.Children)
                {
                    if ((cloneChild.Parent != null) && int.TryParse(cloneChild.Parent.Name, out ignore))
                    {
                        cloneChild.Parent.Parent = cloned;
                    }
                    else
                    {
                        cloneChild.Parent = cloned;
                    }
                }
            }

            return cloned;
        }
        /// <summary>
        /// 破棄します。
        /// </summary>
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを 'Dispose(bool disposing)' メソッドに記述します
            this.Dispose(true);
        }
        /// <summary>
        /// エラーの集まりを取得します。
        /// </summary>
        /// <returns>エラーの集まり。</returns>
        public IEnumerable<IFeedbackItem> GetErrors()
        {
            var feedback = new List<IFeedbackItem>();
            // Errors come only from validatable children, each contributing its own GetErrors
            // result; with no value the list is empty.
            foreach (var childValidate in this.ValidateTargets)
            {
                feedback.AddRange(childValidate.GetErrors());
            }

            return feedback;
        }
        /// <summary>
        /// 保存するのに必要な情報をまとめたディクショナリを取得します。
        /// </summary>
        /// <returns>保存に必要な情報。</returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            // Name and FullName are always written; Type, Bindable and Hidden only when they
            // differ from their defaults, so a loader must treat missing keys as defaults.
            var dict = new Dictionary<string, object>();
            dict.Add("Name", this.Name);

            var fullName = this.GetFullName();
            dict.Add("FullName", fullName);

            if (!string.IsNullOrEmpty(this.Type))
            {
                dict.Add("Type", this.Type);
            }

            if (this.Bindable != Bindable.None)
            {
                dict.Add("Bindable", this.Bindable);
            }

            if (this.Hidden)
            {
                dict.Add("Hidden", this.Hidden);
            }

            // A value that serializes itself has its keys merged at the same level as Name and
            // Type; ToDictionary throws ArgumentException if the value's dictionary repeats a key
            // already present, such as "Name".
            if (this.Value is IDictionarySerializer serializer)
            {
                var innerDict = serializer.GetSaveDictionary();
                if (innerDict != null)
                {
                    // マージ
                    dict = dict.Concat(innerDict).ToDictionary(x => x.Key, x => x.Value);
                }
            }
            else
            {
                // Any other value, including null, is stored as the object itself under "Value".
                dict.Add("Value", this.Value);
            }

            return dict;
        }
        /// <summary>
        /// デフォルト更新通知イベントを発生させます。
        /// </summary>
        /// <param name="newProperty">新規プロパティ。</param>
        public void RaiseDefaultUpdateEvent(IProperty newProperty)
        {
            // Carries this property's name together with the replacement property supplied by the
            // caller.
            this.DefaultUpdate?.Invoke(this, new PropertyValueChangedEventArgs(this.Name, newProperty));
        }
        /// <summary>
        /// 相対プロパティ変更通知イベントを発生させます。
        /// </summary>
        public void RaisePropertyChangedForRelativeProperty()
        {
            this.PropertyChangedForRelativeProperty?.Invoke(this, new PropertyChangedEventArgs(this.Name));
        }
        /// <summary>
        /// データバインディングを作成します。
        /// </summary>
        /// <param name="binding">作成に必要な情報。</param>
        public void SetBinding(IBinding binding)
        {
            // Routed through the Value setter so that Bind sets the target, subscribes
            // SourceUpdated and fills the fallback.
            this.Value = binding;
        }
        /// <summary>
        /// データバインディングをプロパティ値へ反映または更新します。
        /// </summary>
        /// <param name="accessor">データバインディング対象のプロパティオブジェクト群を読み書きするサービスクラス。</param>
        /// <param name="root">データバインディング対象アプリケーションが保持するプロパティオブジェクト</param>
        public void Synchronize(ITargetService accessor, IPropertyObject root)
        {
            // Has an effect only when the value is a binding; otherwise nothing happens.
            if (this.propValue is IBinding b)
            {
                b.Synchronize();
            }
        }
        /// <summary>
        /// このプロパティの文字列表現を返します。
        /// </summary>
        /// <returns>文字列表現を返します。</returns>
        public override string ToString()
        {
            return this.Name;
        }
        /// <summary>
        /// データバインディングの更新を通知します。
        /// </summary>
        public void UpdateSource()
        {
            // Reports Value as changed with no old value; this runs when a bound source updates.
            this.NotifyPropertyChanged("Value", null);
        }

        /// <summary>
        /// 破棄時にクリーンアップ作業を呼び出します。
        /// </summary>
        /// <param name="disposing">破棄状態。</param>
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue guards against running the cleanup twice.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Raises NotifyError with UnConfigured level and the raise flag true, while
                    // handlers are still attached.
                    this.AddError(new ErrorIdentifier(ErrorLevels.UnConfigured, "Dispose"));
                    if (this.propValue is INotifyPropertyChanged o)
                    {
                        o.PropertyChanged -= this.OnPropertyValueChanged;
                    }

                    if (this.propValue is IListProperty l)
                    {
                        l.NotifyError -= this.List_NotifyError;
                    }

                    (this.propValue as IDisposable)?.Dispose();
                    // The value is disposed and dropped, so Children is empty from here on.
                    this.propValue = null;

                    foreach (var child in this.Children)
                    {
                        (child as IDisposable)?.Dispose();
                    }

                    this._getPropertyObjectFunc = null;
                }

                this.disposedValue = true;
            }
        }
        /// <summary>
        /// 引数に指定されたオブジェクトが同じかどうか比較します。
        /// </summary>
        /// <param name="x">比較1。</param>
        /// <param name="y">比較2。</param>
        /// <returns>同じインスタンスであるか。</returns>
        private static bool IsSame(IPropertyValue x, IPropertyValue y)
        {
            // Null handling is done here because the instance IsSame method cannot be called on a
            // null old value.
            if (x == null)
            {
                if (y == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return x.IsSame(y);
        }
        /// <summary>
        /// エラーを追加します。
        /// </summary>
        /// <param name="errorIdentifier">エラー識別子。</param>
        /// <param name="raiseError">エラー通知フラグ。</param>
        private void AddError(ErrorIdentifier errorIdentifier, bool raiseError)
        {
            // The flag travels inside ErrorIdentifierArgs; with no subscribers nothing is raised.
            if (this.NotifyError != null)
            {
                this.NotifyError(this, new ErrorIdentifierArgs(errorIdentifier, raiseError));
            }
        }
        /// <summary>
        /// バインドを更新します。
        /// </summary>
        /// <param name="oldValue">更新前の値。</param>
        /// <param name="newValue">更新後の値。</param>
        private void Bind(IPropertyValue oldValue, IPropertyValue newValue)
        {
            // Only bindings need wiring; plain, list and brush values return here.
            if (!(newValue is IBinding newBind))
            {
                return;
            }

            // Links the binding to this property before it is subscribed and given a fallback.
            newBind.SetTargetProperty(this, true);
            this.SubscribeBindingEvents(newBind);
            newBind.FallbackValue = this.FallbackValue(oldValue, newBind);
        }

        /// <summary>
        /// フォールバックバリューを取得します。
        /// </summary>
        /// <param name="oldValue">古い値。</param>
        /// <param name="newBind">新しいバインド先。</param>
        /// <returns>融通措置の値を返します。</returns>
        private IPropertyValue FallbackValue(IPropertyValue oldValue, IBinding newBind)
        {
            // A fallback already set on the binding wins. Otherwise the old value is used, or the
            // old binding's fallback if the old value was a binding, so chained bindings keep the
            // last plain value: value A, then binding B1 gives B1 a fallback of A, then binding B2
            // gives B2 a fallback of A, and ClearBinding restores A.
            if (newBind.FallbackValue != null)
            {
                return newBind.FallbackValue;
            }

            IPropertyValue ret = oldValue;
            if (oldValue is IBinding binding)
            {
                ret = binding.FallbackValue;
            }

            return ret;
        }
        /// <summary>
        /// バインドされているオブジェクトのエラー拡散。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">エラー拡散引数。</param>
        private void List_NotifyError(object sender, ErrorIdentifierArgs e)
        {
            // The original sender is kept, so listeners see which list or brush reported the
            // error.
            this.NotifyError?.Invoke(sender, e);
        }

        /// <summary>
        /// 変更を通知するイベントを発生させます。
        /// </summary>
        /// <param name="info">名前。</param>
        /// <param name="oldValue">古い値。</param>
        private void NotifyPropertyChanged(string info, object oldValue = null)
        {
            if (this.PropertyChanged != null)
            {
                // ActualPropertyName carries this property's name along with the changed member
                // name, here usually "Value".
                PropertyChangedWithNameEventArgs e = new
                                                         PropertyChangedWithNameEventArgs(info, oldValue)
                {
                    ActualPropertyName = this.Name,
                };
                this.PropertyChanged(this, e);
            }

            if (this.PropertyChangedForRelativeProperty != null)
            {
                // Every change notice is also sent on the relative-property event, named after
                // this property.
                this.PropertyChangedForRelativeProperty(this, new PropertyChangedEventArgs(this.Name));
            }
        }

        /// <summary>
        /// 変更を通知するイベントを発生させます。
        /// </summary>
        /// <param name="e">変更を通知するイベント引数。</param>
        /// <param name="oldVlaue">古い値。</param>
        private void NotifyPropertyChanged(PropertyChangedEventArgs e, object oldVlaue = null)
        {
            if (this.PropertyChanged != null)
            {
                var n = new PropertyChangedWithNameEventArgs(e.PropertyName, oldVlaue);
                if (e is PropertyChangedWithNameEventArgs v)
                {
                    // Builds a dotted path: a property "Font" whose value reports
                    // ActualPropertyName "Size" raises "Font.Size"; arguments without a name give
                    // just "Font".
                    n.ActualPropertyName = this.Name + "." + v.ActualPropertyName;
                }
                else
                {
                    n.ActualPropertyName = this.Name;
                }

                this.PropertyChanged(this, n);
            }

            if (this.PropertyChangedForRelativeProperty != null)
            {
                this.PropertyChangedForRelativeProperty(this, new PropertyChangedEventArgs(this.Name));
            }
        }
        /// <summary>
        /// データのソース更新時。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">変更を通知するイベント引数。</param>
        private void OnBindableSourceUpdated(object sender, EventArgs e)
        {
            this.UpdateSource();
        }
        /// <summary>
        /// 現在の値（Value）を更新したときのイベント。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">変更を通知するイベント引数。</param>
        private void OnPropertyValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // The old value is passed on only when the value's event carries one.
            object oldValue = null;
            if (e is PropertyChangedWithValueEventArgs et)
            {
                oldValue = et.OldValue;
            }

            this.NotifyPropertyChanged(e, oldValue);
            // Listeners get two notices per value change: the prefixed one from this property,
            // then the value's original arguments with the value as sender.
            this.PropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// データバインディングにイベントハンドラを登録します。
        /// </summary>
        /// <param name="binding">バインド先。</param>
        private void SubscribeBindingEvents(IBinding binding)
        {
            if (binding != null)
            {
                // Only SourceUpdated is handled; it makes this property report its Value as
                // changed.
                binding.SourceUpdated += this.OnBindableSourceUpdated;
            }
        }

        /// <summary>
        /// データバインディングからイベントハンドラを登録解除します。
        /// </summary>
        /// <param name="binding">データバインディング対象のプロパティ。</param>
        private void UnsubscribeBindingEvents(ref IBinding binding)
        {
            if (binding != null)
            {
                // イベント ハンドラーの登録解除
                binding.SourceUpdated -= this.OnBindableSourceUpdated;
                // The caller's reference is cleared after disposal, so the disposed binding is not
                // used again through it.
                binding.Dispose();
                binding = null;
            }
        }

    }
}
