/*
 * Carries team-member data. The view model holds the member under edit, the existing members, bare
 * team and team-function identifiers and a membership grid. TeamMemberModel annotates the base
 * name, key, team, function and the two status flags.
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
    public class TeamMemberViewModel
    {
        public TeamMemberModel Domain { get; set; }
        public IEnumerable<TeamMember<Guid>> ListOptions { get; set; }
        /// <summary>
        /// TeamID and TeamFunctionID are plain Guids beside the Team and TeamFunction objects on
        /// Domain, giving forms simple fields for the selected team and function.
        /// </summary>
        public Guid TeamID { get; set; }
        public Guid TeamFunctionID { get; set; }
        public Guid Identifier { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class TeamMemberModel : TeamMember<Guid>
    {
        [Display(Name = "Miembro de Equipo: ")]
        [DataType(DataType.Text), StringLength(80)]
        public override string TeamMemberName { get => base.TeamMemberName; set => base.TeamMemberName = value; }

        [Key]
        public override Guid TeamMemberID { get => base.TeamMemberID; set => base.TeamMemberID = value; }

        [Display(Name = "Equipo: ")]
        public override Galsavel.Milefen.Core.Domain.Team.Team<Guid> Team { get => base.Team; set => base.Team = value; }

        [Display(Name = "Función de Equipo: ")]
        public override TeamFunction<Guid> TeamFunction { get => base.TeamFunction; set => base.TeamFunction = value; }

        /// <summary>
        /// State and admin are independent booleans. DisplayFormat here only sets
        /// ApplyFormatInEditMode and changes no stored value.
        /// </summary>
        [Display(Name = "Estado: "), DisplayFormat(ApplyFormatInEditMode = true)]
        public override bool TeamMemberState { get => base.TeamMemberState; set => base.TeamMemberState = value; }

        [Display(Name = "Administrador: "), DisplayFormat(ApplyFormatInEditMode = true)]
        public override bool TeamMemberAdmin { get => base.TeamMemberAdmin; set => base.TeamMemberAdmin = value; }
    }
}
