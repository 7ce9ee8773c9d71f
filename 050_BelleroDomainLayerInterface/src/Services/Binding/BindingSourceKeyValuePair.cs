/*
 * Base pair of an integer Id and a Name, both freely settable.
 */
namespace Bellero.DomainLayer.Interface.Services.Binding
{
    public class BindingSourceKeyValuePair
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
