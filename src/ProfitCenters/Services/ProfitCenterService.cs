/*
 * Serves profit centre requests by handing each one to the injected repository. Reads pass
 * straight through and return the repository's result. Each write calls the repository's add,
 * update or delete and then its SaveChangesAsync, in that order. Update and delete first load the
 * centre by id and throw InvalidOperationException when it is absent, before anything is written
 * or saved. Every public member is virtual and the repository field is protected, so a subclass
 * can replace any step.
 */
using ProjectLegolas.ProfitCenters.Data;
using ProjectLegolas.ProfitCenters.Dtos;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.ProfitCenters.Services;

/// <summary>
/// Goes through the repository for every call and saves each write with its SaveChangesAsync.
/// </summary>
public class ProfitCenterService(IProfitCenterRepository repository) : IProfitCenterService
{
    protected readonly IProfitCenterRepository Repository = repository;

    public virtual async Task<ProfitCenter> AddAsync(AddProfitCenterRequest request, CancellationToken cancellationToken = default)
    {
        var profitCenter = await Repository.AddAsync(request, cancellationToken);
        await Repository.SaveChangesAsync(cancellationToken);
        return profitCenter;
    }

    public virtual Task<ProfitCenterId[]> GetWithDecendantsAsync(ProfitCenterId id, CancellationToken cancellationToken = default)
    {
        return Repository.GetWithDecendantsAsync(id, cancellationToken);
    }

    public virtual Task<ProfitCenter[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default)
        where TQuery : GetProfitCentersQuery
    {
        return Repository.GetAsync(query, cancellationToken);
    }

    public virtual Task<Dictionary<ProfitCenterId, ProfitCenter>> GetAsync(IEnumerable<ProfitCenterId> ids, CancellationToken cancellationToken = default)
    {
        return Repository.GetAsync(ids, cancellationToken);
    }

    /// <summary>
    /// Only Name comes from the request; the loaded entity goes back to the repository, so its
    /// other fields keep their loaded values.
    /// </summary>
    public virtual async Task<ProfitCenter> UpdateAsync(UpdateProfitCenterRequest request, CancellationToken cancellationToken = default)
    {
        var profitCenter = await FindOrThrowAsync(request.Id, cancellationToken);
        profitCenter.Name = request.Name;
        await Repository.UpdateAsync(profitCenter, cancellationToken);
        await Repository.SaveChangesAsync(cancellationToken);
        return profitCenter;
    }

    public virtual async Task DeleteAsync(ProfitCenterId id, CancellationToken cancellationToken = default)
    {
        var profitCenter = await FindOrThrowAsync(id, cancellationToken);
        await Repository.DeleteAsync(profitCenter, cancellationToken);
        await Repository.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Shared by update and delete: a null from FindAsync becomes InvalidOperationException naming
    /// the id.
    /// </summary>
    private async Task<ProfitCenter> FindOrThrowAsync(ProfitCenterId id, CancellationToken cancellationToken)
    {
        return await Repository.FindAsync(id, cancellationToken)
               ?? throw new InvalidOperationException($"Profit center {id} not found");
    }
}
