/*
 * Provides the form model and view model for geographical states, each of which belongs to a
 * country. GeographicalStateModel forwards every override to GeographicalState<Guid> and attaches
 * an 80-character name limit, labels and the Key marker.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Customer;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace WebSite.Models.Extender
{
    public class GeographicalStateViewModel
    {
        public Models.Extender.GeographicalStateModel Domain { get; set; }
        public IEnumerable<GeographicalState<Guid>> ListOptions { get; set; }
        public Guid Identifier { get; set; }
        /// <summary>
        /// CountryID is the bare Guid of the owning country, while Domain.Country holds the full
        /// Country object.
        /// </summary>
        public Guid CountryID { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
    public class GeographicalStateModel : GeographicalState<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Nombre: ")]
        public override string GeographicalStateName { get => base.GeographicalStateName; set => base.GeographicalStateName = value; }

        [Key]
        public override Guid GeographicalStateID { get => base.GeographicalStateID; set => base.GeographicalStateID = value; }

        /// <summary>
        /// No Required attribute is set, so annotation validation does not flag a missing country.
        /// </summary>
        [Display(Name = "País: ")]
        public override Country<Guid> Country { get => base.Country; set => base.Country = value; }
    }
}
