/*
 * Read-only alarm group change payload holding an id, a new name and an old name; the constructor
 * takes the new name first.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmGroupChangedArgs : IEventSubscribeBase
    {
        public AlarmGroupChangedArgs(string name, string oldName, int id)
        {
            this.Name = name;
            this.OldName = oldName;
            this.Id = id;
        }

        public int Id       { get; }
        public string Name  { get; }
        public string OldName       { get; }
    }
}
