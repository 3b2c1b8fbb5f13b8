/*
 * Adds accounts to the Iraqi chart. It checks the flags, confirms the parent is present and not
 * deleted, and makes sure the trimmed name is unique within the business. It then fills a blank
 * number from AccountNumberGenerator, derives profit-center eligibility from the number's first
 * digit, and hands the account to Repository. A private helper maps eight common options to a
 * parent number from FrequentlyUsedOptionsParentNumbers and an Arabic name.
 */
using ProjectLegolas.Accounts.Entities;
using System.Linq.Expressions;

namespace ProjectLegolas.Accounts.Data;

public partial class IraqiChartOfAccounts<TAccount> : ChartOfAccounts<TAccount> where TAccount : Account, new()
{
    /// <summary>
    /// Maps an option to its parent number and Arabic account name. Only eight options have entries
    /// here; any other option, such as Cash or Vendors, throws NotImplementedException.
    /// </summary>
    private (string parentNumber, string name) GetFrequentlyUsedAccountNumberAndName(CommonAccountOption option) => option switch
    {
        CommonAccountOption.GivenDiscount => (FrequentlyUsedOptionsParentNumbers[CommonAccountOption.GivenDiscount], "الخصم الممنوح"),
        CommonAccountOption.ReceivedDiscount => (FrequentlyUsedOptionsParentNumbers[CommonAccountOption.ReceivedDiscount], "الخصم المكتسب"),
        CommonAccountOption.Inventory => (FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Inventory], "مخزون البضاعة بغرض البيع"),
        CommonAccountOption.SalesRevenue => (FrequentlyUsedOptionsParentNumbers[CommonAccountOption.SalesRevenue],
            "إيرادات المبيعات"),
        CommonAccountOption.Capital => (FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Capital], "رأس المال المدفوع"),
        CommonAccountOption.COGS => (FrequentlyUsedOptionsParentNumbers[CommonAccountOption.COGS], "تكلفة البضائع المباعة"),
        CommonAccountOption.InventoryDifferences => (FrequentlyUsedOptionsParentNumbers[CommonAccountOption.InventoryDifferences], "حساب فروقات مخزنية"),
        CommonAccountOption.CashDifferences => (FrequentlyUsedOptionsParentNumbers[CommonAccountOption.CashDifferences], "حساب فروقات نقدية"),
        _ => throw new NotImplementedException($"Option {option} is not implemented.")
    };

    public override async Task AddAsync(TAccount account, CancellationToken cancellationToken = default)
    {
        if (account.IsProfitCenterEligible && !account.IsTransactional)
        {
            throw new InvalidOperationException($"Account {account.Number} cannot be profit center eligible without being transactional.");
        }
        
        if (account.ParentId is not null)
        {
            // ensure parent exists
            var parent = await Repository.AnyAsync(x =>
                x.Id == account.ParentId.Value && x.DeletedAt == null, cancellationToken);

            if (!parent)
            {
                throw new InvalidOperationException($"Parent account {account.ParentId} not found");
            }
        }

        // Trimming before the uniqueness check makes the stored name the same as the compared one,
        // so " Cash " clashes with an existing "cash".
        account.Name = account.Name.Trim();

        // ensure name is unique in the same business
        var nameExists = await Repository.AnyAsync(x =>
            x.BusinessId == account.BusinessId && x.Name.ToUpper() == account.Name.ToUpper() && x.DeletedAt == null,
            cancellationToken);
        if (nameExists)
        {
            throw new InvalidOperationException($"Account with name {account.Name} already exists");
        }

        // A number supplied by the caller is kept as is; only blank or whitespace numbers are
        // generated.
        if (string.IsNullOrWhiteSpace(account.Number))
        {
            account.Number = await AccountNumberGenerator.GenerateAsync(account, cancellationToken);
        }

        // The generator may still return an empty string, for example a standard generator called
        // for an account with no parent, so the account is rejected here.
        if (string.IsNullOrWhiteSpace(account.Number))
        {
            throw new InvalidOperationException("Account number is required");
        }
        
        // Overwrites any caller value. A transactional account numbered "4/2" becomes eligible,
        // while "1/5" or a non-transactional "3/1" does not.
        account.IsProfitCenterEligible =
            account.IsTransactional && (account.Number.StartsWith('3') || account.Number.StartsWith('4'));

        await Repository.AddAsync(account, cancellationToken);
    }
}
