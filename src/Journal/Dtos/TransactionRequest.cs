using ProjectLegolas.Journal.Entities;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Journal.Dtos;

/// <summary>
/// Base of the request classes: the fields every transaction request shares.
/// </summary>
public abstract class TransactionRequest<TTransaction> : ITransactionRequest<TTransaction>
    where TTransaction : Transaction
{
    public TransactionId? Id { get; set; }
    public Guid BusinessId { get; set; }
    public DateTimeOffset? Timestamp { get; set; }
    public string Note { get; set; } = string.Empty;
    public string Number { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public ProfitCenterId? ProfitCenterId { get; set; }
}
