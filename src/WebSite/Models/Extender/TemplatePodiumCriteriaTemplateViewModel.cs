/*
 * Holds view data for template podium criteria records: the existing records, the one under edit,
 * template and criterion identifiers, a membership grid and a tab-visibility flag.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;

namespace WebSite.Models.Extender
{
    public class TemplatePodiumCriteriaTemplateViewModel
    {
        public IEnumerable<TemplatePodiumCriteriaTemplate<Guid>> ListOptions { get; set; }

        public TemplatePodiumCriteriaTemplateModel Domain { get; set; }

        public Guid Identifier { get; set; }
        /// <summary>
        /// PodiumCriteriaTemplateID and PodiumCriteriaID hold the two related records as bare
        /// identifiers, separate from Domain.
        /// </summary>
        public Guid PodiumCriteriaTemplateID { get; set; }
        public Guid PodiumCriteriaID { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// Para cambio de pestañas
        /// </summary>
        public bool SubTabVisible { get; set; }
    }
}
