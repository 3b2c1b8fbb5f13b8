using Vogen;

namespace ProjectLegolas.Journal.Entities;

/// <summary>
/// Wraps a Ulid. Empty (Ulid.Empty) marks a transaction that has no id yet.
/// </summary>
[ValueObject<Ulid>]
public readonly partial struct TransactionId
{
    public static readonly TransactionId Empty = From(Ulid.Empty);

    public static bool operator >(TransactionId left, TransactionId right) => left.Value.CompareTo(right.Value) > 0;

    public static bool operator <(TransactionId left, TransactionId right) => left.Value.CompareTo(right.Value) < 0;
}
