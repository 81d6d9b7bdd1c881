/*
 * Holds view data for rehabilitate reasons. The view model pairs the reason under edit with the
 * existing reasons and a membership grid, and RehabilitateReasonModel adds label, length and key
 * metadata to the base reason.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;

namespace WebSite.Models.Extender
{
    public class RehabilitateReasonViewModel
    {
        public RehabilitateReasonModel Domain { get; set; }
        public IEnumerable<RehabilitateReason<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class RehabilitateReasonModel : RehabilitateReason<Guid>
    {
        /// <summary>
        /// Model validation rejects a name longer than 80 characters; the value itself is still
        /// kept in the base property.
        /// </summary>
        [Display(Name = "Razón: ")]
        [DataType(DataType.Text), StringLength(80)]
        public override string RehabilitateReasonName { get => base.RehabilitateReasonName; set => base.RehabilitateReasonName = value; }

        [Key]
        public override Guid RehabilitateReasonID { get => base.RehabilitateReasonID; set => base.RehabilitateReasonID = value; }
    }
}
