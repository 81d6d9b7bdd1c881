/*
 * Wraps DomainEntity<Guid> for editing. The model adds an 80-character limit and a label to the
 * name and marks the ID as key. The view model bundles one record with the full entity list and
 * the DomainObjectRole grid.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class DomainEntityViewModel
    {
        public WebSite.Models.Extender.DomainEntityModel Domain { get; set; }
        public IEnumerable<DomainEntity<System.Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class DomainEntityModel : DomainEntity<Guid>
    {     
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Entidad: ")]
        public override string DomainEntityName { get => base.DomainEntityName; set => base.DomainEntityName = value; } 

        [Key]
        public override Guid DomainEntityID { get => base.DomainEntityID; set => base.DomainEntityID = value; }

        /// <summary>
        /// The description and DomainEntityParentID carry no annotations, so they bind without
        /// length checks or labels.
        /// </summary>
        public override string DomainEntityDescription { get => base.DomainEntityDescription; set => base.DomainEntityDescription = value; }
        
        public override Guid DomainEntityParentID { get => base.DomainEntityParentID; set => base.DomainEntityParentID = value; }

    }
}
