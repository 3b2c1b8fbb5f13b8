using Vogen;

namespace ProjectLegolas.Monetary;

/// <summary>
/// A currency code, such as "USD" or "IQD".
/// </summary>
[ValueObject<string>]
public readonly partial struct Currency;
