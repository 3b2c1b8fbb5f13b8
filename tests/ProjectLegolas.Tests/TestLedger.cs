/*
 * Builds a self-contained ledger for tests. It registers the in-memory repositories, the number
 * generators, a chart of accounts, the profit centre service and the journal as singletons in one
 * service provider. The properties resolve from that provider on each access, so repeated reads
 * within one ledger return the same instances. Each instance has its own random BusinessId.
 * SeededAsync also seeds the chart for that business, which AccountAsync needs to find accounts by
 * number.
 */
using Microsoft.Extensions.DependencyInjection;
using ProjectLegolas.Accounts.Data;
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Data;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.ProfitCenters.Data;
using ProjectLegolas.ProfitCenters.Services;
using ProjectLegolas.Stubs;

namespace ProjectLegolas.Tests;

/// <summary>
/// The library joined as a caller joins it: in-memory storage, a chart of accounts, the journal
/// and the profit centre service, resolved from one service provider. Each test gets its own.
/// </summary>
public class TestLedger
{
    public TestLedger(bool iraqiChart = true)
    {
        // Everything is a singleton, so all services resolved from one ledger see the same
        // repositories and store; the open generic registration serves ITransactionRepository for
        // any transaction type.
        var services = new ServiceCollection()
            .AddSingleton<InMemoryStore>()
            .AddSingleton<IAccountRepository<Account>, InMemoryAccountRepository<Account>>()
            .AddSingleton<IJournalEntryRepository<JournalEntry>, InMemoryJournalEntryRepository>()
            .AddSingleton(typeof(ITransactionRepository<>), typeof(InMemoryTransactionRepository<>))
            .AddSingleton<IProfitCenterRepository, InMemoryProfitCenterRepository>()
            .AddSingleton<ITransactionNumberGenerator, SequentialTransactionNumberGenerator>()
            .AddSingleton<IAccountNumberGenerator<Account>, StandardAccountNumberGenerator<Account>>()
            .AddSingleton<IProfitCenterService, ProfitCenterService>()
            .AddSingleton<IJournal, ProjectLegolas.Journal.Data.Journal>();
        // The flag picks between the two chart implementations; the default and SeededAsync use
        // the Iraqi chart.
        if (iraqiChart)
            services.AddSingleton<IChartOfAccounts<Account>, IraqiChartOfAccounts<Account>>();
        else
            services.AddSingleton<IChartOfAccounts<Account>, ChartOfAccounts>();
        Services = services.BuildServiceProvider();
    }

    public IServiceProvider Services { get; }
    /// <summary>
    /// A new id for each ledger, which tests put on requests and queries to scope their data to
    /// this business.
    /// </summary>
    public Guid BusinessId { get; } = Guid.NewGuid();
    public InMemoryStore Store => Services.GetRequiredService<InMemoryStore>();
    public IAccountRepository<Account> Accounts => Services.GetRequiredService<IAccountRepository<Account>>();
    public IChartOfAccounts<Account> Chart => Services.GetRequiredService<IChartOfAccounts<Account>>();
    public IJournal Journal => Services.GetRequiredService<IJournal>();
    public IProfitCenterService ProfitCenters => Services.GetRequiredService<IProfitCenterService>();

    /// <summary>
    /// Seeding lives in a static factory because it has to be awaited, which a constructor cannot
    /// do.
    /// </summary>
    public static async Task<TestLedger> SeededAsync()
    {
        var ledger = new TestLedger();
        await ledger.Chart.SeedAsync(ledger.BusinessId);
        return ledger;
    }

    /// <summary>
    /// The first transactional account of the business with this number.
    /// </summary>
    public async Task<Account> AccountAsync(string number) =>
        (await Chart.GetAsync(new GetAccountsQuery<Account>
        {
            BusinessId = BusinessId, Numbers = [number], IsTransactional = true
        })).First();
}
