/*
 * Generates plain integer account numbers by taking the number of the highest-id sibling under the
 * same parent and business and counting up from it.
 */
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;

namespace ProjectLegolas.Accounts.Data;

public class SerializedAccountNumberGenerator<TAccount>(
    IAccountRepository<TAccount> repository) : IAccountNumberGenerator<TAccount>
    where TAccount : Account
{
    protected readonly IAccountRepository<TAccount> Repository = repository;
    
    public virtual async Task<string> GenerateAsync(TAccount account,
        CancellationToken cancellationToken = default)
    {
        // Sorting by "-id" with Limit 1 picks the most recently added sibling, not the one with
        // the largest number.
        var nextAccount = (await Repository.GetAsync(new GetAccountsQuery<TAccount>
        {
            ParentId = account.ParentId,
            BusinessId = account.BusinessId,
            Limit = 1,
            Sort = "-id",
        }, cancellationToken)).FirstOrDefault();

        // With no sibling the base is "0", so the first account gets "1".
        var lastNumber = nextAccount?.Number ?? "0";
                
        // increment `?/number` by 1 -> `?/number+1`
        return (int.Parse(lastNumber) + 1).ToString();
    }

    public virtual async Task<string[]> GenerateAsync(AccountId? parentId, Guid businessId, int count, CancellationToken cancellationToken = default)
    {
        var nextAccount = (await Repository.GetAsync(new GetAccountsQuery<TAccount>
        {
            ParentId = parentId,
            BusinessId = businessId,
            Limit = 1,
            Sort = "-id",
        }, cancellationToken)).FirstOrDefault();

        var lastNumber = nextAccount?.Number ?? "0";
                
        // Every sibling number must parse as an int, or int.Parse throws.
        var parsedNumber = int.Parse(lastNumber);
        
        var generated = new string[count];

        // With a last number of "7" and count 3 this yields "8", "9" and "10"; a count of 0 gives
        // an empty array.
        for (int i = 0; i < count; i++)
        {
            // increment `?/number` by 1 -> `?/number+1`
            generated[i] = (parsedNumber + i + 1).ToString();
        }
        
        return generated;
    }
}
