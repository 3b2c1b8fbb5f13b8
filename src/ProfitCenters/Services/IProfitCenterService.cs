using ProjectLegolas.ProfitCenters.Dtos;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.ProfitCenters.Services;

/// <summary>
/// Defines the contract for managing profit centers, including creation, retrieval, update, and deletion
/// operations.
/// </summary>
/// <remarks>Implementations of this interface provide asynchronous methods for working with profit center data
/// resources. All methods accept a cancellation token to support cooperative cancellation.</remarks>
public interface IProfitCenterService
{
    /// <summary>
    /// Takes a request rather than an entity, so callers never construct ProfitCenter directly.
    /// </summary>
    Task<ProfitCenter> AddAsync(AddProfitCenterRequest request, CancellationToken cancellationToken = default);

    Task<ProfitCenterId[]> GetWithDecendantsAsync(ProfitCenterId id, CancellationToken cancellationToken = default);

/// <summary>
/// TQuery must derive from GetProfitCentersQuery, matching the repository method it mirrors.
/// </summary>
Task<ProfitCenter[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default)
        where TQuery : GetProfitCentersQuery;

    Task<Dictionary<ProfitCenterId, ProfitCenter>> GetAsync(IEnumerable<ProfitCenterId> ids, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns the updated entity, unlike the repository's UpdateAsync.
    /// </summary>
    Task<ProfitCenter> UpdateAsync(UpdateProfitCenterRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes only an id, whereas the repository's DeleteAsync needs the entity itself.
    /// </summary>
    Task DeleteAsync(ProfitCenterId id, CancellationToken cancellationToken = default);
}
