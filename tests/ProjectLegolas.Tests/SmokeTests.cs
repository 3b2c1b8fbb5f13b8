namespace ProjectLegolas.Tests;

public class SmokeTests
{
    [Fact]
    public async Task Seeds()
    {
        var ledger = await TestLedger.SeededAsync();
        Assert.NotNull(await ledger.AccountAsync("18111"));
    }
}
