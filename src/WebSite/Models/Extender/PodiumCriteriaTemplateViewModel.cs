/*
 * Carries what a podium criteria template screen binds to. The view model bundles the template
 * being edited, the existing templates as choices, a separate identifier, a grid of role entries
 * and a sub-tab flag. The nested subclass stores nothing of its own: it overrides the template's
 * name and key only to attach a label, a length limit and the key mark, and passes each read and
 * write through to the base entity.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class PodiumCriteriaTemplateViewModel
    {
        #region Properties
        public IEnumerable<PodiumCriteriaTemplate<Guid>> ListOptions { get; set; }
        public PodiumCriteriaTemplateModel Domain { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public Guid Identifier { get; set; }
        public bool SubTabVisible { get; set; }
        #endregion
    }

    public class PodiumCriteriaTemplateModel : PodiumCriteriaTemplate<Guid>
    {
        #region Properties
        /// <summary>
        /// El nombre del PodiumCriteriaTemplate
        /// </summary>
        [Display(Name = "Plantilla de Criterios: ")]
        [StringLength(150), DataType(DataType.Text)]
        public override string PodiumCriteriaTemplateName
        {
            // Names longer than 150 characters fail validation. That is wider than the
            // 80-character cap used by the sibling criteria model.
            get
            {
                return base.PodiumCriteriaTemplateName;
            }
            set
            {
                base.PodiumCriteriaTemplateName = value;
            }
        }

        /// <summary>
        /// Gets or sets an identifier of PodiumCriteriaTemplate.
        /// </summary>
        [Key()]
        public override Guid PodiumCriteriaTemplateID
        {
            get
            {
                return base.PodiumCriteriaTemplateID;
            }
            set
            {
                base.PodiumCriteriaTemplateID = value;
            }
        }
        #endregion

        #region Constructors

        #endregion
    }
}
