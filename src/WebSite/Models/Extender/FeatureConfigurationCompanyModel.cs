/*
 * Supplies a view model for company feature configuration that holds a list of records, one record
 * being edited and the DomainObjectRole grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;

namespace WebSite.Models.Extender
{       
    public class FeatureConfigurationCompanyViewModel
    {
        public IEnumerable<FeatureConfigurationCompany<System.Guid>> ListOptions { get; set; }
        public FeatureConfigurationCompanyModel Domain { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
    /// <summary>
    /// This empty subclass adds nothing to FeatureConfigurationCompany&lt;Guid&gt;, so binding and
    /// validation follow the base type alone.
    /// </summary>
    public class FeatureConfigurationCompanyModel : FeatureConfigurationCompany<Guid>
    {
       
    }
}
