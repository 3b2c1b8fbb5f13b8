/*
 * Ulid-backed profit centre id; New makes a fresh one from Ulid.NewUlid.
 */
using Vogen;

namespace ProjectLegolas.ProfitCenters.Entities;

[ValueObject<Ulid>]
public readonly partial struct ProfitCenterId
{
    public static ProfitCenterId New() => From(Ulid.NewUlid());
}
