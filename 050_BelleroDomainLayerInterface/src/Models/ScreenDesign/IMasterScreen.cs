using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    ///     Represents master screen object.
    /// </summary>
    public interface IMasterScreen: IScreenModel, INamingService
    {
        /// <summary>
        ///     Gets or sets the conditional expressions.
        /// </summary>
        /// <value>The conditional expressions.</value>
        IList<IDictionary<string, object>> ConditionalExpressions { get; set; }

        /// <summary>
        ///     Gets or sets the type of the master screen.
        /// </summary>
        /// <value>The type of the master screen.</value>
        string MasterScreenType { get; set; }

        /// <summary>
        ///     Gets the system expression.
        /// </summary>
        /// <value>The system expression.</value>
        IList<IDictionary<string, object>> SystemExpression { get; }

        /// <summary>
        ///     Gets or sets the system operation.
        /// </summary>
        /// <value>The system operation.</value>
        IList<IDictionary<string, object>> SystemOperation { get; set; }

        /// <summary>
        ///     Adds the navigation screen.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="targetScreen">The target screen.</param>
        /// <param name="index">The index.</param>
        void AddNavigationScreen(int id, IPropertyObject targetScreen, int index = -1);

        /// <summary>
        ///     Adds the navigation switch.
        /// </summary>
        /// <param name="navigationSwitch">The navigation switch.</param>
        void AddNavigationSwitch(IPropertyObject navigationSwitch);

        /// <summary>
        ///     Changes the type of the navigation.
        /// </summary>
        /// <param name="newNavigationType">New type of the navigation.</param>
        /// <param name="parentMasterType">Type of the parent master.</param>
        void ChangeNavigationType(int newNavigationType, string parentMasterType);

        /// <summary>
        ///     Changes to child layout.
        /// </summary>
        void ChangeToChildLayout();

        /// <summary>
        ///     Changes to parent layout.
        /// </summary>
        void ChangeToParentLayout();

        /// <summary>
        ///     Clears the stack panel.
        /// </summary>
        void ClearStackPanel();

        /// <summary>
        ///     Creates the children.
        /// </summary>
        void CreateChildren();

        /// <summary>
        ///     Creates the properties.
        /// </summary>
        void CreateProperties();

        /// <summary>
        ///     Gets the header or footer canvas path.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>IList&lt;System.Int32&gt;.</returns>
        IList<int> GetHeaderOrFooterCanvasPath(string propertyName);

        /// <summary>
        ///     Gets the navigation switch.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns> IPropertyObject.</returns>
        IPropertyObject GetNavigationSwitch(int? id);

        /// <summary>
        ///     Gets the navigation switches.
        /// </summary>
        /// <returns>IEnumerable&lt;IPropertyObject&gt;.</returns>
        IEnumerable<IPropertyObject> GetNavigationSwitches();

        /// <summary>
        ///     Initializes this instance.
        /// </summary>
        void Initialize();

        /// <summary>
        ///     Inserts the specified screen at index to the navigation screen zero.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="screen">The screen.</param>
        void InsertAt(int index, IPropertyObject screen);

        /// <summary>
        ///     Moves the navigation position value.
        /// </summary>
        /// <param name="oldIndex">The old index.</param>
        /// <param name="newIndex">The new index.</param>
        void MoveNavigationPosition(int oldIndex, int newIndex);

        /// <summary>
        ///     Removes the navigation screen.
        /// </summary>
        /// <param name="id">The identifier.</param>
        void RemoveNavigationScreen(int id);

        /// <summary>
        ///     Sets the screens.
        /// </summary>
        /// <param name="screens">The screens.</param>
        /// <param name="initialize">if set to <c>true</c> [initialize].</param>
        void SetScreens(IPropertyObject screens, bool initialize = true);

        /// <summary>
        ///     Updates the target resolution to screen objects inside the navigation screen zero.
        /// </summary>
        void TargetResolutionUpdate();

        /// <summary>
        ///     Updates the properties.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        void UpdateProperties(string name, object value);

        /// <summary>
        ///     updates the screen identifier property.
        /// </summary>
        /// <param name="oldScreenId">The old screen identifier.</param>
        /// <param name="newScreenId">The new screen identifier.</param>
        void UpdateScreenIdProperty(int oldScreenId, int newScreenId);

        /// <summary>
        ///     Updates the screen properties.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="screenId">The screen identifier.</param>
        void UpdateScreenProperties(string name, object value, int screenId);
    }
}
