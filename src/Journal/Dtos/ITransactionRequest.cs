/*
 * Holds the fields shared by every transaction request, typed to the transaction it creates: an
 * optional id, the business, an optional timestamp, a note, a number, a type and an optional
 * profit center.
 */
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.ProfitCenters.Entities;
using System;

namespace ProjectLegolas.Journal.Dtos;

public interface ITransactionRequest<TTransaction> where TTransaction : Transaction
{
    TransactionId? Id { get; set; }
    Guid BusinessId { get; set; }
    DateTimeOffset? Timestamp { get; set; }
    string Note { get; set; }
    string Number { get; set; }
    string Type { get; set; }
    ProfitCenterId? ProfitCenterId { get; set; }
}
