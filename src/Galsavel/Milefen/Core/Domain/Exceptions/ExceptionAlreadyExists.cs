using System;

namespace Galsavel.Milefen.Core.Domain.Exceptions
{
    /// <summary>
    /// Thrown when an entity to be saved already exists.
    /// </summary>
    public class ExceptionAlreadyExists : Exception
    {
        public ExceptionAlreadyExists()
        {
        }

        public ExceptionAlreadyExists(string message) : base(message)
        {
        }
    }
}
