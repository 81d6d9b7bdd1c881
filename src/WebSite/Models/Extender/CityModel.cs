/*
 * Adds form metadata to the city entity; the overrides keep the base storage and only attach a
 * length limit, labels and the key marker.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class CityModel : City<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Nombre: ")]
        public override string CityName { get => base.CityName; set => base.CityName = value; }

        [Key]
        public override Guid CityID { get => base.CityID; set => base.CityID = value; }

        /// <summary>
        /// Label only; with no Required, a city can be bound with a null state.
        /// </summary>
        [Display(Name = "Departamento: ")]
        public override GeographicalState<Guid> GeographicalState { get => base.GeographicalState; set => base.GeographicalState = value; }
    }
}
