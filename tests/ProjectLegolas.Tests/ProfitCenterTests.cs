/*
 * Runs the profit centre service end to end on a fresh in-memory ledger. One test builds a
 * three-level tree, plus one centre in another business, then checks descendant lookups, filtering
 * by business and by parent, and lookup by id, before renaming one centre and deleting another.
 * The second test checks that update and delete throw InvalidOperationException for an id that was
 * never added. Each test builds its own TestLedger, so the two share no stored data.
 */
using ProjectLegolas.ProfitCenters.Dtos;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Tests;

public class ProfitCenterTests
{
    [Fact]
    public async Task Profit_centres_are_added_read_updated_and_deleted()
    {
        var ledger = new TestLedger();
        var service = ledger.ProfitCenters;
        var region = await service.AddAsync(new AddProfitCenterRequest { Name = "Region", BusinessId = ledger.BusinessId });
        var shop = await service.AddAsync(new AddProfitCenterRequest { Name = "Shop", BusinessId = ledger.BusinessId, ParentId = region.Id });
        var counter = await service.AddAsync(new AddProfitCenterRequest { Name = "Counter", BusinessId = ledger.BusinessId, ParentId = shop.Id });
        // This centre belongs to a different random business, so the business filter below must
        // leave it out and the count stays at three.
        await service.AddAsync(new AddProfitCenterRequest { Name = "Elsewhere", BusinessId = Guid.NewGuid() });

        // Assert.Equal compares in order, so descendants are expected as the starting centre
        // first, then its child, then its grandchild; the call from shop shows the parent region
        // is not included.
        Assert.Equal([region.Id, shop.Id, counter.Id], await service.GetWithDecendantsAsync(region.Id));
        Assert.Equal([shop.Id, counter.Id], await service.GetWithDecendantsAsync(shop.Id));
        Assert.Equal(3, (await service.GetAsync(new GetProfitCentersQuery { BusinessId = ledger.BusinessId })).Length);
        // Assert.Same requires the parent query to return the very instance AddAsync handed back,
        // not an equal copy.
        Assert.Same(shop, Assert.Single(await service.GetAsync(new GetProfitCentersQuery { ParentId = region.Id })));
        // The id lookup is indexed by the id itself, so a missing id would throw here rather than
        // return null.
        Assert.Equal("Counter", (await service.GetAsync([counter.Id]))[counter.Id].Name);

        var renamed = await service.UpdateAsync(new UpdateProfitCenterRequest { Id = shop.Id, Name = "Main shop" });
        Assert.Equal("Main shop", (await service.GetAsync([shop.Id]))[shop.Id].Name);
        // UpdateAsync is required to return the same instance that AddAsync returned for this
        // centre.
        Assert.Same(shop, renamed);

        await service.DeleteAsync(counter.Id);
        // After deletion an id lookup yields an empty result instead of throwing.
        Assert.Empty(await service.GetAsync([counter.Id]));
    }

    [Fact]
    public async Task Update_and_delete_refuse_an_unknown_id()
    {
        var service = new TestLedger().ProfitCenters;
        // A newly generated id has never been stored, so both calls below must fail.
        var unknown = ProfitCenterId.New();

        await Assert.ThrowsAsync<InvalidOperationException>(() => service.UpdateAsync(new UpdateProfitCenterRequest { Id = unknown, Name = "x" }));
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.DeleteAsync(unknown));
    }
}
