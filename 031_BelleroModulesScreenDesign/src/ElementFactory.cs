/*
 * Builds editor elements for a screen canvas in two ways: fresh graphic objects made from a tool
 * name, given a new id and name and placed at a drop point, or copies of existing elements made
 * through the injected property object factory. Both paths end in CreateElement, which wraps the
 * graphic object model as a visual through GraphicObjectFactory.CreateVisual.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Shared.Extensions;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using BRASANO.Core.GraphicObjects;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;

namespace Bellero.Modules.ScreenDesign {
	public class ElementFactory: EditorExtensionBase, IElementFactory {
		private readonly IPropertyObjectFactory _propertyObjectFactory;

		public ElementFactory(IPropertyObjectFactory propertyObjectFactory){
			_propertyObjectFactory = propertyObjectFactory ?? throw new ArgumentNullException(nameof(propertyObjectFactory));
		}

		/// <summary>
		/// Only the type-name list is checked; the context is not consulted, so any non-empty list
		/// is accepted.
		/// </summary>
		public bool CanAdd(EditorContext context, IList<string> typeNames){
			if(typeNames == null || typeNames.Count == 0){
				return false;
			}
			return true;
		}

		public IList<IElement> CreateCopy(EditorContext context, IList<IElement> elements){
			if(elements == null){
				throw new ArgumentNullException(nameof(elements));
			}

			List<IElement> newElements = new List<IElement>(elements.Count);
			// Copies keep the input order, and the list is presized to the input count.
			newElements.AddRange(elements.Select(CreateCopy));

			return newElements;
		}

		private IElement CreateCopy(IElement element){
			// The element must be a GraphicVisualBase; its underlying model is copied, not the
			// visual, and a new visual is built for the copy.
			GraphicObject graphicObject = element.Cast<GraphicVisualBase>().Model;
			return CreateElement((GraphicObject)_propertyObjectFactory.CreateCopy(graphicObject, new CopyOptions(true, false)));
		}

		private static IElement CreateElement(GraphicObject graphicObject){
			IElement element = GraphicObjectFactory.CreateVisual(graphicObject);
			return element;
		}

		public IElement CreateElementFromTool(EditorContext context, string toolName, Point position, IContainerElement container){
			if(context == null){
				throw new ArgumentNullException(nameof(context));
			}

			GraphicObject graphicObject = _propertyObjectFactory.CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, toolName);

			// The id and name come from the name generator of the target screen canvas before the
			// element is created, so the visual is built from an already named object.
			ScreenViewModel.SetNewIdAndName(ScreenViewModel.GetNameGenerator(context.ScreenCanvas), graphicObject);

			// A newly created pipe has its path points trimmed before it gets a visual.
			if(graphicObject.SubType == "Pipe"){
				RemovePipePoints(graphicObject);
			}

			IElement element = CreateElement(graphicObject);

			UpdatePosition(element, position, container);
			return element;
		}

		private static void RemovePipePoints(GraphicObject graphicObject){
			if(!(graphicObject.GetValue("Path.Data") is PipePointsValue pipePointsValue)){
				return;
			}

			// The loop counts down from the point count and stops before index 0, calling
			// DeletePoint with an offset of 100. With 3 points it calls DeletePoint(102, true),
			// then DeletePoint(101, true), and stops.
			int i = PipePointsValue.GetValues(pipePointsValue.Root).Count();
			while(i-- > 1){
				pipePointsValue.DeletePoint(i + 100, true);
			}
		}

		private static void UpdatePosition(IElement element, Point position, IContainerElement container){
			// Every size and position value is cleared, so only the placement set below applies to
			// the new element.
			element.MinWidth = element.MaxWidth = element.Left = element.Top = element.Width = element.Height = null;

			// A NaN coordinate on either axis drops the whole position back to (0,0).
			if(double.IsNaN(position.X) || double.IsNaN(position.Y)){
				position = default;
			}

			// In absolute containers, Left and Top are set from the rounded coordinates; otherwise
			// the container places the element itself.
			if(container.IsElementPositioningAbsolute){
				element.Left = position.X.RoundToInt();
				element.Top = position.Y.RoundToInt();
			} else{
				container.SetElementPosition(element, position);
			}
		}
	}
}
