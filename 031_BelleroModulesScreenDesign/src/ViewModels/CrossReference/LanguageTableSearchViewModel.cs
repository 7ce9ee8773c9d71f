/*
 * Searches a project's scripts for references to one entry of the multi-language text table. It
 * keeps a filtered copy of the indexed texts from the multi-language manager. Typed text becomes
 * auto-complete candidates and a numeric text index, and the base class's asynchronous search then
 * runs with that index. Event-aggregator events rebuild the table, or reset everything when a
 * project closes. Results are replaced in CompleteSearch, selecting a result sets the jump target,
 * and two quick clicks on the same row ask the parent to jump. ReferenceItemViewModel is a plain
 * holder for one result row.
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
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services.Multilanguage;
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
	/// 言語テーブル検索画面のビューモデル
	/// </summary>
	public sealed class LanguageTableSearchViewModel : AbstractSearchViewModel
	{
		public LanguageTableSearchViewModel(CrossReferenceViewModel parent, IEventAggregator eventAggregator)
			: base(parent, eventAggregator)
		{
			// CanSearch is only re-queried when UpdateSearchCommand raises CanExecuteChanged, so
			// any change to IsEnabledSearch or to the parent's searching state must be followed by
			// that call.
			SearchCommand = new DelegateCommand<object>(Search, CanSearch);
			IsEnabledSearch = false;

			Name = "Language Table";
			ReferenceViewModels = new ObservableCollection<ReferenceItemViewModel>();
			SelectedResult = null;
			searchId = 0;
			// These are written to the fields rather than the properties, which skips the setters'
			// side effects; the SearchTarget setter would otherwise run UpdateSourceCandidates
			// before TextTable has been built.
			searchTarget = string.Empty;
			SourceCandidates = AutoCompleteCandidateHelper.EmptyList;
			filter = string.Empty;

			EventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(
				e =>
				{
					Clear();

					// If SearchTarget was non-empty, its setter runs UpdateSourceCandidates, which
					// overwrites this -1 with 0; if it was already empty, searchId stays -1.
					searchId = -1;
					SearchTarget = string.Empty;
					IsEnabledSearch = false;

					// Resetting the filter reloads the table unfiltered, but only if the filter
					// had been changed.
					Filter = string.Empty;

					UpdateSearchCommand();
				});

			// Each of these three events rebuilds TextTable from the multi-language manager using
			// the current filter.
			EventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(
				_ =>
				{
					UpdateTextTable();
				});
			EventAggregator.GetEvent<RegionIDChangedEvent>().Subscribe(
				_ =>
				{
					UpdateTextTable();
				});
			EventAggregator.GetEvent<TextTableChangedEvent>().Subscribe(
				_ =>
				{
					UpdateTextTable();
				});

			// Fed by OnDataGridMouseLeftUp; each item pairs the click time with the result
			// selected at that moment.
			subject = new Subject<Tuple<DateTime, ReferenceItemViewModel>>();

			// Each click is paired with the one before it, so a jump fires when two clicks in a row
			// hit the same result within 700 ms, and a stray single click does not shift the
			// pairing.
			subject.Buffer(2, 1)
				.Where((IList<Tuple<DateTime, ReferenceItemViewModel>> x) => x.Count == 2 && ReferenceEquals(x[0].Item2, x[1].Item2) && x[1].Item1 - x[0].Item1 < TimeSpan.FromMilliseconds(700.0))
				.ObserveOn(SynchronizationContext.Current)
				.Subscribe((IList<Tuple<DateTime, ReferenceItemViewModel>> _) =>
				{
					// Two quick clicks with no selection also pass the filter, because both items
					// are null, so the parent's CanJump decides. SynchronizationContext.Current
					// was captured when the constructor ran, so the jump runs on that context.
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
				// SetProperty reports true only on a real change, so setting the same filter again
				// does not reload the table.
				if (SetProperty(ref filter, value))
				{
					UpdateTextTable();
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
		/// 検索対象(テキスト)
		/// </summary>
		public string SearchTarget
		{
			get
			{
				return searchTarget;
			}
			set
			{
				// Only a real change re-runs the candidate and index calculation.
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
				if (SetProperty(ref selectedResult, value))
				{
					// JumpTo is the base class's jump target, and the parent's JumpCommand is
					// re-queried so its enabled state follows the selection.
					JumpTo = selectedResult;

					parentViewModel.JumpCommand.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// 選択された多言語テキスト
		/// </summary>
		public IIndexedText SelectedText
		{
			get
			{
				return selectedText;
			}
			set
			{
				// A null selection updates the field but leaves SearchTarget and searchId alone.
				// The order matters: assigning SearchTarget runs UpdateSourceCandidates, which
				// derives searchId from an exact match, and the next line then overwrites it with
				// this item's Index.
				if (SetProperty(ref selectedText, value) && SelectedText != null)
				{
					SearchTarget = selectedText.Text;

					searchId = selectedText.Index;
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
		/// 言語テーブル
		/// </summary>
		public ObservableCollection<IIndexedText> TextTable
		{
			get
			{
				return textTable;
			}
			private set
			{
				SetProperty(ref textTable, value);
			}
		}

		/// <summary>
		/// 表示内容を初期化する。
		/// </summary>
		public override void Clear()
		{
			// The table and the results are emptied in place, and the explicit notification
			// re-announces ReferenceViewModels to bindings.
			TextTable.Clear();
			ReferenceViewModels.Clear();
			OnPropertyChanged(() => ReferenceViewModels);
		}

		/// <summary>
		/// DataGridでダブルクリックされたときに呼ぶメソッド
		/// </summary>
		public void OnDataGridMouseLeftUp()
		{
			// This only records the click, and the pairing pipeline from the constructor decides
			// on a jump. For example, two clicks on the same row at 0 ms and 450 ms jump, but
			// clicks at 0 ms and 800 ms do not.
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

		protected override IEnumerable<string> CheckScripts(ScriptNode scriptNode, int search_id)
		{
			int argumentValue;
			// The script tree is flattened and searched for an invocation node with exactly two
			// children. The first child's text must end with ".GetText", ignoring case, and the
			// second must parse as an invariant-culture integer equal to search_id. For example,
			// children rendering as "Txt.GetText" and "12" match search_id 12.
			if (
				scriptNode.Flatten().Any(
					x =>
						x.Type == "InvocationExpression" && x.Children.Count == 2 && x.Children.First().ToString().EndsWith(".GetText", StringComparison.OrdinalIgnoreCase)
							&& int.TryParse(x.Children.Last().ToString(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out argumentValue)
							&& argumentValue.Equals(search_id)
					)
				)
			{
				// A match gives an empty list, and no match gives a one-element list holding an
				// empty string.
				return new List<string>();
			}

			return new List<string> { string.Empty };
		}

		protected override void CompleteSearch(IEnumerable<ReferenceItemViewModel> result)
		{
			// The collection instance is replaced rather than filled, and the auto-property setter
			// raises nothing, so the explicit notification is what lets bindings see the new
			// collection.
			ReferenceViewModels = result.ToObservableCollection();
			OnPropertyChanged(() => ReferenceViewModels);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(true);

			if (disposing)
			{
				// The click subject is owned by this instance and released only on an explicit
				// dispose.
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
			// Search is offered only while the parent runs no search and a text index has been
			// resolved.
			return !parentViewModel.IsSearching && IsEnabledSearch;
		}

		/// <summary>
		/// 検索
		/// </summary>
		/// <param name="obj">ダミー</param>
		private void Search(object obj)
		{
			// Any running search is cancelled before a new one starts.
			parentViewModel.CancelSearch();

			// Without a CrossReferenceNotification the method returns before clearing results or
			// starting anything.
			var crossReferenceNotification = parentViewModel.Notification as CrossReferenceNotification;
			if (crossReferenceNotification == null)
			{
				return;
			}

			// The cancel action is installed once and then kept for later searches.
			if (crossReferenceNotification.CancelAction == null)
			{
				crossReferenceNotification.CancelAction = parentViewModel.CancelSearch;
			}

			// The bag collects matches from the concurrent search, and the finished results come
			// back through CompleteSearch.
			var viewModels = new ConcurrentBag<ReferenceItemViewModel>();

			ReferenceViewModels.Clear();
			OnPropertyChanged(() => ReferenceViewModels);

			StartSearchAsync(viewModels, searchId);
		}

		/// <summary>
		/// 入力候補リストを更新
		/// </summary>
		private void UpdateSourceCandidates()
		{
			// The exact match uses ordinal, case-sensitive equality, unlike the case-insensitive
			// prefix match for candidates below. Assigning SelectedText copies the item's Index
			// into searchId.
			var matchingText = TextTable.FirstOrDefault(x => x.Text == SearchTarget);
			if (matchingText != null)
			{
				SelectedText = matchingText;
			}

			// An empty target resets the index and the candidates and disables search.
			if (SearchTarget.Equals(string.Empty))
			{
				searchId = 0;
				SourceCandidates = AutoCompleteCandidateHelper.EmptyList;

				IsEnabledSearch = false;
				UpdateSearchCommand();
				return;
			}
			else
			{
				// Candidates are the texts that start with the target, ignoring case; for example,
				// "st" against "Start", "Stop" and "Reset" gives "Start" and "Stop". The query is
				// deferred, so it is evaluated whenever the view enumerates it.
				var ids = TextTable.Select(x => x.Text);
				SourceCandidates = ids
					.Where(x => x.StartsWith(SearchTarget, StringComparison.OrdinalIgnoreCase));

				// The id is the table index of the exact text in the current filtered table.
				// A target not present gives 0, which disables search.
				var index = matchingText != null ? matchingText.Index : 0;
				searchId = index > 0 ? index : 0;
				// With "st" no text is equal, so searchId is 0 and search stays off. Typing "Stop"
				// exactly, where its Index is 5, gives searchId 5 and enables search.
				IsEnabledSearch = searchId > 0;
				UpdateSearchCommand();
			}

			OnPropertyChanged(() => SourceCandidates);
		}

		/// <summary>
		/// 検索フィルタ指定時の言語テーブルを更新
		/// </summary>
		private void UpdateTextTable()
		{
			// Each call refetches the full list and keeps the texts that contain the filter
			// anywhere, comparing upper-invariant forms. An empty filter keeps every text, and
			// assigning the result raises TextTable's change notification.
			TextTable = (ExternalAccessor.MultiLanguageManager.GetIndexedTextList()).Where(x => x.Text.ToUpperInvariant().Contains(Filter.ToUpperInvariant())).ToObservableCollection();
		}

		private string filter;
		private bool isEnabledSearch;
		private int searchId;
		private string searchTarget;
		private ReferenceItemViewModel selectedResult;
		private IIndexedText selectedText;
		private Subject<Tuple<DateTime, ReferenceItemViewModel>> subject;
		private ObservableCollection<IIndexedText> textTable;
	}

	/// <summary>
	/// 検索参照結果表示データクラス
	/// </summary>
	public class ReferenceItemViewModel
	{
		/// <summary>
		/// 参照発見場所の詳細
		/// </summary>
		public string Detail
		{
			get { return detail; }
			set { detail = value; }
		}

		/// <summary>
		/// 参照発見場所
		/// </summary>
		public string Location
		{
			get { return location; }
			set { location = value; }
		}

		/// <summary>
		/// パネルID
		/// </summary>
		public int PanelId
		{
			get { return panelId; }
			set { panelId = value; }
		}

		/// <summary>
		/// 編集器の種別
		/// </summary>
		public string ScreenDesignItemType
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// 参照発見対象のプロパティオブジェクト
		/// </summary>
		public IPropertyObject TargetObject
		{
			get { return targetObject; }
			set { targetObject = value; }
		}

		/// <summary>
		/// 参照発見対象の座標
		/// </summary>
		public Tuple<double, double> TargetPosition
		{
			get { return targetPosition; }
			set { targetPosition = value; }
		}

		/// <summary>
		/// 参照発見対象のプロパティオブジェクトの種別
		/// </summary>
		public string Type
		{
			get { return type; }
			set { type = value; }
		}

		private string detail;
		private string location;
		private int panelId;
		private IPropertyObject targetObject;
		private Tuple<double, double> targetPosition;
		private string type;
	}
}
