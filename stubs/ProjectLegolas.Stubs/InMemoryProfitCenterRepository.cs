// Stand-in for the profit centre storage that a caller of the library supplies, kept in memory.
using System.Linq.Expressions;
using ProjectLegolas.ProfitCenters.Data;
using ProjectLegolas.ProfitCenters.Dtos;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Stubs;

public class InMemoryProfitCenterRepository(InMemoryStore store) : IProfitCenterRepository
{
    public Task<ProfitCenter[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default)
        where TQuery : GetProfitCentersQuery =>
        Task.FromResult(store.ProfitCenters
            .Where(x => query.BusinessId == null || x.BusinessId == query.BusinessId)
            .Where(x => query.ParentId == null || x.ParentId == query.ParentId)
            .ToArray());

    public Task<ProfitCenter?> FindAsync(ProfitCenterId id, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.ProfitCenters.FirstOrDefault(x => x.Id == id));

    public Task<ProfitCenter?> FindAsync(Expression<Func<ProfitCenter, bool>> predicate,
        CancellationToken cancellationToken = default) =>
        throw new NotSupportedException();

    public Task<ProfitCenter> AddAsync(ProfitCenter entity, CancellationToken cancellationToken = default)
    {
        store.ProfitCenters.Add(entity);
        store.Changed();
        return Task.FromResult(entity);
    }

    public Task AddRangeAsync(IEnumerable<ProfitCenter> entities, CancellationToken cancellationToken = default) =>
        throw new NotSupportedException();

    public Task<ProfitCenter> AddAsync(AddProfitCenterRequest request, CancellationToken cancellationToken = default) =>
        AddAsync(new ProfitCenter
        {
            Id = ProfitCenterId.New(),
            Name = request.Name,
            BusinessId = request.BusinessId,
            BranchId = request.BranchId,
            ParentId = request.ParentId
        }, cancellationToken);

    public Task AddRangeAsync(IEnumerable<AddProfitCenterRequest> requests, CancellationToken cancellationToken = default) =>
        throw new NotSupportedException();

    public Task UpdateAsync(ProfitCenter entity, CancellationToken cancellationToken = default)
    {
        store.Replace(store.ProfitCenters, x => x.Id == entity.Id, entity, $"Profit center {entity.Id}");
        return Task.CompletedTask;
    }

    public Task DeleteAsync(ProfitCenter entity, CancellationToken cancellationToken = default)
    {
        store.Changed(store.ProfitCenters.RemoveAll(x => x.Id == entity.Id));
        return Task.CompletedTask;
    }

    public Task<Dictionary<ProfitCenterId, ProfitCenter>> GetAsync(IEnumerable<ProfitCenterId> ids,
        CancellationToken cancellationToken = default)
    {
        var idSet = ids.ToHashSet();
        return Task.FromResult(store.ProfitCenters.Where(x => idSet.Contains(x.Id)).ToDictionary(x => x.Id));
    }

    /// <summary>
    /// The centre itself and every centre below it, following ParentId down.
    /// </summary>
    public Task<ProfitCenterId[]> GetWithDecendantsAsync(ProfitCenterId id, CancellationToken cancellationToken = default)
    {
        var found = new List<ProfitCenterId> { id };
        for (var i = 0; i < found.Count; i++)
            found.AddRange(store.ProfitCenters.Where(x => x.ParentId == found[i]).Select(x => x.Id));
        return Task.FromResult(found.ToArray());
    }

    public IQueryable<ProfitCenterId> GetWithDecendantsQueryable(ProfitCenterId id) => throw new NotSupportedException();

    public Task<int> SaveChangesAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult(store.TakeChanges());
}
