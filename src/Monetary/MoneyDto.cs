/*
 * Carries a currency code and amount, convertible into a Money value.
 */
namespace ProjectLegolas.Monetary;

public record MoneyDto(string Currency, decimal Amount)
{
    public Money ToMoney() => new(Currency, Amount);
}
