using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Rules
{
    /// <summary>
    /// Fault detail sent when business rules reject an entity of type T: one error per broken
    /// rule.
    /// </summary>
    public class RuleException<T>
    {
        public List<RuleError> Errors { get; set; }
    }

    /// <summary>
    /// One broken rule and its message.
    /// </summary>
    public class RuleError
    {
        public string ErrorMessage { get; set; }
    }
}
