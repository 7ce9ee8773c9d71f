/*
 * Acts as the root view model of a screen. It wraps an IScreen model and keeps the child graphic
 * view models in GraphicObjectViewModels. Drawing, geometry changes, Align, Distribute,
 * IsScriptEnabled and Background are passed on to the first child. Per-property indicator reads
 * and writes and the arrange step call functions in the model's script table, found by a name
 * built from the property. The constructor that takes a model subscribes to the model's property
 * and collection changes: property names are re-raised as this view model's own notifications, and
 * a reset disposes all children. Dispose releases those subscriptions, and pasted or copied
 * objects are renamed against the names already on the screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Interfaces.ViewModels;
using BRASANO.MiviTia.Models;
using BRASANO.MiviTia.Models.MouseBehavior;
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.GalbeNor.ViewModels;

namespace BRASANO.GalbeNor.ViewModels
{
	/// <summary>
	/// Implements IDictionarySerializer through GetSaveDictionary, which returns the model's own
	/// save dictionary.
	/// </summary>
	public sealed class ScreenViewModel : BindableBase, IScreenViewModel, IDictionarySerializer
	{
		#region Field

		/// <summary>
		/// Created empty by the parameterless constructor, which every constructor runs; replacing
		/// it through GraphicObjectViewModels raises a change notification via SetProperty.
		/// </summary>
		private ObservableCollection<IGraphicObjectViewModel> _children;
		/// <summary>
		/// Assigned only by the constructor that takes a model; Model and Screen both return it,
		/// and AttachHandlers subscribes to it.
		/// </summary>
		private IScreen _model;
		/// <summary>
		/// Receives the undo commands pushed by the generic SetIndicatorValue; like _model, it is
		/// assigned only by the two-argument constructor.
		/// </summary>
		private readonly IUndoRedoGroup undoRedoGroup;
		/// <summary>
		/// Holds the two model subscriptions made by AttachHandlers; it is null before they are
		/// attached and after DetachHandlers.
		/// </summary>
		private CompositeDisposable handlers;

		private bool isHidden;
		private bool isLocked;
		private bool isMovable;
		private bool isRemovable;

		#endregion

		#region DesignMode

		public bool VisibleDesignPaint { get; set; } = true;

		#endregion

		#region IGraphicObject

		public int ActualHeight { get; set; }

		public int ActualWidth { get; set; }

		public IHandlerViewModel AdditionalHandler => null;

		public IDictionary<int, System.Drawing.Point> AdditionalLocations => new Dictionary<int, System.Drawing.Point>();

		public Brush Background
		{
			get
			{
				// Reads the "Fill" property of the first child; with no child the result is null.
				return (GraphicObjectViewModels?.FirstOrDefault()?.Model?.Properties["Fill"] as IBrush)?.ForeBrush;
			}
		}

		/// <summary>
		/// Desired sizes, Properties, AdjustBy and GetObjectAt throw for a screen instead of
		/// returning a value, so callers must not send these requests to it.
		/// </summary>
		public int DesiredHeight
		{
			get => throw new InvalidOperationException("must not be called.");
			set => throw new InvalidOperationException("must not be called.");
		}

		public int DesiredWidth
		{
			get => throw new InvalidOperationException("must not be called.");
			set => throw new InvalidOperationException("must not be called.");
		}

		public ObservableCollection<IGraphicObjectViewModel> GraphicObjectViewModels
		{
			get { return _children; }
			set { SetProperty(ref _children, value); }
		}

		public bool IsCollapsed => false;

		public bool IsContainer => true;

		public bool IsDragCopy { get; set; }

		public bool IsGroupObject => false;

		public bool IsHidden
		{
			get { return isHidden; }
			set { SetProperty(ref isHidden, value); }
		}

		public bool IsLocked
		{
			get { return isLocked; }
			set { SetProperty(ref isLocked, value); }
		}

		public bool IsMovable
		{
			get { return isMovable; }
			set { SetProperty(ref isMovable, value); }
		}

		public bool IsArrangeLayoutContainer => false;

		public bool IsRemovable
		{
			get { return isRemovable; }
			set { SetProperty(ref isRemovable, value); }
		}

		public bool IsScalableContainer => false;

		public bool IsUpdatingRelativeProperty { get; set; }

		public IPropertyObject Model => _model;

		public IGraphicObjectViewModel MovingObject { get; set; }

		public int MovingObjectIndex { get; set; }

		public bool NeedTestMoveHandle => false;

		public bool NeedTestMoveTo => false;

		public IGraphicObjectViewModel Parent { get; set; }

		public IPropertyCollection Properties => throw new InvalidOperationException("must not be called.");

		public IScreen Screen => _model;

		/// <summary>
		/// Reads the script object from the model; assignments are ignored, so the script can only
		/// change through the model.
		/// </summary>
		public object Script
		{
			get
			{
				return Model.Script;
			}
			set { }
		}

		public string Theme => null;

		public int x { get; set; }

		public int y { get; set; }
		
		/// <summary>
		/// 追加ハンドルを追加する
		/// </summary>
		/// <param name="point">追加ハンドルの座標（左上座標を表す 0,0 が左上）</param>
		/// <param name="handlePath">ハンドルパス情報</param>
		/// <param name="state">オペレーションのステート</param>
		/// <param name="advancedEditManager">AdvancedEditExecutorクラスのインスタンス</param>
		public void AddAdditionalHandle(Point point, IHandlePath handlePath, IMouseBehaviorStateParameter state, IAdvancedEditManager advancedEditManager, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }

		public void AddCollectionChanged() { }

		public void AdjustBy(IPropertyObject obj, int positionX, int positionY)
		{
			throw new InvalidOperationException("must not be called.");
		}

		public void AdjustPastedObjectsPosition(IEnumerable<IPropertyObject> pastedObjects) { }

		public IList<PlacementTransition> Align(AlignMode mode, IEnumerable<IGraphicObjectViewModel> targets)
		{
			if (GraphicObjectViewModels == null || GraphicObjectViewModels.Count == 0) { return null; }
			return GraphicObjectViewModels[0].Align(mode, targets);
		}

		public void ApplyMoveHandle(IPropertyObject obj, object functions, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }

		public void ApplyMoveTo(IPropertyObject obj, object functions, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }

		/// <summary>
		/// Stores the position. Then, only when there is at least one child and the script table
		/// defines arrangeObject, it calls that function with this view model and the first child;
		/// otherwise nothing else happens.
		/// </summary>
		public void Arrange(int positionX, int positionY, int width, int height, IGraphicObjectViewModel child = null)
		{
			x = positionX;
			y = positionY;

			if (GraphicObjectViewModels?.Any() == true)
			{
				var script = Script as IScriptTable;
				if (script == null || !script.ContainsKey("arrangeObject"))
				{
					return;
				}
				var firstChild = GraphicObjectViewModels[0];
				script.Invoke("arrangeObject", new object[] { this, firstChild });
			}
		}

		/// <summary>
		/// Updates this view model's position and passes the same coordinates to the first child,
		/// if there is one.
		/// </summary>
		public void ChangeGeometry(int positionX, int positionY)
		{
			x = positionX;
			y = positionY;
			if (GraphicObjectViewModels != null && GraphicObjectViewModels.Count > 0)
			{
				GraphicObjectViewModels[0].ChangeGeometry(positionX, positionY);
			}
		}

		/// <summary>
		/// Detaches the model subscriptions before disposing the children, so a later Reset from
		/// the model no longer reaches OnModelCollectionChanged; the disposed children stay in the
		/// collection.
		/// </summary>
		public void Dispose()
		{
			DetachHandlers();
			foreach (var graphicObject in GraphicObjectViewModels)
			{
				graphicObject.Dispose();
			}
			GC.SuppressFinalize(this);
		}

		public IList<PlacementTransition> Distribute(PlacementOrientation orientation, IEnumerable<IGraphicObjectViewModel> targets)
		{
			if (GraphicObjectViewModels == null || GraphicObjectViewModels.Count == 0) { return null; }
			return GraphicObjectViewModels[0].Distribute(orientation, targets);
		}

		public void DragEnd(IGraphicObjectViewModel obj, IObjectLocation location, MouseBehaviorStateParameter state) { }

		/// <summary>
		/// Only the first child is drawn; the screen draws nothing of its own.
		/// </summary>
		public void Draw()
		{
			var context = GraphicObjectViewModels;
			if (context.Count > 0)
			{
				context[0].Draw();
			}
		}

		/// <summary>
		/// 追加ハンドル移動を終了する
		/// </summary>
		/// <param name="obj">移動対象コントロール</param>
		/// <param name="location">コントロール移動でスナップ設定等をおこなった場合に位置調整がされます。</param>
		/// <param name="state">マウスステート</param>
		/// <param name="interrupter">pMoveHandlexに指定されているコールバック</param>
		public void DropAdditionalHandle(IGraphicObjectViewModel obj, IObjectLocation location, IMouseBehaviorStateParameter state, Action<bool, IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }

		public void DropHandle(IGraphicObjectViewModel obj, IObjectLocation location, IMouseBehaviorStateParameter state) { }

		public void ExecuteCommand(string command, IDictionary<string, object> parameters, Action<IPropertyCollectionCore, IDictionary<string, object>> callback) { }

		/// <summary>
		/// A null object maps to (0, 0); otherwise AbsoluteHelper sums the offsets along the parent
		/// chain.
		/// </summary>
		public Tuple<int, int> GetAbsolutePositionOf(IGraphicObjectViewModel obj)
		{
			if (obj == null)
			{
				return Tuple.Create(0, 0);
			}
			return AbsoluteHelper(obj);
		}

		/// <summary>
		/// プロパティウィンドウ表示時に呼ばれます。
		/// 読み取り専用設定を行います。
		/// </summary>
		/// <param name="child">対象 ViewModel</param>
		/// <param name="property">プロパティ名</param>
		/// <returns>読み取り専用の場合、true。</returns>
		public bool GetIndicatorReadOnly(IGraphicObjectViewModel child, string property)
		{
			// The script function name is built from the property: "Text" gives
			// "GetTextIndicatorReadOnly". A missing script table or function means the property is
			// not read-only.
			string indicatorProperty = "Get" + property + "IndicatorReadOnly";
			var script = Script as IScriptTable;
			if (script == null || !script.ContainsKey(indicatorProperty))
			{
				return false;
			}
			// The script receives this screen and the child, and its result is converted to bool.
			var result = script.Invoke(indicatorProperty, new object[] { this, child });
			return result.ToValue<bool>();
		}

		/// <summary>
		/// プロパティウィンドウ表示時に呼ばれます。
		/// 表示名と値の設定を行います。
		/// </summary>
		/// <param name="child">対象 ViewModel</param>
		/// <param name="property">プロパティ名</param>
		/// <returns>表示名と値</returns>
		public object GetIndicatorValue(IGraphicObjectViewModel child, string property)
		{
			// For example, "Text" looks up "GetTextIndicatorValue"; the result is null when the
			// script table or the function is missing.
			string indicatorProperty = "Get" + property + "IndicatorValue";
			var script = Script as IScriptTable;
			if (script == null || !script.ContainsKey(indicatorProperty))
			{
				return null;
			}
			var value = script.Invoke(indicatorProperty, new object[] { this, child });
			return value.ToValue();
		}

		public IGraphicObjectViewModel GetObjectAt(int positionX, int positionY)
		{
			throw new InvalidOperationException("must not be called.");
		}

		public string GetOperationKey(IMouseBehaviorStateParameter stateParameter)
		{
			return string.Empty;
		}

		public IDictionary<int, Color> GetOptionalLineIdAndColors(int handleId)
		{
			return null;
		}

		public int GetOptionalLineThickness()
		{
			return 0;
		}

		public IDictionary<string, object> GetSaveDictionary()
		{
			return Model.GetSaveDictionary();
		}

		public Transform GetTransform()
		{
			return Transform.Identity;
		}

		public object GetUpdateProperties(object parameters = null)
		{
			return null;
		}

		public bool IsScriptEnabled(string key)
		{
			if (GraphicObjectViewModels == null || GraphicObjectViewModels.Count == 0)
			{
				return false;
			}
			return GraphicObjectViewModels[0].IsScriptEnabled(key);
		}

		/// <summary>
		/// 追加ハンドルを移動させる
		/// </summary>
		/// <param name="obj">移動対象コントロール</param>
		/// <param name="location">コントロール移動でスナップ設定等をおこなった場合に位置調整がされます。</param>
		/// <param name="handle">移動対象ハンドル</param>
		/// <param name="deltaX">ビュアー上でのハンドルの移動量（px）。</param>
		/// <param name="deltaY">ビュアー上でのハンドルの移動量（px）。</param>
		/// <param name="firstTime">初回呼び出し時のみ True</param>
		/// <param name="stateParameter">クリック状態</param>
		/// <param name="interrupter">ハンドル移動による位置変更以外でコールバックしたい場合は指定します。</param>
		public void MoveAdditionalHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int deltaX, int deltaY, bool firstTime, IMouseBehaviorStateParameter stateParameter, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }

		public void MoveAdditionalHandlePath(IGraphicObjectViewModel obj, IObjectLocation location, int startHandleId, int endHandleId, int deltaX, int deltaY, bool firstTime, IMouseBehaviorStateParameter stateParameter, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }

		public void MoveHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int deltaX, int deltaY) { }

		public void MoveTo(IPropertyObject obj, IObjectLocation location, int positionX, int positionY, int deltaX, int deltaY) { }

		public void ArrangeLayout(string propName) { }

		/// <summary>
		/// 追加ハンドルを削除する
		/// </summary>
		/// <param name="handleId">削除対象追加ハンドル</param>
		/// <param name="stateParameter">フォーカスを当てているコントロールの追加ハンドルを取得する場合 IsTarget を true に設定します</param>
		public void RemoveAdditionalHandle(int handleId, IMouseBehaviorStateParameter stateParameter, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null) { }

		public void RemoveCollectionChanged() { }

		/// <summary>
		/// ビューの値が変更されたときに呼ばれます。
		/// Property の値の更新を行います。
		/// </summary>
		/// <param name="child">対象 ViewModel</param>
		/// <param name="property">プロパティ名</param>
		/// <param name="value">更新値</param>
		public void SetIndicatorValue(IGraphicObjectViewModel child, string property, object value)
		{
			// For example, "Text" calls "SetTextIndicatorValue" with this screen, the child and
			// the new value; nothing happens when the function is absent.
			string indicatorValue = "Set" + property + "IndicatorValue";
			var script = Script as IScriptTable;
			if (script == null || !script.ContainsKey(indicatorValue))
			{
				return;
			}
			script.Invoke(indicatorValue, new object[] { this, child, value });
		}

		public void SetState(int state)
		{
			// Applies the state to every child, not only the first.
			foreach (var vm in GraphicObjectViewModels)
			{
				vm.SetState(state);
			}
		}

		public void SetTransform(ITransform transform)
		{
		}

		/// <summary>
		/// 追加ハンドルの移動をチェックする
		/// </summary>
		/// <param name="obj">移動対象コントロール</param>
		/// <param name="location">コントロール移動でスナップ設定等をおこなった場合に位置調整がされます。</param>
		/// <param name="handle">移動対象ハンドル</param>
		/// <param name="positionX">コントロール位置（左上座標を表す 0,0 が左上）</param>
		/// <param name="positionY">コントロール位置（左上座標を表す 0,0 が左上）</param>
		/// <param name="deltaX">ビュアー上での追加ハンドル移動量を dot で指定</param>
		/// <param name="deltaY">ビュアー上での追加ハンドル移動量を dot で指定</param>
		public object TestMoveHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int positionX, int positionY, int deltaX, int deltaY)
		{
			return null;
		}

		public object TestMoveTo(IPropertyObject obj, IObjectLocation location, int positionX, int positionY, int deltaX, int deltaY)
		{
			return null;
		}

		public override string ToString()
		{
			// Reads Screen, so it depends on the model having been set.
			return $"{Screen.Id}:{Screen.Description}";
		}

		public bool TryGetContextMenuFilter(object hitObject, object parameters, out IDictionary<string, object> filter)
		{
			filter = null;
			return false;
		}

		/// <summary>
		/// 指定された Properties の配下に同一の名称があった場合は名称を変更する。
		/// </summary>
		public void UpdateNamesIfDuplicated(IEnumerable<IPropertyObject> propertyObjects)
		{
			if (propertyObjects == null)
			{
				return;
			}

			// Collects the names of all objects already on the screen and sorts them, because
			// BinarySearch below needs a sorted list.
			var names = Screen.Descendants(pObj => pObj.Name).ToList();
			names.Sort();
			foreach (var top in propertyObjects)
			{
				// Each incoming object and its descendants are checked in turn. The list gets the
				// name and is re-sorted after every object, so two pasted objects with the same
				// name also end up with distinct names.
				foreach (var child in top.DescendantsAndSelf())
				{
					if (names.BinarySearch(child.Name) >= 0)
					{
						// Example: the screen holds Button1 and Button2, so a pasted Button1 of
						// type Button becomes Button3.
						child.Name = GetDefaultName(child.Type, names);
					}

					names.Add(child.Name);
					names.Sort();
				}
			}
		}

		/// <summary>
		/// Asks the screen, as an INamingService, for a suggested name for each copied object and
		/// each of its descendants. The copy kind is ContentObject when the screen's Type is
		/// "Content" and ScreenObject otherwise.
		/// </summary>
		public void GetSuggestedName(List<IPropertyObject> copiedObjects)
		{
			if (copiedObjects == null)
			{
				return;
			}

			var INamingServiceScreen = Screen as INamingService;
			var copyModelType = Screen.Type == "Content" ? CopyModelType.ContentObject : CopyModelType.ScreenObject;

			foreach (var copiedObject in copiedObjects)
			{
				foreach (var child in copiedObject.DescendantsAndSelf())
				{
					child.Name = INamingServiceScreen.GetSuggestedName(child.Name, copyModelType);
				}
			}
		}

		private static string GetDefaultName(string type, IReadOnlyList<string> names)
		{
			// Keeps names that start with the type ('-' replaced by '_') and whose remaining
			// characters parse as an integer. For type Label and the names Label1, Label3 and
			// LabelX, this gives the numbers 1 and 3.
			var nums = names.Where(s => s.StartsWith(type.Replace('-', '_'), StringComparison.CurrentCulture))
				.Select(s =>
				{
					int num;
					var success = int.TryParse(s.Substring(type.Length), out num);
					return new { num, success };
				}).Where(pair => pair.success).Select(pair => pair.num).ToArray();

			// Returns the type followed by the smallest positive number not yet used, Label2 in
			// the example. Null is reached only if every number up to int.MaxValue - 1 is taken.
			for (var i = 1; i < int.MaxValue; i++)
			{
				if (!nums.Contains(i))
				{
					return type + i;
				}
			}

			return null;
		}

		public void UpdateRelativeProperty(string propName, IGraphicObjectViewModel caller = null, object option = null)
		{
		}

		public void SetIndicatorValue<T>(IGraphicObjectViewModel child, string property, T oldValue, T newValue)
		{
			// The property path may be dotted, as in "Font.Size". The full path locates the
			// property for the undo command, while the script hook gets only the last segment,
			// here "Size".
			var propertyList = property.Split('.');
			var prop = child.Model.Properties.GetProperty(propertyList);
			// Pushed as its own undo step (merge: false) with redoOnPushed: true; the script hook
			// runs only after the push.
			undoRedoGroup.Push(
				new PrimitiveValueUpdateCommand<T>(child.Model, prop, oldValue, newValue, manager: null),
				merge: false, redoOnPushed: true);
			property = propertyList.LastOrDefault();
			SetIndicatorValue(child, property, newValue);
		}

		#endregion

		#region Helper
		/// <summary>
		/// Walks up from the target, adding each object's x and y. It stops at the object whose
		/// parent is this screen or null, and that object's own position is not added. Example: an
		/// object at (5, 5) inside a group at (10, 20) that sits directly on the screen gives (5,
		/// 5).
		/// </summary>
		private System.Tuple<int, int> AbsoluteHelper(IGraphicObjectViewModel target)
		{
			int x = 0;
			int y = 0;
			for (; target.Parent != null && target.Parent != this; target = target.Parent)
			{
				x += target.x;
				y += target.y;
			}

			return Tuple.Create(x, y);
		}

		private void AttachHandlers()
		{
			// Model property changes are re-raised under the same name on this view model, and
			// collection changes go to OnModelCollectionChanged. Both subscriptions share one
			// CompositeDisposable, so DetachHandlers drops them together.
			handlers = new CompositeDisposable
			{
				_model.Properties
					.PropertyChangedAsObservable()
					.Subscribe(e =>
					{
						OnPropertyChanged(e.PropertyName);
					}),

				_model.PropertyObjects
					.CollectionChangedAsObservable()
					.Subscribe(e => OnModelCollectionChanged(e))
			};
		}

		private void DetachHandlers()
		{
			if (handlers != null)
			{
				handlers.Dispose();
				handlers = null;
			}
		}

		private void OnModelCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			// Only a Reset is handled: every child view model is disposed and the collection is
			// cleared. Adds and removes in the model are ignored here.
			if (e.Action != NotifyCollectionChangedAction.Reset) { return; }

			foreach (var child in _children)
			{
				child.Dispose();
			}
			if (_children.Any()) { _children.Clear(); }
		}

		#endregion

		#region ctor

		/// <summary>
		/// Starts with an empty child list and with IsMovable and IsRemovable false; no model or
		/// undo group is set.
		/// </summary>
		public ScreenViewModel()
		{
			_children = new ObservableCollection<IGraphicObjectViewModel>();

			IsMovable = false;
			IsRemovable = false;
		}

		/// <summary>
		/// Chains to the parameterless constructor, then sets the fields before AttachHandlers,
		/// which needs _model in order to subscribe.
		/// </summary>
		public ScreenViewModel(IScreen model, IUndoRedoGroup undoRedoGroup) : this()
		{
			_model = model;
			this.undoRedoGroup = undoRedoGroup;
			AttachHandlers();
		}

		#endregion
	}
}
