/*
 * Marks the concurrence entity's id as the key; every other override forwards to the base property
 * and adds no attribute, so it behaves exactly like the base member.
 */
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class ConcurrenceModel : Concurrence<Guid>
    {
        [Key]
        public override Guid ConcurrenceID { get => base.ConcurrenceID; set => base.ConcurrenceID = value; }

        /// <summary>
        /// DateTime is non-nullable here, so an unset date is DateTime.MinValue.
        /// </summary>
        public override DateTime ConcurrenceDate
        {
            get => base.ConcurrenceDate; set => base.ConcurrenceDate = value;
        }

        public override Guid ConcurrenceDocumentID
        {
            get => base.ConcurrenceDocumentID; set => base.ConcurrenceDocumentID = value;
        }

        /// <summary>
        /// Plain bool, so a value that is never set stays false.
        /// </summary>
        public override bool ConcurrenceLock
        {
            get => base.ConcurrenceLock; set => base.ConcurrenceLock = value;
        }

        public override ConcurrenceUser<Guid> ConcurrenceUser
        {
            get => base.ConcurrenceUser; set => base.ConcurrenceUser = value;
        }

        public override DocumentType<Guid> DocumentType
        {
            get => base.DocumentType;
            set => base.DocumentType = value;
        }
    }
}
