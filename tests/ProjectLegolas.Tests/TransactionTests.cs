/*
 * Checks which journal entries each transaction type builds from its request, and which error code
 * it refuses bad requests with, without any storage. AssertPosts first requires the transaction to
 * be valid. It then compares the entries with expected (account, side, amount, currency) tuples
 * after sorting both lists, so posting order does not matter. Refuses runs Transaction.Create and
 * compares the message of whatever exception is thrown with an error code. Builder methods give
 * one fully populated request per kind, and the theories spoil one field at a time to reach each
 * refusal.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Data;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Tests;

public class TransactionTests
{
    /// <summary>
    /// Short aliases keep the expected posting lists readable.
    /// </summary>
    private const JournalEntryType Dr = JournalEntryType.Debit, Cr = JournalEntryType.Credit;
    private static readonly Guid Biz = Guid.NewGuid();
    /// <summary>
    /// Instance fields, so each test gets new account ids; the names only label the roles that
    /// appear in the expected postings.
    /// </summary>
    private readonly AccountId Cash = AccountId.New(), Party = AccountId.New(), Revenue = AccountId.New(),
        Disc = AccountId.New(), Inv = AccountId.New(), Cogs = AccountId.New(), Exch = AccountId.New();

    /// <summary>
    /// Builds an expected tuple in the same shape AssertPosts projects entries into; the currency
    /// defaults to USD.
    /// </summary>
    private static (AccountId, JournalEntryType, decimal, string) L(AccountId a, JournalEntryType t, decimal m, string c = "USD") => (a, t, m, c);

    private static void AssertPosts(Transaction t, params (AccountId, JournalEntryType, decimal, string)[] expected)
    {
        Assert.True(t.IsValid());
        // Tuples sort by account, then side, amount and currency, so the lists must match as
        // multisets: a posting that appears twice must be expected twice.
        Assert.Equal(expected.OrderBy(x => x),
            t.JournalEntries.Select(e => (e.AccountId, e.Type, e.Money.Amount.Value, e.Money.Currency.Value)).OrderBy(x => x));
    }

    /// <summary>
    /// A thin wrapper that lets the tests call Transaction.Create with both type arguments spelled
    /// out.
    /// </summary>
    private static T Create<T, R>(R r) where T : Transaction, new() where R : ITransactionRequest<T>
        => Transaction.Create<T, R>(r);

    /// <summary>
    /// ThrowsAny accepts any exception type, so only the message text is checked against the code.
    /// </summary>
    private static void Refuses<T, R>(R r, string code) where T : Transaction, new() where R : ITransactionRequest<T>
        => Assert.Equal(code, Assert.ThrowsAny<Exception>(() => Transaction.Create<T, R>(r)).Message);

    private static MoneyDto Usd(decimal m) => new("USD", m);

    /// <summary>
    /// Payment and Receipt builders post 100 USD between cash and the party, with no discount or
    /// exchange.
    /// </summary>
    private PaymentRequest Payment() => new() { BusinessId = Biz, CashAccountId = Cash, PayeeAccountId = Party, Money = Usd(100m) };
    private ReceiptRequest Receipt() => new() { BusinessId = Biz, CashAccountId = Cash, PayerAccountId = Party, Money = Usd(100m) };

    /// <summary>
    /// The amounts are chosen so every optional part posts: paid 50 plus discount 10 is 60, under
    /// the amount of 100, and the cost is 60.
    /// </summary>
    private SaleRequest Sale() => new()
    {
        BusinessId = Biz, CustomerAccountId = Party, RevenueAccountId = Revenue, GivenDiscountAccountId = Disc,
        CashAccountId = Cash, InventoryAccountId = Inv, COGSAccountId = Cogs,
        Amount = Usd(100m), Discount = Usd(10m), Paid = Usd(50m), Cost = Usd(60m),
    };

    /// <summary>
    /// Same shape as the sale, but without a cost, since a buy takes no COGS account.
    /// </summary>
    private BuyRequest Buy() => new()
    {
        BusinessId = Biz, VendorAccountId = Party, InventoryAccountId = Inv, CashAccountId = Cash,
        ReceivedDiscountAccountId = Disc, Amount = Usd(100m), Discount = Usd(10m), Paid = Usd(50m),
    };

    /// <summary>
    /// Return builders reuse the sale figures, so the revenue reversal works out to 100 minus the
    /// 60 cost, which is 40.
    /// </summary>
    private ReturnSaleRequest ReturnSale() => new()
    {
        BusinessId = Biz, CustomerAccountId = Party, RevenueAccountId = Revenue, ReceivedDiscountAccountId = Disc,
        CashAccountId = Cash, InventoryAccountId = Inv, Amount = Usd(100m), Discount = Usd(10m), Paid = Usd(50m), Cost = Usd(60m),
    };

    private ReturnBuyRequest ReturnBuy() => new()
    {
        BusinessId = Biz, CustomerAccountId = Party, RevenueAccountId = Revenue, GivenDiscountAccountId = Disc,
        CashAccountId = Cash, InventoryAccountId = Inv, Amount = Usd(100m), Discount = Usd(10m), Paid = Usd(50m), Cost = Usd(60m),
    };

    [Fact]
    public void Payment_credits_cash_and_debits_payee()
    {
        AssertPosts(Create<PaymentTransaction, PaymentRequest>(Payment()), L(Cash, Cr, 100m), L(Party, Dr, 100m));
    }

    [Fact]
    public void Receipt_debits_cash_and_credits_payer()
    {
        AssertPosts(Create<ReceiptTransaction, ReceiptRequest>(Receipt()), L(Cash, Dr, 100m), L(Party, Cr, 100m));
    }

    [Fact]
    public void Sale_posts_amount_discount_cost_and_paid()
    {
        // Four pairs: the sale of 100, the 10 discount taken off the customer, the 60 cost moved
        // from inventory to COGS, and the 50 paid from the customer into cash.
        AssertPosts(Create<SaleTransaction, SaleRequest>(Sale()),
            L(Party, Dr, 100m), L(Revenue, Cr, 100m),
            L(Party, Cr, 10m), L(Disc, Dr, 10m),
            L(Cogs, Dr, 60m), L(Inv, Cr, 60m),
            L(Cash, Dr, 50m), L(Party, Cr, 50m));
    }

    [Fact]
    public void Buy_posts_amount_discount_and_paid()
    {
        // Inventory is booked against the vendor at 100, then the vendor balance is reduced by the
        // 10 discount and the 50 paid.
        AssertPosts(Create<BuyTransaction, BuyRequest>(Buy()),
            L(Inv, Dr, 100m), L(Party, Cr, 100m),
            L(Party, Dr, 10m), L(Disc, Cr, 10m),
            L(Party, Dr, 50m), L(Cash, Cr, 50m));
    }

    [Fact]
    public void ReturnSale_posts_revenue_less_cost_and_inventory_at_cost()
    {
        // The customer is credited 100, and the reversal is split between revenue, at 100 minus
        // the 60 cost (40), and inventory at the 60 cost; credits and debits each total 160.
        AssertPosts(Create<ReturnSaleTransaction, ReturnSaleRequest>(ReturnSale()),
            L(Party, Cr, 100m),
            L(Party, Dr, 10m), L(Disc, Cr, 10m),
            L(Revenue, Dr, 40m), L(Inv, Dr, 60m),
            L(Party, Dr, 50m), L(Cash, Cr, 50m));

        // Without cost, discount or payment, the whole amount reverses revenue.
        var bare = new ReturnSaleRequest { BusinessId = Biz, CustomerAccountId = Party, RevenueAccountId = Revenue, Amount = Usd(100m) };
        AssertPosts(Create<ReturnSaleTransaction, ReturnSaleRequest>(bare), L(Party, Cr, 100m), L(Revenue, Dr, 100m));
    }

    [Fact]
    public void ReturnBuy_posts_revenue_less_cost_and_inventory_at_cost()
    {
        // Mirrors the return sale with every side swapped: revenue is credited 40 and inventory
        // credited at the 60 cost, and both sides again total 160.
        AssertPosts(Create<ReturnBuyTransaction, ReturnBuyRequest>(ReturnBuy()),
            L(Party, Dr, 100m),
            L(Party, Cr, 10m), L(Disc, Dr, 10m),
            L(Revenue, Cr, 40m), L(Inv, Cr, 60m),
            L(Cash, Dr, 50m), L(Party, Cr, 50m));

        var bare = new ReturnBuyRequest { BusinessId = Biz, CustomerAccountId = Party, RevenueAccountId = Revenue, Amount = Usd(100m) };
        AssertPosts(Create<ReturnBuyTransaction, ReturnBuyRequest>(bare), L(Party, Dr, 100m), L(Revenue, Cr, 100m));
    }

    [Fact]
    public void Two_entry_transactions_post_their_pair()
    {
        // Each simple kind posts one debit and one credit of the same amount between its two
        // accounts.
        AssertPosts(Create<ExpenseTransaction, ExpenseRequest>(new() { BusinessId = Biz, CashAccountId = Cash, ExpenseAccountId = Cogs, Money = Usd(25m) }),
            L(Cogs, Dr, 25m), L(Cash, Cr, 25m));
        AssertPosts(Create<CashTransferTransaction, CashTransferRequest>(new() { BusinessId = Biz, FromAccountId = Cash, ToAccountId = Party, Money = Usd(30m) }),
            L(Cash, Cr, 30m), L(Party, Dr, 30m));
        AssertPosts(Create<InventoryConsumeTransaction, InventoryConsumeRequest>(new() { BusinessId = Biz, InventoryAccountId = Inv, InventoryConsumeAccountId = Cogs, Money = Usd(40m) }),
            L(Inv, Cr, 40m), L(Cogs, Dr, 40m));
        AssertPosts(Create<InventoryLossTransaction, InventoryLossRequest>(new() { BusinessId = Biz, InventoryAccountId = Inv, InventoryLossAccountId = Disc, Money = Usd(45m) }),
            L(Inv, Cr, 45m), L(Disc, Dr, 45m));
    }

    [Fact]
    public void CurrencyExchange_swaps_currencies_between_source_and_exchange_account()
    {
        // 100 USD at 1310 gives 131000 IQD; both accounts post both currency legs, so USD and IQD
        // each balance on their own.
        var r = new CurrencyExchangeRequest { BusinessId = Biz, SourceAccountId = Cash, CurrencyExchangeAccountId = Exch, Money = Usd(100m), ExchangeRate = new("IQD", 1310m) };
        AssertPosts(Create<CurrencyExchangeTransaction, CurrencyExchangeRequest>(r),
            L(Cash, Cr, 100m), L(Cash, Dr, 131000m, "IQD"),
            L(Exch, Dr, 100m), L(Exch, Cr, 131000m, "IQD"));
    }

    [Theory]
    [InlineData(JournalEntryType.Debit, JournalEntryType.Credit)]
    [InlineData(JournalEntryType.Credit, JournalEntryType.Debit)]
    public void OpeningBalance_puts_capital_opposite_the_new_account(JournalEntryType state, JournalEntryType capitalSide)
    {
        // Each row gives the side for the new account and the side the capital account must take,
        // which is the opposite one.
        var r = new OpeningBalanceRequest { BusinessId = Biz, CaptialAccountId = Revenue, NewAccountId = Cash, Money = Usd(500m), BalanceState = state };
        AssertPosts(Create<OpeningBalanceTransaction, OpeningBalanceRequest>(r), L(Cash, state, 500m), L(Revenue, capitalSide, 500m));
    }

    [Fact]
    public void Manual_posts_each_line_as_given()
    {
        var r = new ManualRequest
        {
            BusinessId = Biz,
            Entries =
            [
                new JournalEntryRequest { AccountId = Cash, Money = Usd(70m), Type = Dr },
                new JournalEntryRequest { AccountId = Party, Money = Usd(30m), Type = Dr },
                new JournalEntryRequest { AccountId = Revenue, Money = Usd(100m), Type = Cr },
            ],
        };
        // The three lines total 100 of debit against 100 of credit and are posted unchanged.
        AssertPosts(Create<ManualTransaction, ManualRequest>(r), L(Cash, Dr, 70m), L(Party, Dr, 30m), L(Revenue, Cr, 100m));
    }

    [Fact]
    public void IsValid_requires_balance_in_each_currency()
    {
        // Only the credit line changes, so the cases show balance is checked per currency: a 100
        // USD debit against a 100 IQD credit is invalid even though the amounts match.
        ManualTransaction Post(string creditCurrency, decimal credit) => Create<ManualTransaction, ManualRequest>(new()
        {
            BusinessId = Biz,
            Entries =
            [
                new JournalEntryRequest { AccountId = Cash, Money = Usd(100m), Type = Dr },
                new JournalEntryRequest { AccountId = Party, Money = new(creditCurrency, credit), Type = Cr },
            ],
        });

        Assert.True(Post("USD", 100m).IsValid());
        Assert.False(Post("USD", 90m).IsValid());
        Assert.False(Post("IQD", 100m).IsValid());
    }

    /// <summary>
    /// Rows trace the gap: a credit-normal account at 50 credit with a target of 30 credit needs a
    /// 20 debit; a debit-normal account at 30 credit with a target of 20 debit needs a 50 debit (30
    /// to reach zero, then 20); a credit-normal account at 30 debit with a target of 20 credit
    /// needs a 50 credit; and a debit-normal account at 50 debit with a target of 80 needs a 30
    /// debit.
    /// </summary>
    [Theory]
    [InlineData(AccountNature.CreditNormal, JournalEntryType.Credit, 50, JournalEntryType.Credit, 30, JournalEntryType.Debit, 20)]
    [InlineData(AccountNature.DebitNormal, JournalEntryType.Credit, 30, JournalEntryType.Debit, 20, JournalEntryType.Debit, 50)]
    [InlineData(AccountNature.CreditNormal, JournalEntryType.Debit, 30, JournalEntryType.Credit, 20, JournalEntryType.Credit, 50)]
    [InlineData(AccountNature.DebitNormal, JournalEntryType.Debit, 50, JournalEntryType.Debit, 80, JournalEntryType.Debit, 30)]
    public void BalanceEdit_posts_the_gap_to_the_requested_balance(AccountNature nature, JournalEntryType current, decimal balance,
        JournalEntryType target, decimal amount, JournalEntryType side, decimal gap)
    {
        var account = new Account { Id = Cash, Nature = nature };
        // Applying one entry gives the account the starting balance that the edit measures from.
        account.Apply(new JournalEntry { AccountId = Cash, Money = new Money("USD", balance), Type = current });
        var r = new BalanceEditRequest
        {
            BusinessId = Biz, Account = account, DifferencesAccount = new Account { Id = Revenue }, Money = Usd(amount), BalanceState = target,
        };

        var t = Create<BalanceEditTransaction, BalanceEditRequest>(r);

        // The differences account takes the same gap on the opposite side, which keeps the
        // transaction balanced.
        AssertPosts(t, L(Cash, side, gap), L(Revenue, side == Dr ? Cr : Dr, gap));
        account.Apply(t.JournalEntries.Single(e => e.AccountId == Cash));
        // Applying the edit's own entry to the account must land exactly on the requested amount
        // and side.
        Assert.Equal((Amount.From(amount), target), account.GetBalanceAndState(Currency.From("USD")));
    }

    [Fact]
    public void Payment_discount_grosses_up_payee_and_exchange_goes_through_exchange_account()
    {
        var discounted = Payment();
        discounted.Money = Usd(90m);
        discounted.Discount = 10m;
        discounted.ReceivedDiscountAccountId = Disc;
        // Paying 90 in cash with a 10 discount debits the payee the gross 100 and credits the
        // discount account 10.
        AssertPosts(Create<PaymentTransaction, PaymentRequest>(discounted), L(Cash, Cr, 90m), L(Party, Dr, 100m), L(Disc, Cr, 10m));

        discounted.Money = Usd(0m);
        // With zero money and a discount, only the discount pair posts; zero money with no
        // discount is refused as ZeroMoney further down.
        AssertPosts(Create<PaymentTransaction, PaymentRequest>(discounted), L(Party, Dr, 10m), L(Disc, Cr, 10m));

        discounted.Money = Usd(100m);
        discounted.ExchangeRate = new("IQD", 1310m);
        discounted.ExchangeAccountId = Exch;
        // With a rate, the payee is grossed up to 110 USD, and the cash leg goes through the
        // exchange account: the exchange account is credited 100 USD and debited 131000 IQD, and
        // cash is credited 131000 IQD.
        AssertPosts(Create<PaymentTransaction, PaymentRequest>(discounted),
            L(Party, Dr, 110m), L(Disc, Cr, 10m),
            L(Exch, Cr, 100m), L(Exch, Dr, 131000m, "IQD"), L(Cash, Cr, 131000m, "IQD"));
    }

    [Fact]
    public void Receipt_discount_grosses_up_payer_and_exchange_goes_through_exchange_account()
    {
        var discounted = Receipt();
        discounted.Money = Usd(90m);
        discounted.Discount = 10m;
        discounted.GivenDiscountAccountId = Disc;
        // Mirrors the payment with the sides swapped: cash is debited 90, the payer is credited
        // the gross 100, and the given discount is debited 10.
        AssertPosts(Create<ReceiptTransaction, ReceiptRequest>(discounted), L(Cash, Dr, 90m), L(Party, Cr, 100m), L(Disc, Dr, 10m));

        discounted.Money = Usd(0m);
        AssertPosts(Create<ReceiptTransaction, ReceiptRequest>(discounted), L(Party, Cr, 10m), L(Disc, Dr, 10m));

        discounted.Money = Usd(100m);
        discounted.ExchangeRate = new("IQD", 1310m);
        discounted.ExchangeAccountId = Exch;
        // The payer is credited 110 USD, and the exchange account turns 100 USD into the 131000
        // IQD debited to cash.
        AssertPosts(Create<ReceiptTransaction, ReceiptRequest>(discounted),
            L(Party, Cr, 110m), L(Disc, Dr, 10m),
            L(Exch, Dr, 100m), L(Exch, Cr, 131000m, "IQD"), L(Cash, Dr, 131000m, "IQD"));
    }

    [Fact]
    public void Payment_and_Receipt_refuse_bad_requests()
    {
        var p = Payment();
        p.Money = Usd(0m);
        Refuses<PaymentTransaction, PaymentRequest>(p, "ZeroMoney");
        p.Money = Usd(-5m);
        // Zero and minus five give different codes; zero is also non-positive, so the zero check
        // must run before the sign check.
        Refuses<PaymentTransaction, PaymentRequest>(p, "NonPositiveMoney");
        p = Payment();
        p.Discount = 5m;
        Refuses<PaymentTransaction, PaymentRequest>(p, "DiscountWithoutGivenDiscountId");
        p = Payment();
        p.ExchangeRate = new("IQD", 1310m);
        // A rate set without ExchangeAccountId is refused, even though the money itself is valid.
        Refuses<PaymentTransaction, PaymentRequest>(p, "TargetCurrencyWithoutExchangeAccountId");
        p = Payment();
        p.BusinessId = Guid.Empty;
        Refuses<PaymentTransaction, PaymentRequest>(p, "EmptyBusinessId");

        var r = Receipt();
        r.Money = Usd(0m);
        Refuses<ReceiptTransaction, ReceiptRequest>(r, "ZeroMoney");
        r.Money = Usd(-5m);
        Refuses<ReceiptTransaction, ReceiptRequest>(r, "NonPositiveMoney");
        r = Receipt();
        r.ExchangeRate = new("IQD", 1310m);
        Refuses<ReceiptTransaction, ReceiptRequest>(r, "TargetCurrencyWithoutExchangeAccountId");
        r = Receipt();
        r.BusinessId = Guid.Empty;
        Refuses<ReceiptTransaction, ReceiptRequest>(r, "EmptyBusinessId");
    }

    /// <summary>
    /// Each row pairs an expected code with one change to the valid Sale().
    /// DiscountGreaterThanMoney clears Paid so the paid-plus-discount rule cannot fire first. Paid
    /// 95 plus discount 10 is 105, over the amount of 100.
    /// </summary>
    public static TheoryData<string, Action<SaleRequest>> BadSales => new()
    {
        { "NonPositiveAmount", r => r.Amount = Usd(0m) },
        { "NonPositivePaid", r => r.Paid = Usd(0m) },
        { "PaidGreaterThanMoney", r => r.Paid = Usd(101m) },
        { "PaidWithoutCashAccount", r => r.CashAccountId = null },
        { "NonPositiveDiscount", r => r.Discount = Usd(-1m) },
        { "DiscountAmountWithoutAccount", r => r.GivenDiscountAccountId = null },
        { "DiscountGreaterThanMoney", r => { r.Discount = Usd(101m); r.Paid = null; } },
        { "PaidPlusDiscountGreaterThanMoney", r => r.Paid = Usd(95m) },
        { "NonPositiveCost", r => r.Cost = Usd(0m) },
        { "CostWithoutInventoryAccount", r => r.InventoryAccountId = null },
        { "CostWithoutCOGSAccount", r => r.COGSAccountId = null },
    };

    [Theory]
    [MemberData(nameof(BadSales))]
    public void Sale_refuses(string code, Action<SaleRequest> spoil)
    {
        var r = Sale();
        // The builder returns a new request on each call, so changing it here cannot leak into
        // other rows.
        spoil(r);
        Refuses<SaleTransaction, SaleRequest>(r, code);
    }

    /// <summary>
    /// Discount 51 plus the builder's paid 50 is 101, just over the amount of 100.
    /// </summary>
    public static TheoryData<string, Action<BuyRequest>> BadBuys => new()
    {
        { "NonPositiveAmount", r => r.Amount = Usd(-1m) },
        { "PaidGreaterThanMoney", r => r.Paid = Usd(101m) },
        { "PaidWithoutCashAccount", r => r.CashAccountId = null },
        { "DiscountAmountWithoutAccount", r => r.ReceivedDiscountAccountId = null },
        { "PaidPlusDiscountGreaterThanMoney", r => r.Discount = Usd(51m) },
    };

    [Theory]
    [MemberData(nameof(BadBuys))]
    public void Buy_refuses(string code, Action<BuyRequest> spoil)
    {
        var r = Buy();
        spoil(r);
        Refuses<BuyTransaction, BuyRequest>(r, code);
    }

    /// <summary>
    /// Account clashes are checked pairwise among revenue, customer, discount and inventory; paid
    /// 91 plus discount 10 is 101, over 100.
    /// </summary>
    public static TheoryData<string, Action<ReturnSaleRequest>> BadReturnSales => new()
    {
        { "DiscountAccountSameAsRevenueAccount", r => r.ReceivedDiscountAccountId = r.RevenueAccountId },
        { "DiscountAccountSameAsCustomerAccount", r => r.ReceivedDiscountAccountId = r.CustomerAccountId },
        { "InventoryAccountSameAsRevenueAccount", r => r.InventoryAccountId = r.RevenueAccountId },
        { "InventoryAccountSameAsCustomerAccount", r => r.InventoryAccountId = r.CustomerAccountId },
        { "InventoryAccountSameAsDiscountAccount", r => r.InventoryAccountId = r.ReceivedDiscountAccountId },
        { "CostWithoutInventoryAccount", r => r.InventoryAccountId = null },
        { "PaidPlusDiscountGreaterThanMoney", r => r.Paid = Usd(91m) },
    };

    [Theory]
    [MemberData(nameof(BadReturnSales))]
    public void ReturnSale_refuses(string code, Action<ReturnSaleRequest> spoil)
    {
        var r = ReturnSale();
        spoil(r);
        Refuses<ReturnSaleTransaction, ReturnSaleRequest>(r, code);
    }

    /// <summary>
    /// A paid amount of minus one and a discount of zero are both refused as non-positive; the
    /// clash codes match the return sale's, applied to GivenDiscountAccountId.
    /// </summary>
    public static TheoryData<string, Action<ReturnBuyRequest>> BadReturnBuys => new()
    {
        { "NonPositiveAmount", r => r.Amount = Usd(0m) },
        { "NonPositivePaid", r => r.Paid = Usd(-1m) },
        { "PaidGreaterThanMoney", r => r.Paid = Usd(101m) },
        { "PaidWithoutCashAccount", r => r.CashAccountId = null },
        { "NonPositiveDiscount", r => r.Discount = Usd(0m) },
        { "DiscountAmountWithoutAccount", r => r.GivenDiscountAccountId = null },
        { "DiscountAccountSameAsRevenueAccount", r => r.GivenDiscountAccountId = r.RevenueAccountId },
        { "DiscountAccountSameAsCustomerAccount", r => r.GivenDiscountAccountId = r.CustomerAccountId },
        { "DiscountGreaterThanMoney", r => { r.Discount = Usd(101m); r.Paid = null; } },
        { "NonPositiveCost", r => r.Cost = Usd(0m) },
        { "CostWithoutInventoryAccount", r => r.InventoryAccountId = null },
        { "InventoryAccountSameAsRevenueAccount", r => r.InventoryAccountId = r.RevenueAccountId },
        { "InventoryAccountSameAsCustomerAccount", r => r.InventoryAccountId = r.CustomerAccountId },
        { "InventoryAccountSameAsDiscountAccount", r => r.InventoryAccountId = r.GivenDiscountAccountId },
        { "PaidPlusDiscountGreaterThanMoney", r => r.Paid = Usd(91m) },
    };

    [Theory]
    [MemberData(nameof(BadReturnBuys))]
    public void ReturnBuy_refuses(string code, Action<ReturnBuyRequest> spoil)
    {
        var r = ReturnBuy();
        spoil(r);
        Refuses<ReturnBuyTransaction, ReturnBuyRequest>(r, code);
    }

    [Fact]
    public void Simple_transactions_refuse_bad_requests()
    {
        // An expense of zero money is refused as NonPositiveMoney, so zero counts as non-positive
        // here.
        Refuses<ExpenseTransaction, ExpenseRequest>(new() { BusinessId = Biz, CashAccountId = Cash, ExpenseAccountId = Cogs, Money = Usd(0m) }, "NonPositiveMoney");
        Refuses<CashTransferTransaction, CashTransferRequest>(new() { BusinessId = Biz, FromAccountId = Cash, ToAccountId = Party, Money = Usd(-1m) }, "NonPositiveMoney");
        // Matching from and to accounts are refused even when the money is positive.
        Refuses<CashTransferTransaction, CashTransferRequest>(new() { BusinessId = Biz, FromAccountId = Cash, ToAccountId = Cash, Money = Usd(10m) }, "SameFromAndToAccount");
        Refuses<CurrencyExchangeTransaction, CurrencyExchangeRequest>(new() { BusinessId = Biz, SourceAccountId = Cash, CurrencyExchangeAccountId = Exch, Money = Usd(0m), ExchangeRate = new("IQD", 1310m) }, "NonPositiveMoney");
        Refuses<OpeningBalanceTransaction, OpeningBalanceRequest>(new() { BusinessId = Biz, CaptialAccountId = Cash, NewAccountId = Cash, Money = Usd(10m) }, "SameCapitalAndNewAccount");
        Refuses<OpeningBalanceTransaction, OpeningBalanceRequest>(new() { BusinessId = Biz, CaptialAccountId = Revenue, NewAccountId = Cash, Money = Usd(0m) }, "NonPositiveMoney");
        // BalanceEdit reports equal account ids with the same code as the opening balance, and its
        // money check is named NegativeMoney.
        Refuses<BalanceEditTransaction, BalanceEditRequest>(new() { BusinessId = Biz, Account = new Account { Id = Cash }, DifferencesAccount = new Account { Id = Cash }, Money = Usd(10m) }, "SameCapitalAndNewAccount");
        Refuses<BalanceEditTransaction, BalanceEditRequest>(new() { BusinessId = Biz, Account = new Account { Id = Cash }, DifferencesAccount = new Account { Id = Revenue }, Money = Usd(-1m) }, "NegativeMoney");
        // Leaving Money unset on the inventory requests is refused as NonPositiveMoney, and an
        // unset BusinessId as EmptyBusinessId.
        Refuses<InventoryConsumeTransaction, InventoryConsumeRequest>(new() { InventoryAccountId = Inv, InventoryConsumeAccountId = Cogs, Money = Usd(10m) }, "EmptyBusinessId");
        Refuses<InventoryConsumeTransaction, InventoryConsumeRequest>(new() { BusinessId = Biz, InventoryAccountId = Inv, InventoryConsumeAccountId = Cogs }, "NonPositiveMoney");
        Refuses<InventoryLossTransaction, InventoryLossRequest>(new() { InventoryAccountId = Inv, InventoryLossAccountId = Disc, Money = Usd(10m) }, "EmptyBusinessId");
        Refuses<InventoryLossTransaction, InventoryLossRequest>(new() { BusinessId = Biz, InventoryAccountId = Inv, InventoryLossAccountId = Disc }, "NonPositiveMoney");
    }

    [Fact]
    public void Money_refuses_mixed_currencies_and_exchanges_at_the_rate()
    {
        var usd = new Money("USD", 100m);
        var iqd = new Money("IQD", 100m);
        // Adding or subtracting different currencies throws, rather than mixing the amounts.
        Assert.Throws<InvalidOperationException>(() => usd + iqd);
        Assert.Throws<InvalidOperationException>(() => usd - iqd);
        Assert.Equal(150m, (usd + new Money("USD", 50m)).Amount.Value);

        // Exchange multiplies the amount by the rate and takes the rate's currency: 100 times 1310
        // gives 131000 IQD.
        var exchanged = usd.Exchange(new Money("IQD", 1310m));
        Assert.Equal(("IQD", 131000m), (exchanged.Currency.Value, exchanged.Amount.Value));
    }
}
