using System;
using System.Windows;
using System.Windows.Media;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

namespace BRASANO.Core.GraphicObjects
{
    /// <summary>
    /// The visual of one graphic object on the screen editor's canvas: what the editor moves,
    /// resizes and rotates is written into the object's model (<see cref="Model"/>).
    /// </summary>
    public class GraphicVisualBase : FrameworkElement, IElement
    {
        public GraphicVisualBase(GraphicObject model)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
        }

        /// <summary>The graphic object the visual shows.</summary>
        public GraphicObject Model { get; }

        public Guid Id => Model.UniqueId;

        public string Type => Model.SubType;

        public int Index => ParentCollection?.IndexOf(this) ?? -1;

        public ElementCollection ParentCollection => ElementCollection.GetOwnerCollection(this);

        /// <summary>The left edge in the parent; a bound value gives its fallback number.</summary>
        public int? Left
        {
            get => ToNumber(Model.Location?.Left);
            set => Location().Left = value;
        }

        public int? Top
        {
            get => ToNumber(Model.Location?.Top);
            set => Location().Top = value;
        }

        int? IElement.Width
        {
            get => ToNumber(Model.Width);
            set => Model.Width = value;
        }

        int? IElement.Height
        {
            get => ToNumber(Model.Height);
            set => Model.Height = value;
        }

        int? IElement.MinWidth { get; set; }

        int? IElement.MaxWidth { get; set; }

        int IElement.ActualWidth => ToNumber(Model.Width) ?? (int)ActualWidth;

        int IElement.ActualHeight => ToNumber(Model.Height) ?? (int)ActualHeight;

        public int Angle
        {
            get => Model.Angle;
            set => Model.Angle = value;
        }

        public virtual bool IsRotatable => true;

        Point IElement.Location => new Point(Left ?? 0, Top ?? 0);

        public IContainerElement GetParent() => ParentCollection?.Owner;

        /// <summary>The value of the model's property by its dotted name ("Location.Left"), null when it has none.</summary>
        public object GetValue(string propertyName)
        {
            object owner = Model;
            foreach (var name in (propertyName ?? string.Empty).Split('.'))
            {
                var property = owner?.GetType().GetProperty(name);
                if (property == null)
                {
                    return null;
                }
                owner = property.GetValue(owner);
            }
            return owner;
        }

        public Visual ToVisual() => this;

        private PositionProperty Location() => Model.Location ?? (Model.Location = new PositionProperty());

        private static int? ToNumber(object value) =>
            PrimitiveValueConverter.TryConvertToNumber<int>(value is BindingValue binding ? binding.FallbackValue : value);

        /// <summary>Gives the visual the width and height of its model (a size the model leaves open stays as laid out).</summary>
        public void SetActualWidthAndHeight()
        {
            var width = ToNumber(Model.Width);
            var height = ToNumber(Model.Height);
            if (width.HasValue)
            {
                Width = width.Value;
            }

            if (height.HasValue)
            {
                Height = height.Value;
            }
        }

        public int X => Left ?? 0;

        public int Y => Top ?? 0;

        public bool IsSystem => Model.IsSystem;

        /// <summary>Whether the user can move the visual (its model says so).</summary>
        public bool IsMovable => Model.IsMovable;

        /// <summary>The model's property by its dotted name (null when it has none); "ActualWidth" and "ActualHeight" set the size the visual takes while its model leaves it open.</summary>
        public object this[string propertyName]
        {
            get => Model.GetProperty(propertyName);
            set
            {
                switch (propertyName)
                {
                    case nameof(ActualWidth):
                        Width = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case nameof(ActualHeight):
                        Height = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    default:
                        Model.SetValue(propertyName, value);
                        break;
                }
            }
        }

        /// <summary>Draws the visual anew (after a colour of the theme changed).</summary>
        public void Invalidate() => InvalidateVisual();

        /// <summary>Lays the visual out and draws it anew in the theme the objects are drawn in now (after the theme changed).</summary>
        public virtual void ResetTheme()
        {
            InvalidateMeasure();
            InvalidateVisual();
        }

        /// <summary>Takes the model's size again and lays the visual out anew in what holds it (a tool chest's preview).</summary>
        public void ResetHost()
        {
            SetActualWidthAndHeight();
            InvalidateMeasure();
            InvalidateArrange();
        }

        /// <summary>Whether the user can delete the visual (its model says so).</summary>
        public bool IsRemovable => Model.IsRemovable;
    }
}
