namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Function of a team member.
    /// </summary>
    public class TeamFunction<T>
    {
        public virtual T TeamFunctionID { get; set; }
        public virtual string TeamFunctionName { get; set; }
    }
}
