/*
 * Holds expression bindings. ExpressionBinding builds its source from the "Source" entry of its
 * data and reports the fallback value's data as its Data. ExpressionBindingImp creates these
 * bindings and records each one. SynchronizeAll then synchronizes the recorded bindings, and every
 * TargetChangedEvent re-runs undefined-property validation on their sources. InvocationExpression
 * only carries an expression's text, name and parameter count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
	internal class InvocationExpression : IInvocationExpression
	{
		public string Expression { get; set; }
		public string Name { get; set; }
		public int ParameterCount { get; set; }
	}

	/// <summary>表達式(Expression)聯動模型</summary>
	[Serializable]
	internal sealed class ExpressionBinding : Binding, IBinding
	{

		////================================================================================
		////==================== 自訂區域 ====================
		////================================================================================


		#region Auth.Custom 自訂

		private static readonly IList<IProperty> children = new List<IProperty>();

		#endregion



		////================================================================================
		////==================== 屬性 / Index ====================
		////================================================================================

		#region IBinding

		/// <summary>取得綁定類型(final)</summary>
		public override string Type { get; } = "Expression";
		/// <summary>取得是否為繼承/綁定值; 表示此PropertyValue值為繼承/綁定值</summary>
		public bool IsBindingValue { get; } = true;

		/// <summary>取得子屬性</summary>
		public IEnumerable<IProperty> Children { get; } = ExpressionBinding.children;

		#endregion

		#region IBindingSource

		/// <summary>
		/// Delegates to the source set in the constructor.
		/// </summary>
		public string ElementName => this.Source.ElementName;

		#endregion

		#region IDataSource

		/// <summary>
		/// Assignments are ignored. Data always reflects FallbackValue, so changing the fallback
		/// value is the only way to change it.
		/// </summary>
		public object Data {
			get => this.FallbackData;
			set { }
		}
		/// <summary>
		/// Yields null when FallbackValue is not an IValueContainer.
		/// </summary>
		private object FallbackData => (this.FallbackValue as IValueContainer)?.Data ?? null;

		#endregion



		////================================================================================
		////==================== 建構函式 / ... ====================
		////================================================================================


		/// <summary>建構函式</summary>
		/// <param name="data"></param>
		public ExpressionBinding(IDictionary<string, object> data)
		{
			this.DataSource = data;
			IDictionary<string, object> source = null;
			// A missing "Source" entry leaves source null, and that null is passed to
			// ExpressionBindingSource. data itself must not be null.
			data.TryGetValue("Source", out source);
			this.Source = new ExpressionBindingSource(source);
		}


		/// <summary>事件; 已變更值</summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;





		////================================================================================
		////==================== Public區域 ====================
		////================================================================================

		#region Public

		#region IPropertyValue

		/// <summary>複製目前的實體</summary>
		public new IPropertyValue Clone()
		{
			// The clone is built from the same DataSource reference, then CloneProperties copies
			// the remaining binding properties onto it.
			IBinding clone = new ExpressionBinding(this.DataSource);
			this.CloneProperties(ref clone);
			return clone;
		}

		#endregion


		#region ISerialize

		/// <summary>取得儲存時需要的資訊Dictionary</summary>
		public override IDictionary<string, object> GetSaveDictionary()
		{
			// The saved form nests everything under "Value" with Type "Binding". "Source" is null
			// when the source is not an IDictionarySerializer.
			return new Dictionary<string, object> {
				{ "Value", new Dictionary<string, object> {
					{"Type", "Binding"},
					{"BindingType", this.Type},
					{"Source", (this.Source as IDictionarySerializer)?.GetSaveDictionary()},
					{"FallbackValue", (this.FallbackValue as IValueContainer)?.Data},
				} },
			};
		}

		#endregion

		#region IBinding

		/// <summary>執行同步化</summary>
		public override void Synchronize()
		{
			this.Source?.Synchronize();
		}

		#endregion

		#endregion

	}


	/// <summary>聯動;表達式實作</summary>
	[Serializable]
	internal sealed class ExpressionBindingImp : IBindingImp
	{
		/// <summary>
		/// Holds every binding returned by Create until Clear. Sources made by CreateBindingSource
		/// are not recorded.
		/// </summary>
		private List<IBinding> ExpressionList;

		/// <summary>建構</summary>
		public ExpressionBindingImp(IServiceEventHandler eventHandler)
		{
			this.ExpressionList = new List<IBinding>();
			if (eventHandler != null) {
				// The handler captures this instance, so each target change revalidates every
				// recorded binding's source.
				eventHandler.Subscribe<Interface.EventHandlers.TargetChangedEvent>(x => {
					this.UpdateUndefinedProperty();
				});
			}
		}

		/// <summary>清空</summary>
		public void Clear() => this.ExpressionList.Clear();

		/// <summary>建立聯動物件</summary>
		/// <param name="data">資料</param>
		public IBinding Create(IDictionary<string, object> data)
		{
			var expression = new ExpressionBinding(data);
			(this.ExpressionList).Add(expression);
			return expression;
		}
		public IBindingSource CreateBindingSource(IDictionary<string, object> data)
		{
			return new ExpressionBindingSource(data);
		}

		/// <summary>同步化</summary>
		public void SynchronizeAll()
		{
			// Runs over the list directly, so calling Create from within a synchronization throws
			// InvalidOperationException.
			foreach(var expression in this.ExpressionList) {
				expression.Synchronize();
			}
		}

		private void UpdateUndefinedProperty()
		{
			// Sources that are not ExpressionBindingSource are skipped by the conditional cast.
			foreach (var exp in ExpressionList) {
				(exp.Source as ExpressionBindingSource)?.ValidateUndefinedProperty();
			}
		}
	}

}
