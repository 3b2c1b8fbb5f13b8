/*
 * Checks each filter of GetTransactionsQuery against the journal of a seeded ledger. Three cash
 * transfers are appended one day apart, with ids built from their own timestamps so that id order
 * matches time order. The second transfer carries a note, and the third goes to a customer account
 * under a profit centre. Each assertion sets one filter and compares the ids returned, in order,
 * with the transfers it should match.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;
using ProjectLegolas.ProfitCenters.Dtos;

namespace ProjectLegolas.Tests;

public class QueryTests
{
    [Fact]
    public async Task GetTransactionsQuery_applies_each_filter()
    {
        // The chart must be seeded so that the account numbers looked up below exist for this
        // business.
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var otherCash = await ledger.AccountAsync("18112");
        var customer = await ledger.AccountAsync("18411");
        var centre = await ledger.ProfitCenters.AddAsync(new AddProfitCenterRequest { Name = "Shop", BusinessId = ledger.BusinessId });
        var start = new DateTimeOffset(2026, 3, 1, 0, 0, 0, TimeSpan.Zero);
        var transfers = new List<CashTransferTransaction>();
        for (var i = 0; i < 3; i++)
        {
            // Each id is a ULID made at that day's timestamp, so a, b and c sort in time order,
            // and IdGt and IdLt can be checked against b.
            var transfer = Transaction.Create<CashTransferTransaction, CashTransferRequest>(new CashTransferRequest
            {
                Id = TransactionId.From(Ulid.NewUlid(start.AddDays(i))), BusinessId = ledger.BusinessId, FromAccountId = cash.Id, ToAccountId = i == 2 ? customer.Id : otherCash.Id,
                Money = new MoneyDto("IQD", 10m), Timestamp = start.AddDays(i), Note = i == 1 ? "rent" : "",
                ProfitCenterId = i == 2 ? centre.Id : null
            });
            // CreatedAt is overwritten with the same day so the CreatedAt bounds below compare
            // against known values.
            transfer.CreatedAt = start.AddDays(i);
            await ledger.Journal.AppendAsync(transfer);
            transfers.Add(transfer);
        }
        async Task<TransactionId[]> Ids(GetTransactionsQuery<CashTransferTransaction> query) =>
            (await ledger.Journal.GetTransactionsAsync(query)).Select(x => x.Id).ToArray();
        var (a, b, c) = (transfers[0].Id, transfers[1].Id, transfers[2].Id);

        // Null or empty collections and a null query text must count as no filter, so all three
        // come back.
        Assert.Equal([a, b, c], await Ids(new() { Ids = null!, ProfitCenterIds = [], Query = null!, AccountIds = [] }));
        Assert.Equal([a, c], await Ids(new() { Ids = [a, c] }));
        Assert.Empty(await Ids(new() { BusinessId = Guid.NewGuid() }));
        // IdGt and IdLt are strict, so b itself is excluded from both results.
        Assert.Equal([c], await Ids(new() { IdGt = b }));
        Assert.Equal([a], await Ids(new() { IdLt = b }));
        // The timestamp bounds are inclusive: the day-one transfer b shows up under both GTE and
        // LTE.
        Assert.Equal([b, c], await Ids(new() { TimestampGTE = start.AddDays(1) }));
        Assert.Equal([a, b], await Ids(new() { TimestampLTE = start.AddDays(1) }));
        Assert.Equal([b, c], await Ids(new() { CreatedAtGTE = start.AddDays(1) }));
        // A CreatedAtLTE equal to the first day keeps only a, which shows that this bound is
        // inclusive too.
        Assert.Equal([a], await Ids(new() { CreatedAtLTE = start }));
        Assert.Equal([c], await Ids(new() { ProfitCenterIds = [centre.Id] }));
        Assert.Equal([b], await Ids(new() { Query = "rent" }));
        // Query matches the generated transaction number as well as the note text.
        Assert.Equal([c], await Ids(new() { Query = transfers[2].Number }));
        // Only c posts to the customer account; a and b go to the second cash account.
        Assert.Equal([c], await Ids(new() { AccountIds = [customer.Id] }));
        // Offset 1 with limit 1 skips a and takes one, so paging follows the same id order as the
        // unfiltered result.
        Assert.Equal([b], await Ids(new() { Offset = 1, Limit = 1 }));
    }
}
