using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Status of a bidding; the flags mark the default, locked, published and finished states, and
    /// BiddingStatusOption lists the statuses it can move to.
    /// </summary>
    public class BiddingStatus<T>
    {
        public virtual T BiddingStatusID { get; set; }
        public virtual string BiddingStatusName { get; set; }
        public virtual bool BiddingStatusDefault { get; set; }
        public virtual bool BiddingStatusLock { get; set; }
        public virtual bool BiddingStatusPublish { get; set; }
        public virtual bool BiddingStatusFinished { get; set; }
        public virtual int BiddingStatusOrder { get; set; }
        public virtual List<BiddingStatus<T>> BiddingStatusOption { get; set; }
    }
}
