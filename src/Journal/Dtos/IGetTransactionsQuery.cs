/*
 * Describes the filters for reading transactions of one type: ids, business, id and timestamp
 * ranges, creation-time ranges, profit centers, a text query and account ids, plus offset and
 * limit for paging. Nullable bounds can be left unset. GetFiltered takes a queryable and returns
 * one with these filters applied.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.ProfitCenters.Entities;
using System;
using System.Linq;

namespace ProjectLegolas.Journal.Dtos;

public interface IGetTransactionsQuery<TTransaction> where TTransaction : Transaction
{
    TransactionId[] Ids { get; set; }
    Guid? BusinessId { get; set; }
    TransactionId? IdGt { get; set; } 
    TransactionId? IdLt { get; set; }
    DateTimeOffset? TimestampGTE { get; set; }
    DateTimeOffset? TimestampLTE { get; set; }
    DateTimeOffset? CreatedAtGTE { get; set; }
    DateTimeOffset? CreatedAtLTE { get; set; }
    ProfitCenterId[] ProfitCenterIds { get; set; }
    string Query { get; set; }
    AccountId[] AccountIds { get; set; }
    int Offset { get; set; }
    int Limit { get; set; }
    IQueryable<TTransaction> GetFiltered(IQueryable<TTransaction> queryable);
}
