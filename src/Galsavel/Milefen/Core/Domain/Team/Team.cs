/*
 * A team record with its name, its state and a member key.
 */
using System;

namespace Galsavel.Milefen.Core.Domain.Team
{
    /// <summary>
    /// Team of company users.
    /// </summary>
    public class Team<T>
    {
        public virtual T TeamID { get; set; }
        public virtual string TeamName { get; set; }
        public virtual bool TeamState { get; set; }
        /// <summary>
        /// This is a plain Guid, not a TeamMember reference.
        /// </summary>
        public virtual Guid TeamMemberID { get; set; }
    }
}
