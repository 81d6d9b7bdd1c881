/*
 * Adapts the generic domain entity, with Guid keys, for MVC views. Each override only forwards to
 * the base property while attaching data-annotation metadata: a key marker and Spanish display
 * labels. The entity links a criteria template to a criterion with a weight and two boolean flags.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class TemplatePodiumCriteriaTemplateModel : TemplatePodiumCriteriaTemplate<Guid>
    {
        /// <summary>
        /// Tells metadata-driven consumers, such as grids and editors, which property identifies a
        /// row.
        /// </summary>
        [Key]
        public override Guid TemplatePodiumCriteriaTemplateID { get => base.TemplatePodiumCriteriaTemplateID; set => base.TemplatePodiumCriteriaTemplateID = value; }

        [Display(Name = "Plantilla: ")] 
        public override PodiumCriteriaTemplate<Guid> PodiumCriteriaTemplate { get => base.PodiumCriteriaTemplate; set => base.PodiumCriteriaTemplate = value; }

        [Display(Name = "Criterio")]
        public override PodiumCriteria<Guid> PodiumCriteria { get => base.PodiumCriteria; set => base.PodiumCriteria = value; }

        /// <summary>
        /// No Range or Required attribute is set, so annotation-based validation accepts any
        /// decimal value here.
        /// </summary>
        [Display(Name = "Peso")]
        public override decimal TemplatePodiumCriteriaTemplateWeight { get => base.TemplatePodiumCriteriaTemplateWeight; set => base.TemplatePodiumCriteriaTemplateWeight = value; }

        /// <summary>
        /// The two flags are independent, so nothing here stops both from being true at once.
        /// </summary>
        [Display(Name = "1° Factor Desempate")]
        public override bool TemplatePodiumCriteriaTemplateFirstUnequal { get => base.TemplatePodiumCriteriaTemplateFirstUnequal; set => base.TemplatePodiumCriteriaTemplateFirstUnequal = value; }

        [Display(Name = "2° Factor Desempate")]
        public override bool TemplatePodiumCriteriaTemplateSecondUnequal { get => base.TemplatePodiumCriteriaTemplateSecondUnequal; set => base.TemplatePodiumCriteriaTemplateSecondUnequal = value; }
    }
}
