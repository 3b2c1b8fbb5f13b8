/*
 * Validates new accounts before storing them, and supplies a default parent number and name for
 * each frequently used account option. AddAsync runs its checks in order: the profit-center flag
 * against the transactional flag, that the parent exists, and that no other account in the
 * business has the same name. It then fills in a missing number, recomputes profit-center
 * eligibility from that number and hands the account to Repository. The default-information lookup
 * takes its parent numbers from FrequentlyUsedOptionsParentNumbers and throws for any option it
 * does not list.
 */
using ProjectLegolas.Accounts.Entities;
using System.Linq.Expressions;

namespace ProjectLegolas.Accounts.Data;





#pragma warning disable RCS1197



public partial class IraqiIntlChartOfAccounts<TAccount> : ChartOfAccounts<TAccount> where TAccount : Account, new()
{
    /// <summary>
    /// Returns the parent account number and the default name for a common option. Only the listed
    /// options are handled, and every parent number depends on FrequentlyUsedOptionsParentNumbers
    /// holding an entry for that option.
    /// </summary>
    private (string parentNumber, string name) GetDefaultFrequentlyUsedAccountInformation(CommonAccountOption option)
    {
        return option switch
        {
            CommonAccountOption.GivenDiscount => (
                FrequentlyUsedOptionsParentNumbers[CommonAccountOption.GivenDiscount],
                "الخصم الممنوح"),
            CommonAccountOption.ReceivedDiscount => (
                FrequentlyUsedOptionsParentNumbers[CommonAccountOption.ReceivedDiscount],
                "الخصم المكتسب"),
            CommonAccountOption.Inventory => (
                FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Inventory],
                "مخزون البضاعة بغرض البيع"),
            CommonAccountOption.SalesRevenue => (
                FrequentlyUsedOptionsParentNumbers[CommonAccountOption.SalesRevenue],
                "إيرادات المبيعات"),
            CommonAccountOption.Capital => (
                FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Capital],
                "رأس المال المدفوع"),
            CommonAccountOption.COGS => (
                FrequentlyUsedOptionsParentNumbers[CommonAccountOption.COGS],
                "تكلفة البضائع المباعة"),
            CommonAccountOption.InventoryConsume => (
                FrequentlyUsedOptionsParentNumbers[CommonAccountOption.InventoryConsume],
                "حساب المخلفات والمستهلكات"),
            CommonAccountOption.InventoryLoss => (
                FrequentlyUsedOptionsParentNumbers[CommonAccountOption.InventoryLoss],
                "حساب المخلفات والمستهلكات"),
            CommonAccountOption.InventoryDifferences => (
                FrequentlyUsedOptionsParentNumbers[CommonAccountOption.InventoryDifferences],
                "حساب فروقات مخزنية"),
            CommonAccountOption.CashDifferences => (
                FrequentlyUsedOptionsParentNumbers[CommonAccountOption.CashDifferences],
                "حساب فروقات نقدية"),
            _ => throw new NotImplementedException($"Option {option} is not implemented.")
        };
    }


    public override async Task AddAsync(TAccount account, CancellationToken cancellationToken = default)
    {
        // This check uses the caller's flags before they are recomputed, so a non-transactional
        // account marked eligible is rejected rather than quietly corrected.
        if (account.IsProfitCenterEligible && !account.IsTransactional)
        {
            throw new InvalidOperationException(
                $"Account {account.Number} cannot be profit center eligible without being transactional.");
        }

        if (account.ParentId.HasValue)
        {
            // The parent counts only if it exists and its DeletedAt is still the default value,
            // meaning it has not been soft-deleted.
            if (!await Repository.AnyAsync(
                x => x.Id == account.ParentId.Value &&
                    x.DeletedAt == default,
                    cancellationToken))
            {
                throw new InvalidOperationException($"Parent account {account.ParentId} not found");
            }
        }

        // Trimming comes before the duplicate check, so " Cash " and "cash" are treated as the
        // same name.
        account.Name = account.Name.Trim();

        // Both sides are upper-cased, which makes the comparison case-insensitive. Only live
        // accounts of the same business are compared.
        if (await Repository.AnyAsync(
            x => x.BusinessId == account.BusinessId &&
                x.Name.ToUpper() == account.Name.ToUpper() &&
                x.DeletedAt == default,
                cancellationToken))
        {
            throw new InvalidOperationException($"Account with name {account.Name} already exists");
        }


        if (string.IsNullOrWhiteSpace(account.Number))
        {
            // A number is generated only when it is blank. A number supplied by the caller is kept
            // unchanged.
            account.Number = await AccountNumberGenerator.GenerateAsync(account, cancellationToken);
        }

        // This also catches a generator that returns a blank number.
        if (string.IsNullOrWhiteSpace(account.Number))
        {
            throw new InvalidOperationException("Account number is required");
        }


        // This replaces the caller's flag. For example, a transactional account numbered "4102"
        // becomes eligible, while one numbered "2101" is set to false.
        account.IsProfitCenterEligible = account.IsTransactional &&
            (account.Number.StartsWith("3") || account.Number.StartsWith("4"));

        await Repository.AddAsync(account, cancellationToken);
    }
}
