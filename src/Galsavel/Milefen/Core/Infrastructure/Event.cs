using System;

namespace Galsavel.Milefen.Core.Infrastructure
{
    public enum TypeEvent
    {
        Error = 0,
        Warning = 1,
        Information = 2
    }

    /// <summary>
    /// An event sent to the activity registry (errors caught by the web site's filter).
    /// </summary>
    public class Event
    {
        public DateTime DateEvent { get; set; }
        public Exception Exception { get; set; }
        public string Message { get; set; }
        public string System { get; set; }
        public TypeEvent Type { get; set; }
    }
}
