/*
 * Adapts a weighted podium criterion attached to a bidding for MVC forms. The overrides add labels
 * and forward every value to the base entity. Each record pairs one bidding with one criterion, a
 * decimal weight and two tie-break flags.
 */
#region Usings

using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingPodiumCriteriaModel : BiddingPodiumCriteria<System.Guid>
    { 
        #region Properties

        [Key]
        public override System.Guid BiddingPodiumCriteriaID 
        { 
            get { return base.BiddingPodiumCriteriaID; }
            set { base.BiddingPodiumCriteriaID = value; }
        }

        [Display(Name = "Proveedor: ")]
        public override Galsavel.Milefen.Core.Domain.Bidding.Bidding<System.Guid> Bidding 
        { 
            get { return base.Bidding; }
            set { base.Bidding = value; }
        }

        [Display(Name = "Criterio: ")]
        public override Galsavel.Milefen.Core.Domain.IFF.PodiumCriteria<System.Guid> PodiumCriteria 
        { 
            get { return base.PodiumCriteria; }
            set { base.PodiumCriteria = value; }
        }

        /// <summary>
        /// Weight is a non-nullable decimal with no range attribute, so zero, negative values or
        /// weights that do not sum to any total all pass validation.
        /// </summary>
        [Display(Name = "Peso: ")]
        public override decimal BiddingPodiumCriteriaWeight 
        { 
            get { return base.BiddingPodiumCriteriaWeight; }
            set { base.BiddingPodiumCriteriaWeight = value; }
        }

        /// <summary>
        /// The two tie-break flags are independent booleans; nothing here stops both being true on
        /// one criterion or several criteria claiming the same position.
        /// </summary>
        [Display(Name = "1° Factor Desempate")]
        public override bool BiddingPodiumCriteriaFirstUnequal 
        { 
            get { return base.BiddingPodiumCriteriaFirstUnequal; }
            set { base.BiddingPodiumCriteriaFirstUnequal = value; }
        }
        
        [Display(Name = "2° Factor Desempate")]
        public override bool BiddingPodiumCriteriaSecondUnequal 
        { 
            get { return base.BiddingPodiumCriteriaSecondUnequal; }
            set { base.BiddingPodiumCriteriaSecondUnequal = value; }
        }

        #endregion
    }   
}
