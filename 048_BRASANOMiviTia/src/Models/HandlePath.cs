/*
 * Plain data for one path between two handles: a command string, an integer data list, and start
 * and end ids. SelectLayer uses the start and end ids together as the path's key. New paths start
 * visible.
 */
using System.Collections.Generic;

using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.Models
{
    public class HandlePath : IHandlePath
    {
        public HandlePath(string commands, IList<int> data, int startId, int endId)
        {
            Commands = commands;
            Data = data;
            StartId = startId;
            EndId = endId;
            IsVisible = true;
        }

        public string Commands { get; set; }

        public IList<int> Data { get; set; }

        public int EndId { get; set; }

        public bool IsVisible { get; set; }

        public int StartId { get; set; }
    }
}
