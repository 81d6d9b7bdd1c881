/*
 * Supplies risk-level data to the views. The view model holds the level under edit, the existing
 * levels and a membership grid, and RiskLevelModel annotates the base name, key and index.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;

namespace WebSite.Models.Extender
{
    public class RiskLevelViewModel
    {
        public RiskLevelModel Domain { get; set; }
        public IEnumerable<RiskLevel<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class RiskLevelModel : RiskLevel<Guid>
    {
        [Display(Name = "Nivel de riesgo: ")]
        [DataType(DataType.Text), StringLength(80)]
        public override string RiskLevelName { get => base.RiskLevelName; set => base.RiskLevelName = value; }

        [Key]
        public override Guid RiskLevelID { get => base.RiskLevelID; set => base.RiskLevelID = value; }

        /// <summary>
        /// Only a display label is attached here; the index carries no range attribute, so any int
        /// value passes validation at this layer.
        /// </summary>
        [Display(Name = "Índice de riesgo: ")]
        public override int RiskLevelIndex { get => base.RiskLevelIndex; set => base.RiskLevelIndex = value; }
    }
}
