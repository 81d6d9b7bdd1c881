/*
 * Holds what a podium criteria screen binds to: the criterion being edited as Domain, the existing
 * criteria as list choices, a separate identifier and a grid of role entries. Domain's class
 * overrides the base name and key only to attach a label, an 80-character limit and the key mark.
 * It forwards every read and write unchanged to the base entity.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;

namespace WebSite.Models.Extender
{
    public class PodiumCriteriaViewModel
    {
        #region Properties
        /// <summary>
        /// La instancia de la clase Domain
        /// </summary>
        public PodiumCriteriaModel Domain { get; set; }
        public IEnumerable<PodiumCriteria<Guid>> ListOptions { get; set; }
        public Guid Identifier { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        #endregion

    }
    public class PodiumCriteriaModel : PodiumCriteria<Guid>
    { 
        #region Properties
        /// <summary>
        /// El nombre del PodiumCriteria
        /// </summary>
        [Display(Name = "Criterio de Adjudicación: ")]
        [StringLength(80), DataType(DataType.Text)]
        public override string PodiumCriteriaName
        {
            // Null passes the length check, so this rule caps the name at 80 characters without
            // making it required.
            get
            {
                return base.PodiumCriteriaName;
            }
            set
            {
                base.PodiumCriteriaName = value;
            }
        }
        /// <summary>
        /// Gets or sets an identifier of PodiumCriteria.
        /// </summary>
        [Key()]
        public override Guid PodiumCriteriaID
        {
            get
            {
                return base.PodiumCriteriaID;
            }
            set
            {
                base.PodiumCriteriaID = value;
            }
        }
        #endregion
    }
}
