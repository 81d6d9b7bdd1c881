/*
 * Holds a manufacturer's key of type T and its name, with no logic.
 */
namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Product manufacturer.
    /// </summary>
    public class Manufacturer<T>
    {
        public virtual T ManufacturerID { get; set; }
        public virtual string ManufacturerName { get; set; }
    }
}
