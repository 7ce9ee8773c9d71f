/*
 * Models the screen designer's tool chest tree and turns a dragged tool chest element into a
 * positioned graphic element. Categories hold child items, and elements carry display settings and
 * build a type key from their own fields. A drag starts with
 * ToolChestDragDropHandler.FromToolChestItem, which wraps the element in DragDropData. On drop,
 * CreateElements calls back into the same handler, which builds a GraphicObject through the
 * property object factory, wraps it in a visual and places it. Graphic visual items build their
 * preview visual lazily on the UI dispatcher and cache one favorite copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using Bellero.Core;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.Scripting;
using JetBrains.Annotations;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
   public class DragDropData : IDragDropData
   {
      private readonly IDragDropHandler _dragDropHandler;

      public IList<string> TypeNames { get; }

      public ToolChestElementBase DraggedItem { get; }

      public DragDropData(ToolChestDragDropHandler dragDropHandler, ToolChestElementBase toolChestItem)
      {
         if (toolChestItem is null)
         {
            throw new ArgumentNullException(nameof(toolChestItem));
         }
         // Categories only group items, so only element items can be dragged. This check runs
         // before the handler null check, so a null handler paired with a category item reports
         // the category error.
         if (toolChestItem.IsCategory)
         {
            throw new ArgumentException("Category item cannot be dragged", nameof(toolChestItem));
         }
         _dragDropHandler = dragDropHandler ?? throw new ArgumentNullException(nameof(dragDropHandler));

         DraggedItem = toolChestItem;
         TypeNames = new[] { toolChestItem.Name };
      }

      /// <summary>
      /// Delegates to the handler that built this data, so the returned list always holds exactly
      /// one element; a null droppedOn is treated by the handler as absolute positioning.
      /// </summary>
      public IList<IElement> CreateElements(IContainerElement droppedOn, ScreenCanvas screenCanvas, Point position)
      {
         return new[] { _dragDropHandler.CreateElement(this, droppedOn, screenCanvas, position) };
      }
   }

   public class ToolChestDragDropHandler : IDragDropHandler
   {
      private readonly IPropertyObjectFactory _propertyObjectFactory;

      public ToolChestDragDropHandler(IPropertyObjectFactory propertyObjectFactory)
      {
         _propertyObjectFactory = propertyObjectFactory ?? throw new ArgumentNullException(nameof(propertyObjectFactory));
      }

      /// <summary>
      /// Drag entry point; the returned data is later handed back to CreateElement through
      /// DragDropData.CreateElements.
      /// </summary>
      public IDragDropData FromToolChestItem(ToolChestElementBase toolChestItem)
      {
         return new DragDropData(this, toolChestItem);
      }

      public IElement CreateElement(IDragDropData dragDropData, IContainerElement droppedOn, ScreenCanvas screenCanvas, Point position)
      {
         if (dragDropData is null)
         {
            throw new ArgumentNullException(nameof(dragDropData));
         }

         // The cast assumes the data came from FromToolChestItem; any other IDragDropData
         // implementation throws InvalidCastException here.
         var element = GraphicObjectFactory.CreateVisual(CreatePropertyObject(((DragDropData)dragDropData).DraggedItem));
         UpdatePosition(element, droppedOn, position);

         return element;
      }

      /// <summary>
      /// Clip art items share the "ClipArt" subtype, pass their own name as the next argument and
      /// copy ImagePath onto the model; every other item uses its name as the subtype.
      /// </summary>
      private GraphicObject CreatePropertyObject(ToolChestItemBase selectedItem)
      {
         GraphicObject model;
         if (selectedItem is ToolChestClipArtItem clipArt)
         {
            model = _propertyObjectFactory.CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, "ClipArt", selectedItem.Name, null);
            model.SetValue("ImagePath", clipArt.ImagePath);
         }
         else
         {
            model = _propertyObjectFactory.CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, selectedItem.Name, null, null);
         }
         return model;
      }

      private static void UpdatePosition(GraphicVisualBase element, IContainerElement droppedOn, Point position)
      {
         IElement placed = element;
         // Resets size limits, position and size to null so the new element starts unsized before
         // the steps below set Left and Top or leave placement to the container.
         placed.MinWidth = placed.MaxWidth = placed.Left = placed.Top = placed.Width = placed.Height = null;

         // A NaN coordinate means no drop point was given; the point is replaced with (0,0) so the
         // container branch still receives real numbers.
         var noPosition = double.IsNaN(position.X) || double.IsNaN(position.Y);
         if (noPosition)
         {
            position = new Point();
         }

         // With no target or an absolute-positioning target, the element is centred on the drop
         // point using its type's default size. Example: a drop at (100.7, 80) with a default size
         // of 41x20 gives Left = 100 - 20 = 80 and Top = 80 - 10 = 70, because of int truncation
         // and integer division. Without a drop point, the element goes to (0,0).
         if (droppedOn is null || droppedOn.IsElementPositioningAbsolute)
         {
            var (w, h) = GetDefaultSize(element);
            element.Left = noPosition ? 0 : (int)position.X - w / 2;
            element.Top = noPosition ? 0 : (int)position.Y - h / 2;
         }
         else
         {
            // Other containers compute the placement themselves from the point, which may be the
            // zeroed one.
            droppedOn.SetElementPosition(element, position);
         }
      }

      private static (int DesiredWidth, int DesiredHeight) GetDefaultSize(GraphicVisualBase element)
      {
         // The default size comes from per-type settings, not from the tool chest item's
         // DesiredWidth or DesiredHeight.
         var settings = ObjectSettings.GetSettings(element.Type);
         return (settings.DesiredWidth, settings.DesiredHeight);
      }
   }

   public abstract class ToolChestItemBase : BindableBase
   {
      public string Name { get; }

      public string LocalizationKey { get; }

      public abstract bool IsCategory { get; }

      protected ToolChestItemBase(string name, string localizationKey = null)
      {
         Name = name ?? throw new ArgumentNullException(nameof(name));
         // A null or empty key falls back to the name, so LocalizationKey is never null.
         LocalizationKey = string.IsNullOrEmpty(localizationKey) ? name : localizationKey;
      }

      /// <summary>
      /// Text matched when searching the tool chest; script items override it to prefer
      /// localization keys.
      /// </summary>
      public virtual string GetSearchTerm()
      {
         return Name;
      }
   }

   public class ToolChestCategory : ToolChestItemBase
   {
      private bool _isExpanded;
      private bool _isItemsContainer;

      /// <summary>
      /// An ObservableCollection, which the constructor casts back to subscribe to changes, so
      /// replacing this instance would break the IsItemsContainer tracking.
      /// </summary>
      public IList<ToolChestItemBase> Children { get; } = new ObservableCollection<ToolChestItemBase>();

      public bool IsExpanded
      {
         get => _isExpanded;
         set => SetProperty(ref _isExpanded, value);
      }

      public bool IsItemsContainer
      {
         get => _isItemsContainer;
         private set => SetProperty(ref _isItemsContainer, value);
      }

      public override bool IsCategory => true;

      public ToolChestCategory(string name, string localizationKey = null) : base(name, localizationKey)
      {
         ((ObservableCollection<ToolChestItemBase>)Children).CollectionChanged += OnChildrenCollectionChanged;
      }

      private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // IsItemsContainer flips to true once the first non-category child is added. Adding only
         // subcategories leaves it false, and because NewItems is null for removals or resets and
         // the setter is private, it is never set back to false.
         if (!_isItemsContainer && e.NewItems?.OfType<ToolChestItemBase>().Any(i => !i.IsCategory) == true)
         {
            IsItemsContainer = true;
         }
      }
   }

   public abstract class ToolChestElementBase : ToolChestItemBase
   {
      /// <summary>
      /// New elements stretch to fill unless configured otherwise.
      /// </summary>
      private Stretch _stretch = Stretch.Fill;
      private int _desiredWidth;
      private int _desiredHeight;
      private bool _isFavorite;

      public Stretch Stretch
      {
         get => _stretch;
         set => SetProperty(ref _stretch, value);
      }

      public int DesiredWidth
      {
         get => _desiredWidth;
         set => SetProperty(ref _desiredWidth, value);
      }

      public int DesiredHeight
      {
         get => _desiredHeight;
         set => SetProperty(ref _desiredHeight, value);
      }

      public bool IsFavorite
      {
         get => _isFavorite;
         set => SetProperty(ref _isFavorite, value);
      }

      public override bool IsCategory => false;

      protected ToolChestElementBase(string name, string localizationKey = null) : base(name, localizationKey)
      {
      }

      public abstract TypeKey GetTypeKey();
   }

   public class ToolChestClipArtItem : ToolChestElementBase
   {
      private string _imagePath;

      public string ImagePath
      {
         get => _imagePath;
         set => SetProperty(ref _imagePath, value);
      }

      public override bool IsCategory => false;

      public ToolChestClipArtItem(string name) : base(name)
      {

      }

      public override TypeKey GetTypeKey()
      {
         return TypeKey.Create(ObjectType.GraphicObject, Name);
      }
   }

   public class GraphicVisualToolChestItem : ToolChestElementBase
   {
      private GraphicVisualBase _visual;
      private GraphicVisualToolChestItem _favoriteItem;

      public GraphicObject Model { get; }

      /// <summary>
      /// Visual may be <see langword="null" />!
      /// </summary>
      [CanBeNull]
      public GraphicVisualBase Visual
      {
         // The first read returns null and schedules creation of the visual; bindings pick it up
         // once the PropertyChanged raised in SetVisual arrives.
         get
         {
            if (_visual is null)
            {
               _ = SetVisual();
            }
            return _visual;
         }
      }

      private async Task SetVisual()
      {
         // Runs on the application's dispatcher at Loaded priority, so the visual is built on the
         // UI thread after pending layout work; this requires a running WPF Application.
         await Application.Current.Dispatcher.InvokeAsync(() =>
         {
            _visual = GetVisual();
            OnPropertyChanged(nameof(Visual));
            return;
         }, System.Windows.Threading.DispatcherPriority.Loaded);
      }

      public override bool IsCategory => false;

      public bool IsContainer { get; set; }

      [CanBeNull]
      public GraphicVisualToolChestItem OriginalItem { get; private set; }

      public GraphicVisualToolChestItem(string name, GraphicObject model)
         : base(name)
      {
         Model = model ?? throw new ArgumentNullException(nameof(model));
      }

      /// <summary>
      /// Builds the favorite copy once and caches it. The copy shares the same Model, is marked as
      /// a container, points back through OriginalItem and copies the display settings as they were
      /// at the first call. Calling this on the copy throws, so favorites cannot be nested.
      /// </summary>
      public GraphicVisualToolChestItem GetFavoriteItem()
      {
         if (OriginalItem != null)
         {
            throw new InvalidOperationException($"{nameof(GetFavoriteItem)} cannot be called on an item in favorite group.");
         }

         return _favoriteItem ?? (_favoriteItem = new GraphicVisualToolChestItem(Name, Model)
         {
            IsContainer = true,
            IsFavorite = IsFavorite,
            DesiredWidth = DesiredWidth,
            DesiredHeight = DesiredHeight,
            Stretch = Stretch,
            OriginalItem = this
         });
      }

      public override TypeKey GetTypeKey()
      {
         return TypeKey.Create(Model.Type, Model.SubType);
      }

      /// <summary>
      /// The preview is sized to the item's desired size rather than the type defaults used on
      /// drop.
      /// </summary>
      private GraphicVisualBase GetVisual()
      {
         var visual = GraphicObjectFactory.CreateVisual(Model);
         visual.Width = DesiredWidth;
         visual.Height = DesiredHeight;
         return visual;
      }
   }

   public class ToolChestScriptItem : ToolChestElementBase
   {
      private BlockItemViewModel _scriptObjectItem;
      private bool _wrap;

      public BlockItemViewModel ScriptObjectItem
      {
         get => _scriptObjectItem;
         set => SetProperty(ref _scriptObjectItem, value);
      }

      public override bool IsCategory => false;

      public ScriptBlockType Type { get; }

      public bool Wrap
      {
         get => _wrap;
         set => SetProperty(ref _wrap, value);
      }

      public ToolChestScriptItem(ScriptBlockType type, string name) : base(name)
      {
         Type = type;
      }

      public override TypeKey GetTypeKey()
      {
         // The block key combines the script block type and the item name through the
         // property-name join helper.
         return TypeKey.Create(ObjectType.Block, PropertyExtensions.JoinPropertyNames(new[] { Type.ToString(), Name }));
      }

      public override string GetSearchTerm()
      {
         // Prefers the view model's localization key when it is set and non-empty, and otherwise
         // falls back to the name.
         if (ScriptObjectItem != null && !string.IsNullOrEmpty(ScriptObjectItem.LocalizationKey))
         {
            return ScriptObjectItem.LocalizationKey;
         }
         return base.GetSearchTerm();
      }
   }

   public class ToolChestTextScriptItem : ToolChestElementBase
   {
      public ToolChestTextScriptItem(string action, string function, string name, string code, string localizationKey, ScriptBlockDefinition scriptBlockDefinition) : base(name, localizationKey)
      {
         Action = action;
         Code = code;
         Function = function;
         Definition = scriptBlockDefinition;
      }

      public override bool IsCategory => false;

      public override TypeKey GetTypeKey()
      {
         // Text script keys are the block type with "TextScript", the action and the name joined
         // as property names.
         return TypeKey.Create(ObjectType.Block, PropertyExtensions.JoinPropertyNames(new[] { "TextScript", Action, Name }));
      }

      public override string GetSearchTerm()
      {
         // LocalizationKey was already defaulted to the name in the base constructor when none was
         // given.
         return LocalizationKey ?? base.GetSearchTerm();
      }

      public string Code { get; }
      public string Action { get; }
      public string Function { get; }

      public ScriptBlockDefinition Definition { get; }
   }
}
