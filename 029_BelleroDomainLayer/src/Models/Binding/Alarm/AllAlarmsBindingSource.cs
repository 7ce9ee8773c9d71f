/*
 * Binds an alarm link to the single all-alarms configuration from the alarm service and accepts
 * only the property named "LogCount". Synchronize resolves the source object from
 * BindingSource.TargetService, then looks up the property by matching the stored property data
 * against that object's properties. It then clears or records the undefined-property validation on
 * the target. ElementName builds the GUI label from the resolved property when there is one, and
 * otherwise from the stored "Property" data, adding an "[undefined]" prefix when the name is not
 * supported. GetSaveDictionary tags the data with the Alarm bind type, which Clone feeds back into
 * a new instance.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.Binding.Alarm
{
	/// <summary>電報警聯動來源; 所有警報(Alarm)</summary>
	[Serializable]
	internal sealed class AllAlarmsBindingSource :
		AlarmBindingSource,
		IAllAlarmsBindingSource
	{

		////================================================================================
		////==================== 自訂區域 ====================
		////================================================================================


		#region Auth.Custom 自訂

		private readonly List<string> _allAlarmsSupportedProperties;

		#endregion



		////================================================================================
		////==================== 屬性 / Index ====================
		////================================================================================

		#region IBindingSource

		//PropertyElementBindingSource (物件.屬性)
		/// <summary>取得元件名稱; 顯示於GUI</summary>
		public override string ElementName
		{
			// When both object and property are resolved, the label uses the fixed prefix "Alarm"
			// rather than the object's own name.
			get {
				if (this.SourceObject != null && this.SourceProperty != null) {
					return FormattableString.Invariant($"{"Alarm"}.{GraphicObjectBindingHelper.FullNameOf(this.SourceProperty)}");
				}

				string name = string.Empty;
				// The name is read from the nested "Property" entry of the stored value, for
				// example {"Property": {"Name": "LogCount"}}.
				if (this.SourceValue.TryGetValue("Property", out IDictionary<string, object> propData) && propData != null) {
					propData.TryGetValue("Name", out name);
				}

				// A supported name is shown as defined even if the object is unresolved, for
				// example when the alarm service is not loaded: "Alarm.LogCount".
				if (this.IsAlarmPropertyValid()) {
					return FormattableString.Invariant($"{"Alarm"}.{name}");
				}

				// Nested property data uses the helper's element name, and a flat entry uses its
				// plain name, giving for example "[undefined]Alarm.Foo".
				var sourceName = propData != null && propData.ContainsKey("Property")
					? GraphicObjectBindingHelper.GetSourceElementName(propData.ToReadOnlyDictionary())
					: name;
				return "[undefined]Alarm." + sourceName;
			}
		}

		#endregion



		////================================================================================
		////==================== 建構函式 / ... ====================
		////================================================================================


		/// <summary>建構函式; 電報警聯動來源; Empty</summary>
		/// <param name="data">存檔讀入的值, 若無法讀取則為Empty</param>
		/// <param name="alarmType">電報警類型</param>
		public AllAlarmsBindingSource(IDictionary<string, object> data, AlarmBindObjectType alarmType)
			: base(alarmType)
		{
			this.SetSourceValue(data ?? new Dictionary<string, object>(), false);
			// The supported-name list is read by IsAlarmPropertyValid, and so by both ElementName
			// and Synchronize.
			this._allAlarmsSupportedProperties = new List<string> { "LogCount" };
		}





		////================================================================================
		////==================== Public區域 ====================
		////================================================================================

		#region Public

		#region IBindingSource

		// == 外用方法(public) ==

		/// <summary>複製目前的實體</summary>
		public override IBindingSource Clone() => new AllAlarmsBindingSource(this.GetSaveDictionary(), this.AlarmBindType);

		// == 內用方法(public) ==

		public string GetPropertyName() => NameFrom(
			BindingHelper.PropertyDataFrom(this.SourceValue.ToDictionary()) as IDictionary<string, object>);

		/// <summary>取得儲存時需要的資訊Dictionary</summary>
		public override IDictionary<string, object> GetSaveDictionary()
		{
			// The type key is added only when the base dictionary lacks it, so a type the base
			// already wrote is kept.
			var saveDictionary = base.GetSaveDictionary();
			if (!saveDictionary.ContainsKey("AlarmBindObjectType")) {
				saveDictionary.Add("AlarmBindObjectType", AlarmBindObjectType.Alarm.ToString());
			}

			return saveDictionary;
		}

		/// <summary>
		/// Validity depends only on the stored name, not on whether a source object was found.
		/// List.Contains compares ordinally and is case-sensitive, so "logcount" fails. A missing
		/// name yields an empty string, which also fails.
		/// </summary>
		public bool IsAlarmPropertyValid()
		{
			var name = NameFrom(BindingHelper.PropertyDataFrom(this.SourceValue.ToDictionary()) as IDictionary<string, object>);
			return this._allAlarmsSupportedProperties.Contains(name);
		}

		/// <summary>執行同步化</summary>
		public override void Synchronize()
		{
			// The object must be resolved first, because the property lookup searches
			// SourceObject.Properties and is skipped while it is null.
			this.SynchronizeSourceObject();
			this.SynchronizeSourceProperty();

			if (this.IsAlarmPropertyValid()) {
				this.ClearUndefinedValidationError();
			} else {
				this.UndefinedValidation(this.SourceObject, this.SourceProperty);
			}
		}

		/// <summary>同步化來源; 屬性物件</summary>
		/// <returns></returns>
		public IPropertyObject SynchronizeSourceObject()
		{
			IAllAlarm allAlarm = null;
			// With an empty source value, the current SourceObject is left as it is and returned
			// unchanged.
			if (this.SourceValue != null && this.SourceValue.Count > 0) {
				if (BindingSource.TargetService?.AlarmService != null) {
					allAlarm = BindingSource.TargetService.AlarmService.AllAlarmConfig;
				}

				// A missing service or configuration clears both object and property, so no stale
				// property outlives its object.
				if (allAlarm == null) {
					this.SourceObject = null;
					this.SourceProperty = null;
				}
				else {
					this.SourceObject = allAlarm;
				}
			}
			return this.SourceObject;
		}

		/// <summary>同步化來源; 屬性</summary>
		public void SynchronizeSourceProperty()
		{
			var propertyData = BindingHelper.PropertyDataFrom(this.SourceValue.ToDictionary()) as IDictionary<string, object>;
			// When there is no object or no property data, SourceProperty keeps its previous
			// value.
			if (this.SourceObject != null && propertyData != null) {
				this.SourceProperty = BindingHelper.Find(this.SourceObject.Properties, propertyData);
			}
		}

		#endregion

		#endregion



		////================================================================================
		////==================== 保護區 ====================
		////================================================================================


		#region Protected

		#endregion




		////================================================================================
		////==================== 私有區域 ====================
		////================================================================================

		#region Private

		#endregion

		private static string NameFrom(IDictionary<string, object> data)
		{
			// Returns an empty string for absent data or a missing "Name" entry, which never
			// matches a supported property.
			if (data == null) return string.Empty;

			if (!data.TryGetValue("Name", out string name)) return string.Empty;

			return name;
		}

		private void ClearUndefinedValidationError()
		{
			// The error under the undefined message key is cleared at None level, as the other
			// binding sources clear it, so a valid property is left with no undefined error.
			if (this.TargetProperty is IBindableProperty targetBindProperty) {
				targetBindProperty.AddError(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_UNDEFINED", this.TargetProperty.Name));
			}
		}

		#region InnerClass

		#endregion
	}
}
