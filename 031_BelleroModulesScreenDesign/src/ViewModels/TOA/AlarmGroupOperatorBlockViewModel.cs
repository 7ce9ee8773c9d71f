/*
 * Exposes an alarm-group action block's chosen condition and its set/reset hide-flag value for
 * binding. Each value is read from and written to the AlarmGroupOperatorToken returned by GetModel
 * on each access. The lists of choices come from static members of the token type. Token property
 * changes are turned into view-model notifications so that dependent properties refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	/// <summary>
	/// AlarmGroupのプロパティをトリガにしてアラーム一覧のアラーム表示・非表示/Set/Resetが変化する際の何もしないアクションブロックビューモデル
	/// </summary>
	public sealed class AlarmGroupOperatorBlockViewModel : AlarmGroupSelectActionBlockViewModel
	{
		public AlarmGroupOperatorBlockViewModel(AbstractToken token) : base(token)
		{

		}

		/// <summary>
		/// 利用可能な条件の列挙
		/// </summary>
		public IEnumerable<AlarmConditionTypes> Conditions { get { return AlarmGroupOperatorToken.Conditions; } }

		/// <summary>
		/// アーカイブフラグのセット/リセットが選択されているか
		/// </summary>
		public bool IsSetHideFlagSelected
		{
			// This is derived on every read, so it depends on a notification raised when the
			// token's SelectedCondition changes.
			get { return SelectedCondition == AlarmConditionTypes.SetHideFlag; }
		}

		/// <summary>
		/// 選択されている条件
		/// </summary>
		public AlarmConditionTypes SelectedCondition
		{
			get { return Model.SelectedCondition; }
			set { Model.SelectedCondition = value; }
		}

		/// <summary>
		/// 選択したセット/リセットの値
		/// </summary>
		public AlarmSetHideFlagType SelectedSetHideFlagType
		{
			get { return Model.SelectedSetHideFlagType; }
			set { Model.SelectedSetHideFlagType = value; }
		}

		/// <summary>
		/// アラームのセット/リセットの列挙
		/// </summary>
		public IEnumerable<AlarmSetHideFlagType> SetHideFlags { get { return AlarmGroupOperatorToken.SetHideFlags; } }

		/// <summary>
		/// The token is fetched again on each access rather than cached, so the view model always
		/// reflects the current model.
		/// </summary>
		private AlarmGroupOperatorToken Model { get { return GetModel<AlarmGroupOperatorToken>(); } }

		protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
		{
			// Only these two token properties are forwarded here. A new condition refreshes
			// IsSetHideFlagSelected, and a new object name refreshes ObjectNames.
			if (e.PropertyName == "SelectedCondition")
			{
				OnPropertyChanged("IsSetHideFlagSelected");
			}
			else if (e.PropertyName == "SelectedObjectName")
			{
				OnPropertyChanged(() => ObjectNames);
			}
		}
	}
}
