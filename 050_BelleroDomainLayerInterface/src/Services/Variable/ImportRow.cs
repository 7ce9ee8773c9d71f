/*
 * One imported row: a string row type plus its values as a string array, both settable.
 */
namespace Bellero.DomainLayer.Interface.Services.Variable
{
    public class ImportRow
    {
        public string RowType { get; set; }

        public string[] RowValues { get; set; }
    }
}
