/*
 * Supplies team-function data to the views. The view model holds the function under edit, the
 * existing functions and a membership grid. TeamFunctionModel forwards the name and key to
 * TeamFunction<Guid> and adds a label, an 80-character limit and the key marker.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;

namespace WebSite.Models.Extender
{
    public class TeamFunctionViewModel
    {
        public TeamFunctionModel Domain { get; set; }
        public IEnumerable<TeamFunction<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }        
    }

    public class TeamFunctionModel : TeamFunction<Guid>
    {
        [Display(Name = "Función de equipo: ")]
        [DataType(DataType.Text), StringLength(80)]
        public override string TeamFunctionName { get => base.TeamFunctionName; set => base.TeamFunctionName = value; }

        [Key]
        public override Guid TeamFunctionID { get => base.TeamFunctionID; set => base.TeamFunctionID = value; }
    }
}
