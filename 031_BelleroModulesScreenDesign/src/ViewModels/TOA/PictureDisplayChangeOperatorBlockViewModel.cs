/*
 * Offers every PictureDisplayOperations value as a choice and passes the chosen one straight to
 * and from a PictureDisplayChangeOperatorToken. Everything else comes from the inherited
 * ScreenObjectSelectActionBlockViewModel.
 */
using System;
using System.Collections; 
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens; 
 
namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>    
    /// PictureDisplayChange view    
    /// </summary>
    public class PictureDisplayChangeOperatorBlockViewModel : ScreenObjectSelectActionBlockViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PictureDisplayChangeOperatorBlockViewModel(AbstractToken token) : base(token) { }
        /// <summary>
        /// get operation list 
        /// </summary>
        public IEnumerable Operations
        {
            // A new array of all values, in the same unsigned-magnitude order, on each read.
            get { return Enum.GetValues(typeof(PictureDisplayOperations)); }
        } 

        /// <summary>
        /// Selected operation
        /// </summary>
        public PictureDisplayOperations SelectedOperation
        {
            get { return Model.SelectedOperation; }
            // Stored on the token as given; no notification is raised from this setter.
            set { Model.SelectedOperation = value; }
        }         

        /// <summary>
        /// Model
        /// </summary>
        private PictureDisplayChangeOperatorToken Model
        {
            get { return this.GetModel<PictureDisplayChangeOperatorToken>(); }
        }
    }
}
