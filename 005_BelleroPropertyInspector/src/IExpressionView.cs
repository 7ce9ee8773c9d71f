namespace Bellero.PropertyInspector
{
    /// <summary>
    /// The expression editor view, resolved from the container and shown with an <see cref="IExpression"/>.
    /// </summary>
    public interface IExpressionView
    {
    }
}
