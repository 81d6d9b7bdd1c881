/*
 * Bundles what a city screen needs: the city being edited, a list of cities, membership roles for
 * a grid, and flat ids for binding.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class CityViewModel
    {
        public CityModel Domain { get; set; }

        public IEnumerable<City<Guid>> ListOptions { get; set; }

        public Guid Identifier { get; set; }

        /// <summary>
        /// Guid.Empty when no state was selected or posted.
        /// </summary>
        public Guid GeographicalStateID { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
}
