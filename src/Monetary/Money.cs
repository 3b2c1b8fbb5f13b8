namespace ProjectLegolas.Monetary;

/// <summary>
/// An amount in one currency. Adding or subtracting money of two different currencies throws.
/// </summary>
public class Money
{
    public Money(string currency, decimal amount) : this(Currency.From(currency), Amount.From(amount))
    {
    }

    public Money(Currency currency, Amount amount)
    {
        Currency = currency;
        Amount = amount;
    }

    public Currency Currency { get; }

    public Amount Amount { get; }

    public static Money operator +(Money left, Money right) =>
        new(left.Currency, left.Amount + SameCurrency(left, right).Amount);

    public static Money operator -(Money left, Money right) =>
        new(left.Currency, left.Amount - SameCurrency(left, right).Amount);

    /// <summary>
    /// The amount times the rate's amount, in the rate's currency: 100 USD at a rate of 1310 IQD
    /// gives 131000 IQD.
    /// </summary>
    public Money Exchange(Money rate) => new(rate.Currency, Amount * rate.Amount.Value);

    public static implicit operator Money(MoneyDto dto) => dto.ToMoney();

    public override string ToString() => $"{Amount} {Currency}";

    private static Money SameCurrency(Money left, Money right) => left.Currency == right.Currency
        ? right
        : throw new InvalidOperationException($"Cannot combine {left.Currency} with {right.Currency}");
}
