using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// LaunchApplication view    
    /// </summary>
    public class LaunchApplicationOperatorBlockViewModel : AbstractActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LaunchApplicationOperatorBlockViewModel(AbstractToken token) : base(token) { }
        /// <summary>
        /// Will it adopt by "always be placed on the top" ON
        /// </summary>
        public bool AlwaysOnTop
        {
            get { return Model.AlwaysOnTop; }
            set { Model.AlwaysOnTop = value; }
        }
        /// <summary>
        /// Executable path
        /// </summary>
        public string ExePath
        {
            get { return Model.ExePath; }
            set { Model.ExePath = value; }
        }
        /// <summary>
        /// Will it seek all windows
        /// </summary>
        public bool FindWholeWindow
        {
            get { return Model.FindWholeWindow; }
            set { Model.FindWholeWindow = value; }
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
        /// Parameter
        /// </summary>
        public string Parameter
        {
            get { return Model.Parameter; }
            set { Model.Parameter = value; }
        }
        /// <summary>
        /// Will I permit multi-launch
        /// </summary>
        public bool PreventMultipleInstance
        {
            get { return Model.PreventMultipleInstance; }
            set { Model.PreventMultipleInstance = value; }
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
        /// Title name
        /// </summary>
        public string WindowTitle
        {
            get { return Model.WindowTitle; }
            set { Model.WindowTitle = value; }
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
        private LaunchApplicationOperatorToken Model
        {
            get { return this.GetModel<LaunchApplicationOperatorToken>(); }
        }
    }
}
