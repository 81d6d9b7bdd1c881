/*
 * Carries the data for a podium-criteria page: the criterion being edited, the existing ones, a
 * template and the Guids picked on the form, plus a role grid.
 */
#region Usings

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingPodiumCriteriaViewModel
    {
        public BiddingPodiumCriteriaModel Domain { get; set; }
        public IEnumerable<BiddingPodiumCriteria<System.Guid>> ListOptions { get; set; }
        /// <summary>
        /// Identifier is a separate Guid from the Guid in Domain; nothing here keeps the two in
        /// step.
        /// </summary>
        public System.Guid Identifier { get; set; }
        public System.Guid BiddingID { get; set; }
        public System.Guid PodiumCriteriaID { get; set; }
        public System.Guid PodiumCriteriaTemplateID { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShip { get; set; }
        [Display(Name = "Plantilla : ")]
        public Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<System.Guid> PodiumCriteriaTemplate { get; set; }
        /// <summary>
        /// ListBiddingPodiumCriteria is a List rather than an IEnumerable, so a view can index into
        /// it, and it is separate from ListOptions.
        /// </summary>
        public List<BiddingPodiumCriteria<System.Guid>> ListBiddingPodiumCriteria { get; set; }
        public BiddingPodiumCriteria<System.Guid> BiddingPodiumCriteria { get; set; }
    }
}
