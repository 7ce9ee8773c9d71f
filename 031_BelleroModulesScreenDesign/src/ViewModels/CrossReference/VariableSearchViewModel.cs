/*
 * Searches a project's scripts for references to a variable definition, using the same pattern as
 * the other cross-reference searches. A search command is gated on IsEnabledSearch and the
 * parent's searching state. Results are replaced in CompleteSearch, and a double-click stream asks
 * the parent to jump. Script matching is handed to each script node's parser with the current
 * searchId. Project creation and variable add and remove events all call UpdateVariables, and a
 * project closing clears results and resets the input.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Notification;
using Bellero.Modules.ScreenDesign.Services;
using Bellero.Modules.ScreenDesign.ViewModels.TOA;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.ScreenDesign.ViewModels.CrossReference
{
	/// <summary>
	/// 変数定義テーブル検索画面のビューモデル
	/// </summary>
	public sealed class VariableSearchViewModel : AbstractSearchViewModel
	{
		public VariableSearchViewModel(CrossReferenceViewModel parent, IEventAggregator eventAggregator)
			: base(parent, eventAggregator)
		{
			// CanSearch is only re-queried when UpdateSearchCommand runs, and IsEnabledSearch
			// starts false, so the command starts disabled.
			SearchCommand = new DelegateCommand<object>(Search, CanSearch);
			IsEnabledSearch = false;

			Name = "Variables";
			ReferenceViewModels = new ObservableCollection<ReferenceItemViewModel>();
			SelectedResult = null;
			searchId = 0;
			// Writing the fields directly skips the property setters' side effects during
			// construction.
			searchTarget = string.Empty;
			SourceCandidates = AutoCompleteCandidateHelper.EmptyList;
			filter = string.Empty;

			EventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(
				e =>
				{
					Clear();

					// Results are cleared and the input reset on project close, and setting Filter
					// to empty calls UpdateVariables only if the filter had been changed.
					searchId = -1;
					SearchTarget = string.Empty;
					IsEnabledSearch = false;

					Filter = string.Empty;

					UpdateSearchCommand();
				});

			// ProjectCreatedEvent, VariableAddedEvent and VariableRemovedEvent all route to
			// UpdateVariables.
			EventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(
				_ =>
				{
					UpdateVariables();
				});



			// The variable events are subscribed only if ExternalAccessor is present when the
			// constructor runs, and it is not checked again later.
			if (ExternalAccessor != null)
			{
				ExternalAccessor.VariableService.EventHandler.Subscribe<VariableAddedEvent>(
					_ =>
					{
						UpdateVariables();
					});

				ExternalAccessor.VariableService.EventHandler.Subscribe<VariableRemovedEvent>(
					_ =>
					{
						UpdateVariables();
					});
			}

			// Fed by OnDataGridMouseLeftUp; each item pairs the click time with the result
			// selected at that moment.
			subject = new Subject<Tuple<DateTime, ReferenceItemViewModel>>();

			// Each click is paired with the one before it, and a pair jumps only when both clicks
			// are on the same result less than 700 ms apart. An odd click does not shift the pairing.
			subject.Buffer(2, 1)
				.Where((IList<Tuple<DateTime, ReferenceItemViewModel>> x) => x.Count == 2 && ReferenceEquals(x[0].Item2, x[1].Item2) && x[1].Item1 - x[0].Item1 < TimeSpan.FromMilliseconds(700.0))
				.ObserveOn(SynchronizationContext.Current)
				.Subscribe((IList<Tuple<DateTime, ReferenceItemViewModel>> _) =>
				{
					// Two quick clicks with no selection also pass the filter, because both items
					// are null, so the parent's CanJump decides. The jump runs on the
					// SynchronizationContext captured at construction.
					if (parentViewModel.CanJump(null))
					{
						parentViewModel.Jump(null);
					}
				});
		}

		/// <summary>
		/// フィルタ
		/// </summary>
		public string Filter
		{
			get
			{
				return filter;
			}
			set
			{
				if (SetProperty(ref filter, value))
				{
					UpdateVariables();
				}
			}
		}

		/// <summary>
		/// 対象入力変更可否
		/// </summary>
		public bool IsEnabledSearch
		{
			get
			{
				return isEnabledSearch;
			}
			set
			{
				SetProperty(ref isEnabledSearch, value);
			}
		}

		/// <summary>
		/// 検索結果
		/// </summary>
		public ObservableCollection<ReferenceItemViewModel> ReferenceViewModels
		{
			get;
			private set;
		}

		/// <summary>
		/// 検索実行コマンド
		/// </summary>
		public DelegateCommand<object> SearchCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 検索対象(変数定義名)
		/// </summary>
		public string SearchTarget
		{
			get
			{
				return searchTarget;
			}
			set
			{
				if (SetProperty(ref searchTarget, value))
				{
					UpdateSourceCandidates();
				}
			}
		}

		/// <summary>
		/// 選択された検索結果
		/// </summary>
		public ReferenceItemViewModel SelectedResult
		{
			get
			{
				return selectedResult;
			}
			set
			{
				// Selecting the same row again is not a change, so it neither updates JumpTo nor
				// re-queries the parent's JumpCommand.
				if (SetProperty(ref selectedResult, value))
				{
					JumpTo = selectedResult;

					parentViewModel.JumpCommand.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// 入力候補リスト
		/// </summary>
		public IEnumerable<object> SourceCandidates
		{
			get;
			private set;
		}

		/// <summary>
		/// 表示内容を初期化する。
		/// </summary>
		public override void Clear()
		{
			// Only the results are cleared; the filter and the search target are kept.
			ReferenceViewModels.Clear();
			OnPropertyChanged(() => ReferenceViewModels);
		}

		/// <summary>
		/// DataGridでダブルクリックされたときに呼ぶメソッド
		/// </summary>
		public void OnDataGridMouseLeftUp()
		{
			// This only records the click. For example, two clicks on the same row 300 ms apart
			// jump, and 900 ms apart they do not.
			subject.OnNext(new Tuple<DateTime, ReferenceItemViewModel>(DateTime.Now, SelectedResult));
		}

		/// <summary>
		/// 検索ボタンによるコマンドの実行可否判定を更新する
		/// </summary>
		public override void UpdateSearchCommand()
		{
			SearchCommand.RaiseCanExecuteChanged();
		}

		protected override void CheckBinding(ConcurrentBag<ReferenceItemViewModel> viewModels, IPropertyObject propertyObject, IProperty property, DomainLayer.Interface.Models.Binding.IBinding binding, int search_id, int panelId)
		{
		}
		/// <summary>
		/// Matching is handed to the parser attached to the node, which is given the variable id in
		/// search_id.
		/// </summary>
		protected override IEnumerable<string> CheckScripts(ScriptNode scriptNode, int search_id)
		{
			return scriptNode.Parser.GetRefStrings(scriptNode, search_id);
		}

		protected override void CompleteSearch(IEnumerable<ReferenceItemViewModel> result)
		{
			// The collection instance is replaced, so the explicit notification is what lets
			// bindings see it.
			ReferenceViewModels = result.ToObservableCollection();
			OnPropertyChanged(() => ReferenceViewModels);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(true);

			if (disposing)
			{
				subject.Dispose();
			}
		}

		/// <summary>
		/// 検索実行コマンドの実行可否判定
		/// </summary>
		/// <param name="arg">ダミー</param>
		/// <returns>実行可能かどうか</returns>
		private bool CanSearch(object arg)
		{
			// Search is offered only while the parent runs no search and IsEnabledSearch is set.
			return !parentViewModel.IsSearching && IsEnabledSearch;
		}

		/// <summary>
		/// 検索
		/// </summary>
		/// <param name="obj">ダミー</param>
		private void Search(object obj)
		{
			// Any running search is cancelled first, and without a CrossReferenceNotification the
			// method stops before touching the results.
			parentViewModel.CancelSearch();

			var crossReferenceNotification = parentViewModel.Notification as CrossReferenceNotification;
			if (crossReferenceNotification == null)
			{
				return;
			}

			if (crossReferenceNotification.CancelAction == null)
			{
				crossReferenceNotification.CancelAction = parentViewModel.CancelSearch;
			}

			var viewModels = new ConcurrentBag<ReferenceItemViewModel>();

			ReferenceViewModels.Clear();
			OnPropertyChanged(() => ReferenceViewModels);

			// The asynchronous search uses the current searchId, and the finished results arrive
			// through CompleteSearch.
			StartSearchAsync(viewModels, searchId);
		}

		private void UpdateSourceCandidates()
		{
		}

		private void UpdateVariables(string selectedVariableName = null)
		{
		}

		private string filter;
		private bool isEnabledSearch;
		private int searchId;
		private string searchTarget;
		private ReferenceItemViewModel selectedResult;
		private Subject<Tuple<DateTime, ReferenceItemViewModel>> subject;
	}
}
