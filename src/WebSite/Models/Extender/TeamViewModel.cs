/*
 * Backs the team screens. The view model holds the team under edit, the team list, an identifier,
 * a membership grid and a tab flag. TeamModel annotates the base team's name, key, state and
 * administrator.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Team;

namespace WebSite.Models.Extender
{
    public class TeamViewModel
    {
        public TeamModel Domain { get; set; }
        public IEnumerable<Galsavel.Milefen.Core.Domain.Team.Team<Guid>> ListOptions { get; set; }
        public Guid Identifier { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// Para cambio de pestañas
        /// </summary>
        public bool SubTabVisible { get; set; }
    }

    public class TeamModel : Galsavel.Milefen.Core.Domain.Team.Team<Guid>
    {
        [Display(Name = "Nombre equipo: ")]
        [DataType(DataType.Text), StringLength(80)]
        public override string TeamName { get => base.TeamName; set => base.TeamName = value; }

        [Key]
        public override Guid TeamID { get => base.TeamID; set => base.TeamID = value; }

        [Display(Name = "Estado: "), Required]
        public override bool TeamState { get => base.TeamState; set => base.TeamState = value; }

        /// <summary>
        /// The administrator is stored as a team member's Guid rather than as a TeamMember object,
        /// so the form binds a single identifier for it.
        /// </summary>
        [Display(Name = "Administrador: ")]
        public override Guid TeamMemberID { get => base.TeamMemberID; set => base.TeamMemberID = value; }
    }
}
