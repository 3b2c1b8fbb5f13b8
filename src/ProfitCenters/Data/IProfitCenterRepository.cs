using System.Linq.Expressions;
using ProjectLegolas.ProfitCenters.Dtos;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.ProfitCenters.Data;

/// <summary>
/// Defines the contract for accessing and managing profit center data in the persistence layer.
/// </summary>
/// <remarks>IProfitCenterRepository provides methods for querying, creating, updating, and deleting profit
/// center entities. Implementations should ensure efficient data access and handle persistence concerns independently
/// from business logic. All methods are asynchronous and support cancellation. This interface is typically injected
/// into higher-level services to decouple data access from domain logic.</remarks>
public interface IProfitCenterRepository
{
/// <summary>
/// Accepts GetProfitCentersQuery or any subtype, so specialised queries share one entry point; the
/// result is an array, empty when nothing matches.
/// </summary>
Task<ProfitCenter[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default)
        where TQuery : GetProfitCentersQuery;

    Task<ProfitCenter?> FindAsync(ProfitCenterId id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns null rather than throwing when no entity satisfies the predicate.
    /// </summary>
    Task<ProfitCenter?> FindAsync(Expression<Func<ProfitCenter,bool >> predicate, CancellationToken cancellationToken = default);
    Task<ProfitCenter> AddAsync(ProfitCenter entity, CancellationToken cancellationToken = default);
    Task AddRangeAsync(IEnumerable<ProfitCenter> entities, CancellationToken cancellationToken = default);
    /// <summary>
    /// Overload that builds the entity from a request; like the entity overload it returns the
    /// added profit center.
    /// </summary>
    Task<ProfitCenter> AddAsync(AddProfitCenterRequest request, CancellationToken cancellationToken = default);
    Task AddRangeAsync(IEnumerable<AddProfitCenterRequest> requests, CancellationToken cancellationToken = default);
    Task UpdateAsync(ProfitCenter entity, CancellationToken cancellationToken = default);
    Task DeleteAsync(ProfitCenter entity, CancellationToken cancellationToken = default);
    /// <summary>
    /// Results are keyed by id, so repeated ids in the input map to a single entry.
    /// </summary>
    Task<Dictionary<ProfitCenterId, ProfitCenter>> GetAsync(IEnumerable<ProfitCenterId> ids, CancellationToken cancellationToken = default);
    /// <summary>
    /// The array covers the given center and everything below it in the hierarchy.
    /// </summary>
    Task<ProfitCenterId[]> GetWithDecendantsAsync(ProfitCenterId id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns an unexecuted query so callers can compose it into larger queries before it runs.
    /// </summary>
    IQueryable<ProfitCenterId> GetWithDecendantsQueryable(ProfitCenterId id);
    /// <summary>
    /// Add, update and delete stage changes; this call persists them and returns the count written.
    /// </summary>
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
