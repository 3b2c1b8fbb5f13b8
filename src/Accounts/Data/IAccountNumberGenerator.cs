/*
 * Contract for producing account numbers, either one for a given account or a batch of count
 * numbers under one parent in a business.
 */
using ProjectLegolas.Accounts.Entities;

namespace ProjectLegolas.Accounts.Data;

public interface IAccountNumberGenerator<TAccount> where TAccount : Account
{
    Task<string> GenerateAsync(TAccount account, CancellationToken cancellationToken = default);
    
    Task<string[]> GenerateAsync(AccountId? parentId, Guid businessId, int count, CancellationToken cancellationToken = default);
    
}
