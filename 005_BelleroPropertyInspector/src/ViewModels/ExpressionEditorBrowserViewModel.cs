/*
 * Edits a property whose value may be a literal or an expression binding, and opens an expression
 * editor dialog for it. The Data setter converts the edited value, applies it to the graphic
 * object, records undo through the focus manager or a pushed command, and raises a modification
 * event whose name depends on whether the property is nested. LaunchExpressionEditor resolves the
 * dialog service, view and expression model from the Unity container, seeds the model with the
 * current text and, on confirmation, applies the resulting binding. The expression data provider
 * is built lazily from a resolved factory on first access to DataSource.
 */
using System.ComponentModel;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;


namespace Bellero.PropertyInspector.ViewModels
{
    public class ExpressionEditorBrowserViewModel : AbstractPropertyViewModel
    {
        #region Fields

        /// <summary>
        /// Kept so services can be resolved later, when the dialog opens or DataSource is first
        /// read.
        /// </summary>
        private IUnityContainer _unityContainer;
        private ExpressionDataProvider dataSource;

        #endregion

        #region Constructors

        public ExpressionEditorBrowserViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(
                property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer,
                unityContainer)
        {
            ExpressionEditorLauncherCommand = new DelegateCommand(LaunchExpressionEditor);
            _unityContainer = unityContainer;
        }

        #endregion

        #region Properties

        public override object Data
        {
            get
            {
                var container = Property.Value as IValueContainer;
                return container?.Data;
            }
            set
            {
                // Unlike the other setters, a null new value is accepted whenever it differs from
                // the current one.
                if (!Equals(Data, value))
                {
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type);
                    // The flag stays set while the value is applied and events fire, and is
                    // cleared only at the end of this block.
                    IsValueChangedFromPropertyInspector = true;
                    UpdatePropertyAndValue(newValue);
                    GraphicObject.SetPropertyValue(Property, newValue);
                    if (UndoGroup != null)
                    {
                        if (FocusManager?.UpdateUndoStack != null)
                        {
                            FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            var command = new CommonUpdatePropertyCommand(GraphicObject, Property,
                                Property.GetFullName(), oldValue.GetValueData(), newValue.GetValueData(), FocusManager);
                            // The final false argument differs from the other property view
                            // models, which push with true.
                            UndoGroup.Push(command, false, false);
                        }
                    }
                    if (Property == null)
                        return;
                    Property.Value = newValue;
                    if (Property.Parent != null)
                    {
                        // A nested property reports its parent's name with a "P_" prefix and marks
                        // the row checked; a top-level property reports its own name and is
                        // unchecked.
                        var propertyName = "P_" + Property.Parent.Name;
                        OnPropertyModified(new PropertyChangedEventArgs(propertyName));
                        this.IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    }
                    IsValueChangedFromPropertyInspector = false;
                }
            }
        }

        /// <summary>
        /// Built once on first read and then reused for the life of the view model.
        /// </summary>
        public ExpressionDataProvider DataSource => dataSource ?? (dataSource = createDataSource());

        public DelegateCommand ExpressionEditorLauncherCommand { get; private set; }

        #endregion

        #region Methods

        private ExpressionDataProvider createDataSource()
        {
            return new ExpressionDataProvider(_unityContainer.Resolve<IFilterDataProviderFactory>().GetAllServiceWrapper());
        }

        private void LaunchExpressionEditor()
        {
            if (_unityContainer != null)
            {
                // All three services must be resolvable; only a null expression model stops the
                // launch, and then no dialog is shown.
                var dialogService = _unityContainer.Resolve<IDialogService>();
                var expressionView = _unityContainer.Resolve<IExpressionView>();
                var expression = _unityContainer.Resolve<IExpression>();
                if (expression != null)
                {
                    var binding = this.Property.Value as IBinding;
                    // The editor gets this view model as its parameter so it can reach the edited
                    // property.
                    expression.SetParameter(this);
                    // A bound value shows the expression string of its expression source, or null
                    // for any other source; an unbound value shows Data as text.
                    expression.Expression = binding != null ? (binding.Source as IExpressionBindingSource)?.SourceExpressionString() : Data?.ToString();
                    // The binding is applied only when the dialog reports confirmation; cancelling
                    // changes nothing.
                    if (dialogService.ShowResizableDialogWindow(expressionView, expression, null))
                        SetBinding(expression.BindingResult);
                }
            }
        }

        #endregion
    }
}
