namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// This model interface is used to update the validation identifier name of model objects during save/save as. 
    /// Initially validation identifier name for all model objects are empty (string.Empty).
    /// When a project is saved, the validation identifier name will be assigned based on the screen name + '#' with different
    /// value for different model objects like
    /// AssociatePoint for Line, Arc,Arc180,Polygon model objects
    /// AssociatePointArrow for LineArrow model object
    /// HandPoint for Freehand model objects
    /// RotatingCenterPoint for RotatingBlock and LinearGauge model objects.
    /// RotatingOrigin for RotatingLine model object.
    /// The validation identifier name will be assigned only for the model objects which depends on other model objects.
    /// </summary>
    public interface IValidationNameIdentifier
    {        
        /// <summary>
        /// Sets the validation identifier name, which starts empty and is given a value when the
        /// project is saved.
        /// </summary>
        void UpdateValidationIdentifierName();        
    }
}
