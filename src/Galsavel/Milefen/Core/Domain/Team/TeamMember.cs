namespace Galsavel.Milefen.Core.Domain.Team
{
    /// <summary>
    /// Member of a team, with the function it has.
    /// </summary>
    public class TeamMember<T>
    {
        public virtual T TeamMemberID { get; set; }
        public virtual string TeamMemberName { get; set; }
        public virtual Team<T> Team { get; set; }
        public virtual IFF.TeamFunction<T> TeamFunction { get; set; }
        public virtual bool TeamMemberState { get; set; }
        public virtual bool TeamMemberAdmin { get; set; }
    }
}
