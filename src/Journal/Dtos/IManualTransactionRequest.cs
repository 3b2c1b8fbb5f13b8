/*
 * Describes a manual transaction whose entries are supplied directly as an array of
 * JournalEntryRequest.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Data;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;

public interface IManualTransactionRequest : ITransactionRequest<ManualTransaction>
{
    JournalEntryRequest[] Entries { get; set; }
}
