/*
 * Carries a concurrence record, a list of concurrences and a membership grid, plus a labelled Code
 * string that exists only on this view model.
 */
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class ConcurrenceViewModel
    {
        public ConcurrenceModel Domain { get; set; }

        public IEnumerable<Concurrence<Guid>> ListOptions { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// No length limit or Required rule, so any string or null binds.
        /// </summary>
        [Display(Name = "Código: ")]
        public string Code { get; set; }

    }
}
