/*
 * Generates hierarchical numbers of the form {prefix}/{n} for child accounts. Both overloads ask
 * GetNumberAndChildCountAsync for a prefix and the last sequence number under the parent, then
 * append the next values. The prefix comes from the newest transactional child if there is one,
 * and otherwise from the parent's own number with a count of 0.
 */
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;

namespace ProjectLegolas.Accounts.Data;

public class StandardAccountNumberGenerator<TAccount>(
    IAccountRepository<TAccount> repository) : IAccountNumberGenerator<TAccount>
    where TAccount : Account
{
    protected readonly IAccountRepository<TAccount> Repository = repository;
    
    public async Task<string> GenerateAsync(
        TAccount account, CancellationToken cancellationToken = default)
    {
        if (!account.ParentId.HasValue)
        {
            return string.Empty; // no number if no parent
        }
        
        var (parentNumber, childCount) = await GetNumberAndChildCountAsync(
            account.ParentId.Value,
            account.BusinessId,
            cancellationToken);

        // Parent "12" with no transactional child gives "12/1"; a last child "12/3" gives "12/4".
        return $"{parentNumber}/{childCount + 1}";
    }

    public async Task<string[]> GenerateAsync(AccountId? parentId, Guid businessId, int count,
        CancellationToken cancellationToken = default)
    {
        if (!parentId.HasValue)
        {
            // Without a parent the result is empty whatever count is, so callers get fewer numbers
            // than they asked for.
            return [];
        }
        
        var (parentNumber, childCount) = await GetNumberAndChildCountAsync(
            parentId.Value,
            businessId,
            cancellationToken);

        var generatedNumbers = new string[count];

        for (int i = 0; i < count; i++)
        {
            // Last child "12/3" and count 2 produce "12/4" and "12/5".
            generatedNumbers[i] = $"{parentNumber}/{childCount + i + 1}";
        }
        
        return generatedNumbers;
    }

    /// <summary>
    /// Only transactional children are considered, and the newest by id wins, so non-transactional
    /// children never affect the sequence.
    /// </summary>
    private async Task<(string parentNumber, int childCount)> GetNumberAndChildCountAsync(
        AccountId parentId, Guid businessId,
        CancellationToken cancellationToken = default)
    {
        // get max/last child number
        // impossible to work without serializable isolation
        var lastChild = (await Repository.GetAsync(new GetAccountsQuery<TAccount>
        {
            ParentId = parentId,
            BusinessId = businessId,
            Limit = 1,
            Sort = "-id",
            IsTransactional = true,
        }, cancellationToken)).FirstOrDefault();

        if (lastChild is not null)
        {
            // format is {parentNumber}/{childCount}
            var numberSplit = lastChild.Number.Split('/');
            // Only numbers with a slash are accepted. The prefix, everything before the last
            // slash, is taken from the child's own number, not from the parent record.
            if (numberSplit.Length >= 2)
            {
                // "1/2/7" splits into the prefix "1/2" and the count 7; a non-integer last segment
                // makes int.Parse throw.
                return (string.Join('/', numberSplit[..^1]), int.Parse(numberSplit[^1]));
            }
            
            throw new InvalidOperationException("Invalid account number.");
        }

        // The parent is read only when no transactional child exists, so the existence and
        // business checks below apply only to that first-child path.
        var parent = await Repository.FindAsync(parentId, cancellationToken);

        if (parent is null)
        {
            throw new InvalidOperationException("Parent account not found.");
        }
        
        if (parent.BusinessId != businessId)
        {
            throw new InvalidOperationException("Parent account does not belong to the same business.");
        }

        return (parent.Number, 0);
    }
}
