/*
 * Carries the company type under edit, the list of existing types and a membership role grid for
 * the company type screens; every property stays null until set.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

namespace WebSite.Models.Extender
{
    public class CompanyTypeViewModel
    {
        public IEnumerable<CompanyType<Guid>> ListOptions { get; set; }

        public CompanyTypeModel Domain { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
}
