/*
 * Binds an alarm link to the alarm service's operation-log group, identified in the stored value
 * by "Name" and an "Expression" entry. Saved data carries -1 in "Expression" in place of the group
 * id. On synchronization, -1 is resolved by a case-insensitive, current-culture name match and
 * then replaced with the live GroupId. Any other number is matched against GroupId directly.
 * Synchronize resolves the object first, then the property, and always runs undefined validation.
 * GetSaveDictionary turns a resolved id back into -1, so Clone and saving always carry the marker.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.Binding.Alarm
{
	/// <summary>電報警聯動來源; 操作紀錄群組(OperationLogGroup)</summary>
	[Serializable]
	internal sealed class OperationLogBindingSource : AlarmBindingSource,
		IOperationLogBindingSource
	{

		////================================================================================
		////==================== 屬性 / Index ====================
		////================================================================================

		#region IBindingSource

		//PropertyElementBindingSource (物件.屬性)
		/// <summary>取得元件名稱; 顯示於GUI</summary>
		public override string ElementName =>
			this.SourceObject != null && this.SourceProperty != null
				? FormattableString.Invariant($"{this.SourceObject.Name}.{GraphicObjectBindingHelper.FullNameOf(this.SourceProperty)}")
				: "[undefined]" + (this.SourceValue.ContainsKey("Name") ? this.SourceValue["Name"] : string.Empty) + "." + (this.SourceValue.ContainsKey("Property")
																	&& this.SourceValue["Property"] is Dictionary<string, object> property
																		? property["Name"].ToString() : string.Empty);

		#endregion



		////================================================================================
		////==================== 建構函式 / ... ====================
		////================================================================================


		/// <summary>建構函式; 電報警聯動來源; Empty</summary>
		/// <param name="data">存檔讀入的值, 若無法讀取則為Empty</param>
		/// <param name="alarmType">電報警類型</param>
		public OperationLogBindingSource(IDictionary<string, object> data, AlarmBindObjectType alarmType)
			: base(alarmType)
		{
			// A null input becomes an empty dictionary. The ElementName fallback shows an empty
			// name when the "Name" entry is absent.
			this.SetSourceValue(data ?? new Dictionary<string, object>(), false);
		}





		////================================================================================
		////==================== Public區域 ====================
		////================================================================================

		#region Public

		#region IBindingSource

		// == 外用方法(public) ==

		/// <summary>複製目前的實體</summary>
		public override IBindingSource Clone() => new OperationLogBindingSource(this.GetSaveDictionary(), this.AlarmBindType);

		// == 內用方法(public) ==

		/// <summary>取得儲存時需要的資訊Dictionary</summary>
		public override IDictionary<string, object> GetSaveDictionary()
		{
			// Unlike the all-alarms source, the save data starts from the source value itself
			// rather than from base.GetSaveDictionary.
			var saveDictionary = this.SourceValue.ToDictionary();
			//為了共用相同的值，所以不方便使用Expression存放OperationLogGroup的OID，改存-1來做識別
			int log = 0;
			// For example, "Expression" = "5" parses to 5 and is rewritten to -1. A value of -1 or
			// a non-numeric text is left unchanged.
			if (saveDictionary.ContainsKey("Expression") && int.TryParse(saveDictionary["Expression"].ToString(), out log) && log != -1)
			{
                // The marker is stored as an int, but reads go through ToString, so both int and
                // string forms parse.
                saveDictionary["Expression"] = -1;
            }
            if (!saveDictionary.ContainsKey("AlarmBindObjectType")) {
				saveDictionary.Add("AlarmBindObjectType", AlarmBindObjectType.OperationLog.ToString());
			}

			return saveDictionary;
		}

		/// <summary>執行同步化</summary>
		public override void Synchronize()
		{
			this.SynchronizeSourceObject();
			this.SynchronizeSourceProperty();
			this.UndefinedValidation(this.SourceObject, this.SourceProperty);
		}

		/// <summary>同步化來源; 屬性物件</summary>
		/// <returns></returns>
		public IPropertyObject SynchronizeSourceObject()
		{
			// log stays 0 when "Expression" is absent, and TryParse also yields 0 for unparsable
			// text. Either way the id-match branch is taken instead of the name match.
			int log = 0;
			IOperationLog operationLogGroup = null;

			if (this.SourceValue != null && this.SourceValue.Count > 0) {
				//為了相容於舊檔，會存OperationLogGruop的oid
				if(SourceValue.ContainsKey("Expression"))
				{
					int.TryParse(this.SourceValue["Expression"].ToString(),out log);
                }
                //被改成-1后可以通過將目前的OperationLogGroup Oid塞入BindingSource 來共用OperationLogGroup
                if (log == -1)
                {
                    // With the -1 marker, the group is accepted only if its Name equals the stored
                    // "Name", ignoring case under the current culture.
                    if (BindingSource.TargetService != null && BindingSource.TargetService?.AlarmService != null && BindingSource.TargetService.AlarmService.OperationLogGroup != null && BindingSource.TargetService.AlarmService.OperationLogGroup.Name.Equals(this.SourceValue["Name"].ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        operationLogGroup = BindingSource.TargetService?.AlarmService?.OperationLogGroup;
                    }
					if (operationLogGroup != null) {
						// The live GroupId is written back into the source value, for example -1
						// becomes 5. Later syncs then take the id branch, and saving turns it back
						// into -1.
						Dictionary<string, object> dictionary = this.SourceValue.ToDictionary();
						dictionary["Expression"] = operationLogGroup.GroupId;
						this.SetSourceValue(dictionary);
					}
                }
				else if (BindingSource.TargetService != null && BindingSource.TargetService?.AlarmService != null && BindingSource.TargetService.AlarmService.OperationLogGroup != null)
                {
                    // The stored id is converted with the invariant culture, for example "5" or 5
                    // matches a GroupId of 5.
                    if (BindingSource.TargetService.AlarmService.OperationLogGroup.GroupId.Equals(Convert.ToInt32(this.SourceValue["Expression"], System.Globalization.CultureInfo.InvariantCulture))) {
						operationLogGroup = BindingSource.TargetService?.AlarmService?.OperationLogGroup;
					}
				}
				// No match clears both object and property, so ElementName falls back to the
				// "[undefined]" label.
				if (operationLogGroup == null) {
					this.SourceObject = null;
					this.SourceProperty = null;
				}
				else {
					this.SourceObject = operationLogGroup;
				}
			}
			// With an empty source value, nothing is resolved and the previous SourceObject is
			// returned.
			return this.SourceObject;
		}

		/// <summary>同步化來源; 屬性</summary>
		public void SynchronizeSourceProperty()
		{
			var propertyData = BindingHelper.PropertyDataFrom(this.SourceValue.ToDictionary()) as IDictionary<string, object>;
			// Property lookup only runs once an object is resolved. Otherwise SourceProperty keeps
			// its previous value.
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


		#region InnerClass

		#endregion
	}
}
