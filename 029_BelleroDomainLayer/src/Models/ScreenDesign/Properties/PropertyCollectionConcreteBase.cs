/*
 * Base for property collections that find or build properties on demand. GetUpdatedProperty passes
 * the name to the overridable GetPropertyFromContent, which returns null in this base, so a
 * derived class overrides it to look up or create properties. Derived classes must also handle
 * theme-change scripts and can raise RelativePropertyUpdatedEvent through the protected helper.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.Properties
{
    using System;

    using Bellero.SharedInterfaces.Events;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// プロパティコレクションを提供する基底クラスです。
    /// プロパティコレクション立ち上げちにプロパティを生成する場合,本クラスを継承して実装してください。
    /// </summary>
    public abstract class PropertyCollectionConcreteBase
        : PropertyCollection, IPropertyCollectionConcrete
    {
        /// <summary>
        /// テーマ変更時に利用される動的コードを設定します。
        /// </summary>
        /// <param name="script">動的コード。</param>
        public abstract void SetScriptOnThemeChange(object script);

        /// <summary>
        /// 指定した名前のプロパティを返します。<br />
        /// このメソッドが提供する実装では、このクラスに存在しないプロパティは新規に作成され、このクラスに保持されます。<br />
        /// 個別にプロパティを生成するように派生クラスで実装した場合、必要に応じてこのメソッドも合わせて派生クラスで実装してください。
        /// </summary>
        /// <param name="propertyName">プロパティの名前。</param>
        /// <returns>プロパティを返します。</returns>
        public IProperty GetUpdatedProperty(string propertyName)
        {
            // Returns null for every name unless GetPropertyFromContent is overridden.
            return this.GetPropertyFromContent(propertyName);
        }
        /// <summary>
        /// 相対プロパティ更新時に発生するイベント。
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<RelativePropertyUpdatedEventArgs> RelativePropertyUpdatedEvent;

        /// <summary>
        /// プロパティオブジェクトからプロパティを検索または生成する。
        /// </summary>
        /// <param name="name">プロパティ名。</param>
        /// <returns>プロパティ。</returns>
        protected virtual IProperty GetPropertyFromContent(string name)
        {
            // Default for collections that create no properties on demand.
            return null;
        }
        /// <summary>
        /// 相対プロパティ更新イベントを発生させます。
        /// </summary>
        /// <param name="eventArgs">イベント引数。</param>
        protected void RaiseRelativePropertyUpdatedEvent(RelativePropertyUpdatedEventArgs eventArgs)
        {
            // Nothing is raised when no handler is attached; the collection itself is the sender.
            this.RelativePropertyUpdatedEvent?.Invoke(
                this,
                eventArgs);
        }
    }
}
