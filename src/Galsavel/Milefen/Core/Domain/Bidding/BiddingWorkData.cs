using System;

namespace Galsavel.Milefen.Core.Domain.Bidding
{
    /// <summary>
    /// Draft data a user keeps while editing a bidding: the entity name and its value as JSON.
    /// </summary>
    public class BiddingWorkData<T>
    {
        public virtual T BiddingWorkDataID { get; set; }
        public virtual string BiddingWorkDataEntity { get; set; }
        public virtual Guid BiddingWorkDataUserID { get; set; }
        public virtual string BiddingWorkDataValue { get; set; }
    }
}
