/*
 * Gathers a customer address record and list with flat ids for the customer, purpose, country and
 * city, a membership grid and a SubTabVisible flag.
 */
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;

namespace WebSite.Models.Extender
{
    public class CustomerAddressViewModel
    {
        public IEnumerable<CustomerAddress<Guid>> ListOptions { get; set; }

        public CustomerAddressModel Domain { get; set; }

        public Guid Identifier { get; set; }

        public Guid CustomerID { get; set; }

        public Guid PurposeID { get; set; }

        public Guid CountryID { get; set; }

        /// <summary>
        /// Holds the id of the address's city; Guid.Empty when none is bound.
        /// </summary>
        public Guid CityIDAddress { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        public bool SubTabVisible { get; set; }
    }
}
