/*
 * Holds the company being edited together with flat ids for its sector, type and license type,
 * which a form can bind from select lists, unlike the object references on CompanyModel.
 */
using Galsavel.Milefen.Core.Domain.Company;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

namespace WebSite.Models.Extender
{
    public class CompanyViewModel
    {
        public Guid CorporateSectorID { get; set; }

        public Guid CompanyTypeID { get; set; }

        public Guid CompanyTypeLicenseID { get; set; }

        public CompanyModel Domain { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        public bool SubTabVisible { get; set; }
    }
}
