using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Microsoft.Practices.Prism.Mvvm;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// LaunchControlPanel view    
    /// </summary>
    public class LaunchControlPanelOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LaunchControlPanelOperatorBlockViewModel(AbstractToken token) : base(token) { }
        /// <summary>
        /// Will it adopt by "always be placed on the top" ON
        /// </summary>
        public bool AlwaysOnTop
        {
            get { return Model.AlwaysOnTop; }
            set { Model.AlwaysOnTop = value; }
        }       
        /// <summary>
        /// Will I ask a launch place with the upper left coordinates of the desktop
        /// </summary>
        public bool LocationOnDesktop
        {
            get { return Model.LocationOnDesktop; }
            set { Model.LocationOnDesktop = value; }
        }
        /// <summary>
        /// Window height
        /// </summary>
        public int WindowHeight
        {
            get { return Model.WindowHeight; }
            set { Model.WindowHeight = value; }
        }
        /// <summary>
        /// Window width
        /// </summary>
        public int WindowWidth
        {
            get { return Model.WindowWidth; }
            set { Model.WindowWidth = value; }
        }
        /// <summary>
        /// It is the abscissa of launch place
        /// </summary>
        public int XCoordinate
        {
            get { return Model.XCoordinate; }
            set { Model.XCoordinate = value; }
        }
        /// <summary>
        /// It is ordinate of launch place
        /// </summary>
        public int YCoordinate
        {
            get { return Model.YCoordinate; }
            set { Model.YCoordinate = value; }
        }
        /// <summary>
        /// Model
        /// </summary>
        private LaunchControlPanelOperatorToken Model
        {
            get { return this.GetModel<LaunchControlPanelOperatorToken>(); }
        }
    }
}
