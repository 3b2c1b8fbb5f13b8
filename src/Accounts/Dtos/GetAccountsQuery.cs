/*
 * Holds filter, sort and paging options for listing accounts of type TAccount, and applies the
 * sort and paging parts to a query the caller passes in. GetSorted uses reflection to turn the
 * comma-separated Sort text into OrderBy and ThenBy calls, starting from any ordering InitialSort
 * supplies. GetSkipped then applies Skip and Take. Derived queries can override InitialSort, Skip,
 * Take, GetSorted and GetSkipped to change these defaults.
 */
using System.Linq.Expressions;
using System.Reflection;
using ProjectLegolas.Accounts.Data;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Accounts.Dtos;

public class GetAccountsQuery<TAccount>
    where TAccount : Account
{
    public AccountId[]? Ids { get; set; }

    public Guid? BusinessId { get; set; }

    public DateTimeOffset? CreatedAtGte { get; set; }

    public DateTimeOffset? CreatedAtLte { get; set; }

    public AccountId? ParentId { get; set; }

    public AccountId? IdGt { get; set; }

    public AccountId? IdLt { get; set; }

    public bool? IsTransactional { get; set; }

    public string? NumberPrefix { get; set; }

    public string[]? Numbers { get; set; }

    public string? Query { get; set; }

    /// <summary>
    /// Comma separated column names
    /// </summary>
    public string? Sort { get; set; }

    public int? Offset { get; set; }

    public int? Limit { get; set; }
    
    public string[]? TargetTransactionTypes { get; set; }
    
    public bool? IsProfitCenterEligible { get; set; }

    public CommonAccountOption? Option { get; set; }

    public TransactionAccountOption? TransactionOption { get; set; }
    
    public Currency? Currency { get; set; }

    public bool? HasBalance { get; set; }

    /// <summary>
    /// A null, zero or negative offset skips nothing.
    /// </summary>
    public virtual int Skip => Offset > 0 ? Offset.Value : 0;
    
    /// <summary>
    /// A limit from 1 to 100 is used as given; anything else becomes 25, e.g. 0 or 101.
    /// </summary>
    public virtual int Take => Limit > 0 && Limit <= 100 ? Limit.Value : 25;

    /// <exception cref="InvalidOperationException"></exception>
    public virtual IOrderedQueryable<TAccount>
        GetSorted(IQueryable<TAccount> queryable)
    {
        var initial = InitialSort(queryable);
        // With no Sort text, an ordering from InitialSort is returned unchanged. Otherwise Sort is
        // set to "id", which also changes this object's Sort property.
        if (string.IsNullOrWhiteSpace(Sort))
        {
            if (initial is null)
                Sort = "id";
            else
                return initial;
        }
        
        // Keys are lowercased property names, so sort keys match regardless of case. Two
        // properties whose names differ only in case would make ToDictionary throw.
        var props = typeof(TAccount).GetProperties()
            .ToDictionary(x => x.Name.ToLowerInvariant(), x => x)
            ?? throw new InvalidOperationException("No properties found for sorting");
        if (props.Count < 1)
            return initial ?? throw new InvalidOperationException("No properties found for sorting");

        // Example: "-name,id" gives OrderByDescending(Name).ThenBy(Id). When InitialSort returned
        // an ordering, it gives ThenByDescending(Name).ThenBy(Id) on top of that ordering instead.
        foreach (var item in Sort!.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            var desc = item.StartsWith('-');
            
            // Every hyphen is removed, not only the leading one, so "created-at" looks up
            // createdat. Blank or unknown keys are skipped without error.
            var key = item.Replace("-", "")?.ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(key))
                continue;
            
            var prop = props.GetValueOrDefault(key);
            if (prop is null)
                continue;
            
            var param = Expression.Parameter(queryable.ElementType, "");
            var expr = Expression.Property(param, prop.Name);
            var lambda = Expression.Lambda(expr, param);
            
            if (initial is null)
            {
                // Builds the Queryable.OrderBy or OrderByDescending call as an expression, so the
                // query's provider translates it like any other LINQ call.
                var call = Expression.Call(
                    typeof(Queryable),
                    desc ? "OrderByDescending" : "OrderBy",
                    [queryable.ElementType, expr.Type],
                    queryable.Expression,
                    Expression.Quote(lambda)
                );
                initial = queryable.Provider.CreateQuery<TAccount>(call)
                    as IOrderedQueryable<TAccount>;
            }
            else
            {
                var call = Expression.Call(
                    typeof(Queryable),
                    desc ? "ThenByDescending" : "ThenBy",
                    [queryable.ElementType, expr.Type],
                    initial.Expression,
                    Expression.Quote(lambda)
                );
                initial = initial.Provider.CreateQuery<TAccount>(call)
                    as IOrderedQueryable<TAccount>;
            }
        }
        
        // Throws when no key matched a property and InitialSort returned nothing, e.g. Sort "foo"
        // on a type with no Foo property.
        return initial ?? throw new InvalidOperationException("No properties found for sorting");
    }
    
    /// <summary>
    /// Returns null here, so the base sort starts from the Sort keys alone.
    /// </summary>
    protected virtual IOrderedQueryable<TAccount>? InitialSort(IQueryable<TAccount> queryable)
        => null;
    
    public virtual IQueryable<TAccount> GetSkipped(IQueryable<TAccount> queryable)
    {
        // When specific Ids are requested, Offset and Limit are ignored and the result is capped
        // at the number of ids.
        if (Ids is not null)
            return queryable.Take(Ids.Length);
        
        return queryable
            .Skip(Skip)
            .Take(Take);
    }
}
