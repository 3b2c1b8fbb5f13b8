/*
 * Carries only an optional timestamp and a note for updating a transaction.
 */
using System;

namespace ProjectLegolas.Journal.Dtos;

public interface IUpdateTransactionRequest
{
    DateTimeOffset? Timestamp { get; set; }
    string Note { get; set; }
}
