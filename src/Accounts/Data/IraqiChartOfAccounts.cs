/*
 * Defines a chart of accounts in which nearly every rule is a string-prefix test on the account
 * number. It holds a static seed tree of accounts. It also holds tables that map common account
 * roles and transaction options to number prefixes, and validation rules that decide which
 * accounts a transaction type may post to. SeedAsync loads the tree once per business, and the
 * query methods stack Where filters built from those tables before sorting and paging. The find
 * methods locate well-known accounts, or create them under their parent on first use. Balance
 * summaries fold each row's debit and credit into one net side.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using ProjectLegolas.Accounts.DataTransferObjects;
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Accounts.Transactions;

namespace ProjectLegolas.Accounts.Data;

public partial class IraqiChartOfAccounts<TAccount> : ChartOfAccounts<TAccount> where TAccount : Account, new()
{
    /// <summary>
    /// Keyed by the bare name of a transaction marker interface (nameof gives "IHasCash"), each
    /// value is a predicate over Account's Number text or its IsProfitCenterEligible flag. Because
    /// comparison is StartsWith on text, "18110" passes the "18" rule and "35A1" passes the "3"
    /// rule. The product-receipt rule accepts any number starting "37" except those starting
    /// "3717", so "3712" passes and "37175" fails. The expression form is kept so
    /// GetAccountTransactionValidityExpression can embed the rules in a query.
    /// </summary>
    protected static readonly Dictionary<string, Expression<Func<Account, bool>>> TransactionTypeValidationRules =
        new()
        {
            [nameof(IHasCash)] = x => x.Number.StartsWith("18"),
            [nameof(IHasMoneyCustomerCollection)] = x => x.Number.StartsWith("14"),
            [nameof(IHasMoneyVendorPayment)] = x => x.Number.StartsWith("26"),
            [nameof(IHasProfitCenter)] = x => x.IsProfitCenterEligible,
            [nameof(IHasMoneyExpense)] = x => x.Number.StartsWith("3") || x.Number.StartsWith("4"),
            [nameof(IHasMoneyDiscountGiven)] = x => x.Number.StartsWith("392"),
            [nameof(IHasMoneyDiscountReceived)] = x => x.Number.StartsWith("492"),
            [nameof(IHasMoneyProductPayment)] = x => x.Number.StartsWith("37"),
            [nameof(IHasMoneyRetailRevenue)] = x => x.Number.StartsWith("421"),

            [nameof(IHasMoneyProductReceipt)] =
                x => (x.Number.StartsWith("37") || x.Number.StartsWith("371")) && !x.Number.StartsWith("3717"),
        };

    /// <summary>
    /// Compiled once, when the closed generic type initializes, for the in-memory check in
    /// IsValidAccountForTransactionAsync, while queries use the expression form. Static
    /// initializers run in textual order within a file, so this field must stay below
    /// TransactionTypeValidationRules. Placed above it, the source would still be null when Select
    /// runs, and type initialization would fail.
    /// </summary>
    private static readonly Dictionary<string, Func<Account, bool>> _compiledTransactionTypeValidationRules =
        TransactionTypeValidationRules
            .Select(kvp => new KeyValuePair<string, Func<Account, bool>>(kvp.Key, kvp.Value.Compile()))
            .ToDictionary();

    /// <summary>
    /// Gives each common account role the number of its grouping account.
    /// TryFindFrequentlyUsedParentAccountAsync uses these values as exact numbers.
    /// FilterByAccountOption and GetAccountNumberPrefixExpression use them as StartsWith prefixes.
    /// CashDifferences and InventoryDifferences both point at 16651, so their default accounts
    /// share one parent. As an instance field initializer, the table is rebuilt for every chart
    /// instance.
    /// </summary>
    protected readonly ReadOnlyDictionary<CommonAccountOption, string> FrequentlyUsedOptionsParentNumbers =
        new(new Dictionary<CommonAccountOption, string>
        {
            [CommonAccountOption.Cash] = "1811",
            [CommonAccountOption.CashDifferences] = "16651",
            [CommonAccountOption.Capital] = "211",
            [CommonAccountOption.COGS] = "3511",
            [CommonAccountOption.Customers] = "1841",
            [CommonAccountOption.GivenDiscount] = "392",
            [CommonAccountOption.Inventory] = "1371",
            [CommonAccountOption.InventoryDifferences] = "16651",
            [CommonAccountOption.ReceivedDiscount] = "492",
            [CommonAccountOption.SalesRevenue] = "4211",
            [CommonAccountOption.Vendors] = "2614"
        });
    
    /// <summary>
    /// Exact number of the default transactional child for a role, formed as the parent number plus
    /// a "/n" suffix; for example, COGS gives 3511/1 under 3511, and the two difference roles get
    /// 16651/1 and 16651/2. Cash, Customers and Vendors have no entry, so indexing with them throws
    /// KeyNotFoundException.
    /// </summary>
    protected readonly ReadOnlyDictionary<CommonAccountOption, string> FrequentlyUsedOptionsNumbers =
        new(new Dictionary<CommonAccountOption, string>
        {
            [CommonAccountOption.CashDifferences] = "16651/1",
            [CommonAccountOption.Capital] = "211/1",
            [CommonAccountOption.COGS] = "3511/1",
            [CommonAccountOption.GivenDiscount] = "392/1",
            [CommonAccountOption.Inventory] = "1371/1",
            [CommonAccountOption.InventoryDifferences] = "16651/2",
            [CommonAccountOption.ReceivedDiscount] = "492/1",
            [CommonAccountOption.SalesRevenue] = "4211/1"
        });

    /// <summary>
    /// Seed tree passed to AddAsync by SeedAsync. Each node may carry a name, number, note, nature,
    /// transactional, profit-center and draft flags, OptionalData and child nodes. Only some roots
    /// set Nature: assets are DebitNormal, while liabilities, equity and the custody-loss root are
    /// CreditNormal. Numbers may contain letters or jump depth, because the number rules here
    /// compare text prefixes, not tree position. Being public static, one array instance is shared
    /// by every seeding call.
    /// </summary>
    public static readonly AccountTreeRequest.AddAccountRequest[] Accounts =
    [
        new()
        {
            // Assets root with DebitNormal nature and no number of its own. Every numbered
            // descendant begins with "1", the leading digit that GetBalanceSheetAsync and the
            // payee/payer prefix filter pass along.
            Name = "موجودات",
            Nature = AccountNature.DebitNormal,
            Accounts =
            [
                new AccountTreeRequest.AddAccountRequest
                {
                    // Unnumbered grouping node. Its numbered descendants all begin with "18", so
                    // the IHasCash rule and the "18" cash-transfer prefix accept every
                    // transactional leaf beneath it.
                    Name = "موجودات متداولة",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Cash grouping node with no number, flagged profit-center eligible
                            // and for draft. Its leaves use numbers 18110–18119, which start with
                            // the Cash parent prefix 1811.
                            Name = "النقدية في الصندوق و في الهيئة العامة للضرائب",
                            IsProfitCenterEligible = true,
                            OptionalData = new AccountOptionalData
                            {
                                CashParentNumbers = [""]
                            },
                            IsForDraft = true,
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // 18110 and its siblings start with "1811", so options mapped
                                    // to the Cash prefix, such as SaleCash, BuyCash, ExpenseCash
                                    // and ReceiptCash, list all seven of these leaves.
                                    Name = "النقدية في الهيئة العامة للضرائب",
                                    Number = "18110",
                                    Note = "لتسجيل النقدية المودععة من قبل المجهز او الكفيل",
                                    IsTransactional = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "صندوق المبيعات",
                                    Number = "18111",
                                    Note = "النقدية المجبية من قبل العملاء",
                                    IsTransactional = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "صندوق المشتريات",
                                    Number = "18112",
                                    Note = "النقدية المسلمة الى المجهزين",
                                    IsTransactional = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "صندوق الموظفين",
                                    Number = "18113",
                                    Note = "النقدية المسلمة الى الموظفين",
                                    IsTransactional = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "النقدية في الطريق منا",
                                    Number = "18114",
                                    IsTransactional = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "النقدية في الطريق الينا",
                                    Number = "18115",
                                    IsTransactional = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "النقدية المسلمة للغير",
                                    Number = "18119",
                                    IsTransactional = true
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "حساب الجاري",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // 1822 and 1823 start with "18" but not "1811", so IHasCash
                                    // and the cash-transfer options accept them, while the
                                    // Cash-prefix options do not.
                                    Name = "حسابات جارية ادارية",
                                    Number = "1822",
                                    Note = "حساب الجاري لتسجيل استحقاقات الموظفين والعمال عن رواتبهم او مكفأآت العمل اوما عدا ذلك",
                                    IsTransactional = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "حسابات جارية المقاولات",
                                    Number = "1823",
                                    Note = "حساب خاص لمتابعة المشاريع والمقاولات تعود الى حقل النفط",
                                    IsTransactional = true
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "حسابات قابضة",
                            Number = "183",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // Unnumbered draft group. Its three transactional,
                                    // profit-center-eligible leaves 1831–1833 share the prefix 183
                                    // of the numbered node above.
                                    Name = "حسابات القبض",
                                    IsForDraft = true,
                                    Accounts =
                                    [
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "اوراق قبض البناء",
                                            Number = "1831",
                                            Note = "يسحب هذا الحساب دفتر متابعة يظهر فيها الاستحقاق وموعد تحصيله والكفيل الضامن في حالة عدم السداد",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        },
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "اوراق قبض فوترة",
                                            Number = "1832",
                                            Note = "يسحب هذا الحساب دفتر متابعة يظهر فيها الاستحقاق وموعد تحصيله والكفيل الضامن في حالة عدم السداد",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        },
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "اوراق قبض أخرى",
                                            Number = "1833",
                                            Note = "يسحب هذا الحساب دفتر متابعة يظهر فيها الاستحقاق وموعد تحصيله والكفيل الضامن في حالة عدم السداد",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        }
                                    ]
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "حسابات الدفع",
                                    Number = "1834",
                                    IsForDraft = true,
                                    Accounts =
                                    [
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            // Leaves 18341–18343 sit under 1834, which is not
                                            // flagged transactional, so the transactional filters
                                            // return only these leaves.
                                            Name = "اوراق قبض الموردين البناء",
                                            Number = "18341",
                                            Note = "يسحب هذا الحساب دفتر متابعة يظهر فيها الاستحقاق وموعد بسداد الدفعة والكفيل الضامن في حالة عدم السداد",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        },
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "اوراق قبض الموردين فوترة",
                                            Number = "18342",
                                            Note = "يسحب هذا الحساب دفتر متابعة يظهر فيها الاستحقاق وموعد بسداد الدفعة والكفيل الضامن في حالة عدم السداد",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        },
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "اوراق قبض الموردين أخرى",
                                            Number = "18343",
                                            Note = "يسحب هذا الحساب دفتر متابعة يظهر فيها الاستحقاق وموعد بسداد الدفعة والكفيل الضامن في حالة عدم السداد",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        }
                                    ]
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "حسابات الموظفين",
                                    IsForDraft = true,
                                    Accounts =
                                    [
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            // 1835 is the only leaf of this unnumbered group and
                                            // the only transactional account in it.
                                            Name = "سلف الموظفين",
                                            Number = "1835",
                                            Note = "احتفظ كافة الحقوق في حالة وفاة الموظف",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        }
                                    ]
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "حسابات العملاء",
                            IsForDraft = true,
                            Number = "1841",
                            Note =
                                "يفعل هذا الحساب الفرعي عند الحاجة الى متابعة العملاء من نفس المدينة او خارجها فيما لو اريد ذلك للمقارنة",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // Customer leaves 18411–18413 start with the Customers parent
                                    // 1841, so SaleCustomer, ReturnSaleCustomer and the Customers
                                    // account option list them. The option filter also includes
                                    // 1841 itself.
                                    Name = "حسابات العملاء البناء",
                                    Number = "18411",
                                    IsProfitCenterEligible = true,
                                    IsTransactional = true,
                                    Note = "العملاء الذين تم فوترة حسابهم ودفع اجورهم وهم بانتظار البناء"
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "حسابات العملاء الفوترة",
                                    Number = "18412",
                                    Note = "العملاء ذين تم فوترتهم من قبل الشركة ولم تتم عملية التبناء الخاصة بهم",
                                    IsProfitCenterEligible = true,
                                    IsTransactional = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "حسابات العملاء الآخرى",
                                    Number = "18413",
                                    Note = "جميع العملاء التي لا تدخل في الفوترة او لا تشترك في مشاريع النفط",
                                    IsProfitCenterEligible = true,
                                    IsTransactional = true
                                }
                            ]
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "العدد و الادوات",
                    Number = "137",
                    IsForDraft = true,
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Unnumbered storage group under 137. Its child numbers begin "137",
                            // which the account-option and transaction-option filters read only as
                            // text prefixes.
                            Name = "المخازن",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // 1371 is the Inventory parent number and sets no
                                    // IsTransactional. The parent lookup needs a non-transactional
                                    // account with exactly this number, and
                                    // FindFrequentlyUsedAccountAsync adds 1371/1 beneath it on the
                                    // first Inventory request.
                                    Name = "مخازن البضائع",
                                    Number = "1371",
                                    IsProfitCenterEligible = true,
                                    IsForDraft = true,
                                    OptionalData = new AccountOptionalData
                                    {
                                        InventoryParentNumbers = [""]
                                    },
                                    Accounts =
                                    [
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            // 13789 does not start with "1371", so the Inventory
                                            // prefix used by SaleInventory and BuyInventory leaves
                                            // this adjustment account out of their lists.
                                            Name = "تعديلات المخزن",
                                            Number = "13789",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        }
                                    ]
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مخازن الاجهزة",
                                    Number = "1372",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مخازن الادوات",
                                    Number = "1373",
                                    IsProfitCenterEligible = true,
                                    IsForDraft = true,
                                    OptionalData = new AccountOptionalData
                                    {
                                        InventoryParentNumbers = [""]
                                    },
                                    Accounts =
                                    [
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            // 13717 and 13789 sit under 1373, but neither starts
                                            // with "1373", so a 1373 prefix would not reach them;
                                            // only tree position links them here.
                                            Name = "الادوات المنصرفة للاستخدام",
                                            Number = "13717",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        },
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "تعديلات المخزن",
                                            Number = "13789",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        }
                                    ]
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "بضاعة في الطريق منا",
                                    Number = "1374",
                                    IsTransactional = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "بضاعة في الطريق الينا",
                                    Number = "1375",
                                    IsTransactional = true
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مخزن القطع التالفة",
                            IsTransactional = true,
                            Number = "1378",
                            IsProfitCenterEligible = true
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "موجودات أخرى",
                    Number = "189",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Other-asset leaves 1891–1899 under 189. Except 1891, each is flagged
                            // profit-center eligible, which is what the IHasProfitCenter rule
                            // tests instead of the number.
                            Name = "تأمين متعهدي البناء",
                            Number = "1891",
                            IsTransactional = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "تجميع الموظفين",
                            Number = "1892",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مصاريف مدفوعة مقدما",
                            Number = "1893",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "دفع للغير بالنيابة",
                            Number = "1894",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "أخرى",
                            Number = "1899",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "حسابات الاستثمار (مشاريع قيد التنفيذ)",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Single transactional leaf 16657 directly under an unnumbered
                            // investment group. The note is free text stored on the account and
                            // plays no part in any rule.
                            Name = "النموذج",
                            Number = "16657",
                            Note =
                                "هي كافة المقاولات التي لازالت مفتوحة لم تغلق وهذا حساب تجميعي للحسابات الفرعية للمشاريع\r\nالذي افتح خصيصا لتسجيل نتائج الاعمال من ربح وخسارة للمشاريع القائمة وترجع هذه الخسائر الى عدم اتخاذ الاجراءات اللازمة متابعة المقاولات واللجوء للقضاء بدفع الضمانات او عدم القيام بمصاريف المشاريع والانهاء في الوقت المحدد او التأخير في الدفاعات او عدم تحصيل العملاء في وقتها او عدم اشراك كفلاء في حال اخل المجهز بتنفيذ الاعمال في الموعد المحدد والتأخير في الدفعات الدورية للكفلاء كون العمل يكون نقدا نتيجة امتناع او هروب العملاء لتأخر المتابعة تأخرا فاحشا والتمادي في العمل باخطاء وتنبيهات العميل فيها على سبيل المثال لا الحصر أدت الى عدم الانتهاء من هذه الدفاترقابلة للاغلاق والتحصيل والترويل Roll over  في حال التنسيق الجيد لانها اخطار جسيمة وتدخل في اهداف الجهات الاخرى (تحت الرقابة الحازم  من الجهات الخارجية)\r\nتجدر الاشارة الى انه في حالة وصول نتائج اعمال مقاولة في جهة من الجهات في حالة الربح يرحل الى حساب الارباح (\"غير المسجلة او غير المحققة\") البند الموجود في قائمة الدخل 7142 وفي حالة الخسارة يرحل الى حساب 65316\" على الخسائر غير المسجلة او غير المحققة\"  بند قائمة الدخل",
                            IsTransactional = true
                        }
                    ]
                }
            ]
        },
        new AccountTreeRequest.AddAccountRequest
        {
            Name = "مطلوبات",
            Nature = AccountNature.CreditNormal,
            Accounts =
            [
                new AccountTreeRequest.AddAccountRequest
                {
                    // Liabilities root is CreditNormal. This "26" node makes every number
                    // beginning "26", such as 261, 2614 and 26141, acceptable to the
                    // IHasMoneyVendorPayment rule.
                    Name = "حسابات قصيرة الاجل",
                    Number = "26",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // 261 is a draft grouping node. Its children include the vendor group
                            // 2614 and the 288 branch, whose numbers begin "28" although they sit
                            // under 261.
                            Name = "حسابات دائنة",
                            Number = "261",
                            IsForDraft = true,
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // 2614 is the Vendors parent, used as the prefix for BuyVendor
                                    // and ReturnBuyVendor. FrequentlyUsedOptionsNumbers has no
                                    // Vendors default, so vendor postings pick from existing
                                    // leaves such as 26141–26143.
                                    Name = "حسابات الموردين",
                                    Number = "2614",
                                    IsForDraft = true,
                                    OptionalData = new AccountOptionalData
                                    {
                                        VendorParentNumbers = [""]
                                    },
                                    Accounts =
                                    [
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            // Vendor leaves 26141–26143 start with both "26" and
                                            // "2614", so the vendor-payment rule and the Vendors
                                            // option filter accept them.
                                            Name = "الموردين البناء",
                                            Number = "26141",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        },
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "الموردين الفوترة",
                                            Number = "26142",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        },
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "الموردين الاخرى",
                                            Number = "26143",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        }
                                    ]
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "أرصدة دائنة أخرى",
                                    Number = "288",
                                    IsForDraft = true,
                                    Accounts =
                                    [
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            // Intercompany group 2892 with seven transactional
                                            // leaves, 28921–28927. They start with "2", so the
                                            // PaymentPayee and ReceiptPayer options list them.
                                            Name = "حسابات جارية (بين قطاعات الشركة)",
                                            Number = "2892",
                                            Accounts =
                                            [
                                                new AccountTreeRequest.AddAccountRequest
                                                {
                                                    Name = "حسابات الجارية لفرع سامر خليل في الموصل",
                                                    Number = "28921",
                                                    IsTransactional = true
                                                },
                                                new AccountTreeRequest.AddAccountRequest
                                                {
                                                    Name = "حسابات الجارية للفرع الأفق في أبو غريب",
                                                    Number = "28922",
                                                    IsTransactional = true
                                                },
                                                new AccountTreeRequest.AddAccountRequest
                                                {
                                                    Name = "حسابات الجارية للفرع الأفق دهوك",
                                                    Number = "28923",
                                                    IsTransactional = true
                                                },
                                                new AccountTreeRequest.AddAccountRequest
                                                {
                                                    Name = "حسابات الجارية للفرع الأفق خانقين",
                                                    Number = "28924",
                                                    IsTransactional = true
                                                },
                                                new AccountTreeRequest.AddAccountRequest
                                                {
                                                    Name = "حسابات الجارية للفرع الأفق بغداد",
                                                    Number = "28925",
                                                    IsTransactional = true
                                                },
                                                new AccountTreeRequest.AddAccountRequest
                                                {
                                                    Name = "حسابات الجارية للفرع الأفق كربلاء",
                                                    Number = "28926",
                                                    IsTransactional = true
                                                },
                                                new AccountTreeRequest.AddAccountRequest
                                                {
                                                    Name = "حسابات الجارية للفرع الأفق موصل",
                                                    Number = "28927",
                                                    IsTransactional = true
                                                }
                                            ]
                                        },
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "ضمانات قصيرة الامد",
                                            Accounts =
                                            [
                                                new AccountTreeRequest.AddAccountRequest
                                                {
                                                    // 2893 and 2894 are transactional leaves under an
                                                    // unnumbered guarantees group, so only their own
                                                    // numbers take part in prefix filters.
                                                    Name = "ضمان العقود",
                                                    Number = "2893",
                                                    IsTransactional = true
                                                },
                                                new AccountTreeRequest.AddAccountRequest
                                                {
                                                    Name = "موردون تامينات",
                                                    Number = "2894",
                                                    IsTransactional = true
                                                }
                                            ]
                                        },
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "حسابات الموظفين",
                                            Number = "2895",
                                            Note =
                                                "حساب بدل السفر والحوافز والمصاريف المستردة التي لم يتم تسويتها للموظفين وا العمل",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        },
                                        new AccountTreeRequest.AddAccountRequest
                                        {
                                            Name = "حسابات متفرقة دائنة",
                                            Number = "2899",
                                            IsTransactional = true,
                                            IsProfitCenterEligible = true
                                        }
                                    ]
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "حسابات المشاريع",
                                    Number = "28A1",
                                    IsTransactional = true
                                }
                            ]
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "أرصدة دائنة أخرى طويلة الأجل",
                    Number = "28B",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Group 294 with leaves 2941 and 2942. The equity branch further down
                            // reuses 294 for a transactional account, so an exact-number lookup of
                            // 294 may see both nodes.
                            Name = "ضمانات طويلة الامد",
                            Number = "294",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "أشخاص الكفلاء المخولين بالتوقيع",
                                    Note =
                                        "حساب يسجل فيه المتعهد المالي يكون اما شركة تجارية او فرد من عائلة المجهز بامكانه الدفع من مبلغ التعاقد النقدي من اجل تنفيذ العقود االواردة من قبل العميل باسم المجهز",
                                    Number = "2941",
                                    IsTransactional = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "حسابات حسن الاداء المستلمة",
                                    Note =
                                        "هذا الحساب يتم اللجوء له عند استلام كتاب البنك لأي موظف كان من اللجوء الى المطالبة بالمبلغ المحجوز من قبل العميل تأمين للعقد",
                                    Number = "2942",
                                    IsTransactional = true
                                }
                            ]
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "مخصصات",
                    Number = "28E",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Provision leaves 2951–2954 under 28E. Only the leaves are
                            // transactional, so the transactional filters skip 28E itself.
                            Name = "مخصص نهاية الخدمة",
                            Number = "2951",
                            IsTransactional = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مخصص الخسائر المحتملة في النهاية",
                            Number = "2952",
                            IsTransactional = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مخصص ضمان العيوب الفنية",
                            Number = "2953",
                            IsTransactional = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مخصص الديون المشكوك في تحصيلها",
                            Number = "2954",
                            IsTransactional = true
                        }
                    ]
                }
            ]
        },
        new AccountTreeRequest.AddAccountRequest
        {
            Name = "مصروفات",
            Number = "3511",
            IsProfitCenterEligible = true,
            OptionalData = new AccountOptionalData
            {
                COGSParentNumbers = [""],
                ExpenseParentNumbers = [""]
            },
            Accounts =
            [
                new AccountTreeRequest.AddAccountRequest
                {
                    // The expense root, this COGS node and its first leaf all carry 3511. Only the
                    // leaf is transactional, so the parent lookup for COGS searches among the
                    // non-transactional ones.
                    Name = "تكلفة المبيعات",
                    Number = "3511",
                    Note = "بضاعة المباعة البناء",
                    IsProfitCenterEligible = true,
                    OptionalData = new AccountOptionalData
                    {
                        COGSParentNumbers = [""]
                    },
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Transactional 3511 leaf. The COGS lookup in
                            // TryFindFrequentlyUsedAccountAsync searches for 3511/1, not 3511, so
                            // the default COGS account is created separately on first use.
                            Name = "تكلفة المبيعات البناء",
                            Number = "3511",
                            Note = "بضائع مباعة بموجب فواتير مستلمة",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "تكلفة المبيعات الفوترة",
                            Number = "3512",
                            Note = "بضائع مباعة بموجب فواتير مستلمة",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "تكلفة المبيعات البناء الاخرى",
                            Number = "3513",
                            Note = "بضائع مباعة بموجب فواتير مستلمة",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "مصاريف البيع والتسويق",
                    IsForDraft = true,
                    Number = "352",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Selling-expense subgroups 3521–3525 each hold two leaves, x1 for
                            // miscellaneous and x2 for transport, and every such number starts
                            // with "3" for the IHasMoneyExpense rule.
                            Name = "مصاريف البيع والتسويق البناء",
                            Number = "3521",
                            Note = "مصاريف البناء المتعلقة بالفندقة في دهوك",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // 35211 starts with "352" and "3", so it matches the
                                    // IHasMoneyExpense rule and the ExpenseExpense prefix "3", and
                                    // it is profit-center eligible.
                                    Name = "مصاريف متنوعة",
                                    Number = "35211",
                                    Note = "مصاريف متنوعة غير مدرجة ادناه",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف النقل وايجار السيارات",
                                    Number = "35212",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مصاريف البيع والتسويق الفوترة",
                            Number = "3522",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف متنوعة",
                                    Number = "35221",
                                    Note = "مصاريف متنوعة غير مدرجة ادناه",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف النقل وايجار السيارات",
                                    Number = "35222",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مصاريف البيع والتسويق سفرات المدراء الاداريين والموظفين",
                            Number = "3523",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف متنوعة",
                                    Number = "35231",
                                    Note = "مصاريف متنوعة غير مدرجة ادناه",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف النقل وايجار السيارات",
                                    Number = "35232",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مصاريف البيع والتسويق الداخلية سفرات المدراء وموظفين وعمال",
                            Number = "3524",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف متنوعة",
                                    Number = "35241",
                                    Note = "مصاريف متنوعة غير مدرجة ادناه",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف النقل وايجار السيارات",
                                    Number = "35242",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مصاريف البيع والتسويق سفرات المدراء و الموظفين و العمال",
                            Number = "3525",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف متنوعة",
                                    Number = "35251",
                                    Note = "مصاريف متنوعة غير مدرجة ادناه",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف النقل وايجار السيارات",
                                    Number = "35252",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                }
                            ]
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "مصاريف إدارية",
                    Number = "353",
                    Note = "تتضمن مصاريف الرواتب والانتقال للموظفين والعمال الاداريين",
                    IsForDraft = true,
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Admin subgroup 3531 with leaves 35311–35313 under the draft node
                            // 353. Only the leaves are transactional.
                            Name = "مصاريف إدارية",
                            Number = "3531",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // 35311 is transactional and profit-center eligible, so it
                                    // passes both the IHasMoneyExpense and the IHasProfitCenter
                                    // rules.
                                    Name = "مصاريف مياه كهرباء",
                                    Number = "35311",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف ادارية أخرى",
                                    Number = "35312",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "بدل سكن وايجارات مكاتب الفرعية الاحتياط",
                                    Number = "35313",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                }
                            ]
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "مصاريف الانتقال",
                    Number = "354",
                    IsTransactional = true
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "مصاريف ادارية",
                    Number = "355",
                    IsForDraft = true,
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // 3551 is a transactional leaf placed beside the grouping node 3552,
                            // so one parent holds both postable and grouping children.
                            Name = "قطاع المزرعة و المواشي",
                            Number = "3551",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مصاريف مفوضيات",
                            Number = "3552",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // Nine leaves, 35521–35529, under 3552. Each is transactional
                                    // and profit-center eligible.
                                    Name = "مفوضية اربيل",
                                    Number = "35521",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مفوضية بغداد",
                                    Number = "35522",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مفوضية كربلاء",
                                    Number = "35523",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مفوضية الموصل",
                                    Number = "35524",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مفوضية ااسليمانية",
                                    Number = "35525",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مفوضية دهوك او المشروع",
                                    Number = "35526",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مفوضية الديوانية",
                                    Number = "35527",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مفوضية النجف",
                                    Number = "35528",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مفوضية كركوك",
                                    Number = "35529",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مصاريف ادارية عامة",
                            Number = "355300",
                            Note =
                                "مصاريف عامة موزعة على الوحدات العاملة في دهوك بالاضافة الى المصاريف الخاصة بدهوك ويتم توزيعها من قبل المدير العام والمالي والاداري والمندوبين",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "مصاريف في الايرادات السنوات السابقة",
                    Number = "358",
                    IsTransactional = true,
                    IsProfitCenterEligible = true
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "مصاريف عمومية",
                    Number = "357",
                    IsForDraft = true,
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Six-digit 357100 under 357 shows that depth is not tied to digit
                            // count; prefix 357 still matches it.
                            Name = "مصاريف عمومية",
                            Number = "357100",
                            Note =
                                "مصاريف عمومية توزع على الوحدات بما فيها دهوك من حيث التأسيس والاشتراكات والزيارات والايفادات",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "مصاريف مالية",
                    Number = "359",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // 35910 groups leaves 359101–359107. Only 359107 carries
                            // FinancialParentNumbers in its optional data.
                            Name = "مصاريف مالية",
                            Number = "35910",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // 359101 starts with "359", "35" and "3", so every
                                    // expense-side prefix filter matches it.
                                    Name = "فوائد مصرفية",
                                    Number = "359101",
                                    Note = "لجميع الفروع والعاصمة دهوك",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "جوائز و فوائد متنوعة",
                                    Number = "359102",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف تحويل العملة",
                                    Number = "359103",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف كم عمولة الحساب الجاري",
                                    Number = "359104",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف بنك بيت التمويل الكويتي",
                                    Number = "359105",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "نفقات الشحن، و العمولة البنك و شهادة المنشأ",
                                    Note =
                                        "سجل فيه النفقات المتعلقة بالاستيراد للعتاد والآليات والمعدات \r\nالتي يتم استيرادها لفروع الشركة (الأفق الجديد)",
                                    Number = "359106",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "مصاريف مالية من توزيعات الارباح لصالح المؤسسين الثلاثة",
                                    Number = "359107",
                                    OptionalData = new AccountOptionalData
                                    {
                                        FinancialParentNumbers = [""]
                                    },
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مصاريف مالية غير مباشرة",
                            Number = "35915",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // Indirect financial group 35915 with leaves 359151–359156.
                                    // All are transactional and profit-center eligible.
                                    Name = "نفقات الشحن، و العمولة البنك و شهادة المنشأ",
                                    Number = "359151",
                                    Note =
                                        "سجل فيه النفقات المتعلقة بالاستيراد للعتاد والآليات والمعدات التي يتم استيرادها لفروع الشركة (الأفق الجديد)",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "فوائد بنك المستثمر تسهيلات القرض الممنوح للشركة",
                                    Number = "359152",
                                    Note = "لجميع الفروع والعاصمة دهوك",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "عمولة تسهيلات اهلي خاصة بنصيب ومنتجع النخيل",
                                    Number = "359153",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "أرباح مؤجلة تقسط لصندوق الإسكان",
                                    Number = "359154",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "فوائد بنك المستثمر و عمولة قرض موظفي الشركة",
                                    Number = "359155",
                                    Note = "لجميع الفروع والعاصمة دهوك",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "عمولة مصرف الشرق الأوسط التركي",
                                    Number = "359156",
                                    Note = "لجميع الفروع والعاصمة دهوك",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                }
                            ]
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "تكلفة البضائع المقدمة",
                    Number = "35A",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Numbers such as 35A and 35A1 contain letters. StartsWith compares
                            // text, so they still pass the "3" expense prefix.
                            Name = "مشتريات البناء",
                            Number = "35A1",
                            Accounts =
                            [
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    // 35A11 is transactional and starts with "3", so the
                                    // ExpenseExpense option lists it.
                                    Name = "إجمالي قيمة المواد المنصرفة",
                                    Note = "بضاعة المباعة البناء",
                                    Number = "35A11",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                },
                                new AccountTreeRequest.AddAccountRequest
                                {
                                    Name = "تعديلات المخزن",
                                    Number = "35A17",
                                    IsTransactional = true,
                                    IsProfitCenterEligible = true
                                }
                            ]
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مشتريات الفوترة",
                            Number = "35A2",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "التكاليف الزراعية المباشرة",
                    Number = "35B",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // 35B1 and 35B2 are transactional leaves under 35B, and both match the
                            // "3" expense prefix.
                            Name = "ترتيب المواشي",
                            Number = "35B1",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "ترتيب مزروعات وحقول",
                            Number = "35B2",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "مصاريف مالية غير مصنفة",
                    Note = "سحبت بدفاتر غير مطابقة للمعايير رقم الحساب الجاري والحساب في بيت التمويل الكويتي.",
                    Number = "35D",
                    IsTransactional = true,
                    IsProfitCenterEligible = true
                }
            ]
        },
        new AccountTreeRequest.AddAccountRequest
        {
            Name = "إيرادات",
            Number = "4211",
            IsProfitCenterEligible = true,
            OptionalData = new AccountOptionalData
            {
                RevenueRetailParentNumbers = [""]
            },
            Accounts =
            [
                new AccountTreeRequest.AddAccountRequest
                {
                    // The revenue root and this node both carry 4211. Leaves 42111–42113 start
                    // with "4211", so SaleRevenue lists them, and they start with "421", so
                    // IHasMoneyRetailRevenue accepts them.
                    Name = "ايرادات التجزئة",
                    Number = "4211",
                    IsProfitCenterEligible = true,
                    OptionalData = new AccountOptionalData
                    {
                        RevenueRetailParentNumbers = [""]
                    },
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // 42111 also starts with "4", so the IHasMoneyExpense rule, which
                            // accepts "3" or "4", accepts it as well.
                            Name = "مبيعات البناء",
                            Number = "42111",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مبيعات الفوترة",
                            Number = "42112",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "مبيعات الاخرى",
                            Number = "42113",
                            IsTransactional = true,
                            IsProfitCenterEligible = true
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "ايرادات اخرى",
                    Number = "424",
                    IsTransactional = true
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "ايرادات من الترويل",
                    Number = "425",
                    IsTransactional = true
                }
            ]
        },
        new AccountTreeRequest.AddAccountRequest
        {
            Name = "حقوق الملكية",
            Nature = AccountNature.CreditNormal,
            Accounts =
            [
                new AccountTreeRequest.AddAccountRequest
                {
                    // Equity root is CreditNormal. This unnumbered group holds the capital account
                    // 211 and account 214.
                    Name = "الأسهم والحصص والدخل الشامل الآخر",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // 211 is the Capital parent number, but it is flagged transactional,
                            // while the parent lookup only matches non-transactional accounts.
                            // TryFindFrequentlyUsedAccountAsync has no Capital arm, so a Capital
                            // request throws before any search.
                            Name = "221 رأس المال",
                            Number = "211",
                            IsTransactional = true,
                            OptionalData = new AccountOptionalData
                            {
                                CapitalParentNumbers = [""]
                            }
                        },
                        new AccountTreeRequest.AddAccountRequest
                        {
                            Name = "8132 املاك براءة الاختراع",
                            Number = "214",
                            IsTransactional = true
                        }
                    ]
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "الاحتياطيات",
                    Number = "245",
                    IsTransactional = true
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "أرباح العام غير مسجلة او غير محققة",
                    Number = "254",
                    Note = "بند خاص لتسجيل الارباح التي لم تتم تسويتها",
                    IsTransactional = true
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "مسحوبات الشركاء والمساهمين",
                    Number = "294",
                    Note = "تسجل هنا التعهدات التي يتكفل بها الشركاء خلال السنة المالية",
                    IsTransactional = true
                },
                new AccountTreeRequest.AddAccountRequest
                {
                    Name = "الأرباح المحتجزة",
                    Accounts =
                    [
                        new AccountTreeRequest.AddAccountRequest
                        {
                            // Retained earnings leaf 265 under an unnumbered group. Its leading
                            // "2" puts it in the balance-sheet digit set.
                            Name = "الارباح المحتفظ بها",
                            Note =
                                "نتائج اعمال الفترة الجارية من ايرادات مطروح منها المصاريف بعد اجراء التسويات القيدية اللازمة.",
                            Number = "265",
                            IsTransactional = true
                        }
                    ]
                }
            ]
        },
        AccountTreeRequest.FinalProfitAccount,
        new AccountTreeRequest.AddAccountRequest
        {
            Name = "مصاريف أخرى",
            Number = "358",
            IsTransactional = true,
            IsProfitCenterEligible = true
        },
        new AccountTreeRequest.AddAccountRequest
        {
            Name = "خسائر نقص العٌهد",
            Number = "16651",
            Note = "في حال نقص العهدة او عدم ردها للشركة يتحمل الموظف بنوعيها",
            Nature = AccountNature.CreditNormal,
            Accounts =
            [
                new AccountTreeRequest.AddAccountRequest
                {
                    // Both the root and this leaf carry 16651. The parent lookup for
                    // CashDifferences and InventoryDifferences requires a non-transactional
                    // account, so it matches the root, and the created 16651/1 or 16651/2 inherits
                    // the root's CreditNormal nature.
                    Name = "خسائر نقص العًهد",
                    Number = "16651",
                    Note = "في حال نقص العهدة او عدم ردها للشركة يتحمل الموظف بنوعيها",
                    IsTransactional = true,
                    IsProfitCenterEligible = true
                }
            ]
        }
    ];

    /// <summary>
    /// Forwards the repository and number generator to the base class, which exposes the Repository
    /// used by every query and write here.
    /// </summary>
    public IraqiChartOfAccounts(IAccountRepository<TAccount> repository,
        IAccountNumberGenerator<TAccount> accountNumberGenerator) : base(repository,
        accountNumberGenerator)
    {
    }

    /// <summary>
    /// Checks the account against TTransaction's rule in memory and wraps the result in a completed
    /// task without a repository call. The two guards come first, so an untransactional or
    /// unnumbered account is rejected whatever the rule says.
    /// </summary>
    public override Task<bool> IsValidAccountForTransactionAsync<TTransaction>(TAccount account,
        CancellationToken cancellationToken = default)
    {
        if (!account.IsTransactional)
        {
            // Only transactional accounts can be used for transactions
            return Task.FromResult(false);
        }

        if (string.IsNullOrWhiteSpace(account.Number))
        {
            // Undoubtedly, the account has to have a valid number
            return Task.FromResult(false);
        }

        // Only the bare type name is used, so a match needs TTransaction to be one of the marker
        // interfaces itself, such as IHasCash. A type with any other name has no rule.
        var transactionTypeName = typeof(TTransaction).Name;

        if (_compiledTransactionTypeValidationRules.TryGetValue(transactionTypeName, out var rule))
        {
            // For example, IHasMoneyDiscountGiven with number "392/1" gives true, and with "4921"
            // gives false.
            return Task.FromResult(rule(account));
        }

        // With no rule for the type name, any transactional account with a number is accepted.
        return Task.FromResult(true);
    }

    public override async Task<TAccount[]> SeedAsync(Guid businessId, CancellationToken cancellationToken = default)
    {
        // Check if accounts already exist
        var accountsExist = await Repository.AnyAsync(new GetAccountsQuery<TAccount>
        {
            BusinessId = businessId
        }, cancellationToken);

        // If the business has any account, seeding stops and returns an empty array, not the
        // existing accounts, so repeated calls add nothing.
        if (accountsExist)
            return [];

        // Wraps the shared static tree with the business id. The tree overload of AddAsync builds
        // the accounts from it, and its result is returned.
        var request = new AccountTreeRequest
        {
            Accounts = Accounts,
            BusinessId = businessId,
        };

        return await AddAsync(request, cancellationToken);
    }

    /// <summary>
    /// Finds a role's grouping account by exact number, such as Customers → "1841", limited to the
    /// business and to non-transactional accounts. FindFrequentlyUsedAccountAsync checks the result
    /// for null before using it.
    /// </summary>
    public override Task<TAccount> TryFindFrequentlyUsedParentAccountAsync(Guid businessId,
        CommonAccountOption option, CancellationToken cancellationToken = default)
    {
        // Roles absent from FrequentlyUsedOptionsParentNumbers throw NotImplementedException
        // before any query runs.
        if (!FrequentlyUsedOptionsParentNumbers.TryGetValue(option, out var number))
            throw new NotImplementedException($"Option {option} is not implemented.");

        return Repository.FindAsync(
            x => x.BusinessId == businessId && x.Number == number && x.IsTransactional == false, cancellationToken);
    }

    /// <summary>
    /// Builds the filtered queryable, lets the query object sort and then page it, and has the
    /// repository execute the result.
    /// </summary>
    public override Task<TAccount[]> GetAsync<TQuery>(TQuery query,
        CancellationToken cancellationToken = default)
    {
        var queryable = GetQueryable(query);
        // Sorting comes before skipping so each page is cut from a defined order. Swapping the two
        // would page an unordered sequence.
        var sorted = query.GetSorted(queryable);
        var skipped = query.GetSkipped(sorted);

        return Repository.GetAsync(skipped, cancellationToken);
    }

    /// <summary>
    /// Starts from the repository's queryable for the query and stacks up to three optional
    /// filters. Each adds Where clauses, so they combine with AND and their order does not change
    /// which accounts match.
    /// </summary>
    public override IQueryable<TAccount> GetQueryable<TQuery>(TQuery query)
    {
        var queryable = Repository.GetQueryable(query);
        // Example: TargetTransactionTypes ["IHasCash"] plus Option Cash keeps transactional
        // accounts starting "18" that also start "1811", so 18110 passes and 1822 does not.
        return FilterByTransactionOption(FilterByAccountOption(FilterByTransactionType(queryable, query), query),
            query);
    }

    /// <summary>
    /// Filters by the role's parent number as a text prefix, not by parent id or transactional
    /// flag, so the parent itself is included. Option Customers returns 1841 and 18411–18413 from
    /// the seed tree.
    /// </summary>
    protected virtual IQueryable<TAccount> FilterByAccountOption<TQuery>(IQueryable<TAccount> queryable,
        TQuery query) where TQuery : GetAccountsQuery<TAccount>
    {
        // No option means no narrowing.
        if (query.Option == null)
            return queryable;

        if (FrequentlyUsedOptionsParentNumbers.TryGetValue(query.Option.Value, out var parentNumber))
        {
            return queryable
                .Where(x => x.Number.StartsWith(parentNumber));
        }

        // Any role outside FrequentlyUsedOptionsParentNumbers is rejected instead of being
        // silently ignored.
        throw new NotImplementedException($"Option {query.Option} is not implemented in {nameof(IraqiChartOfAccounts<TAccount>)}.");
    }

    /// <summary>
    /// Keeps transactional accounts whose number fits the transaction option's prefix. SaleCOGS
    /// maps to "3511", so it keeps the 3511 leaf and a created 3511/1, but not 3512.
    /// </summary>
    protected virtual IQueryable<TAccount> FilterByTransactionOption<TQuery>(IQueryable<TAccount> queryable,
        TQuery query) where TQuery : GetAccountsQuery<TAccount>
    {
        if (query.TransactionOption == null)
            return queryable;

        // OpeningBalanceNew resolves to an always-true predicate, so only the transactional clause
        // narrows the result. Options missing from the switch throw NotImplementedException.
        var exp = GetAccountNumberPrefixExpression(query.TransactionOption.Value);
        var filtered =
            queryable
                .Where(x => x.IsTransactional)
                .Where(exp);

        return filtered;
    }

    /// <summary>
    /// Restricts to accounts that satisfy the rule of at least one listed transaction type name,
    /// combined through GetAccountTransactionValidityExpression.
    /// </summary>
    protected virtual IQueryable<TAccount> FilterByTransactionType<TQuery>(IQueryable<TAccount> queryable,
        TQuery query) where TQuery : GetAccountsQuery<TAccount>
    {
        // A null or empty list leaves the query unchanged, unlike a list of only unknown names,
        // which matches nothing.
        if (query.TargetTransactionTypes is null or { Length: <= 0 })
            return queryable;

        var validityExpression = GetAccountTransactionValidityExpression(query.TargetTransactionTypes);

        var filtered = queryable
            .Where(x => x.IsTransactional)
            .Where(validityExpression);

        return filtered;
    }

    /// <summary>
    /// Looks up the role's default account by exact number and requires it to be transactional. The
    /// lookup is not by prefix, so 3511/1 is found but the 3511 leaf is not.
    /// </summary>
    public override Task<TAccount?> TryFindFrequentlyUsedAccountAsync(Guid businessId,
        CommonAccountOption option, CancellationToken cancellationToken = default)
    {
        // Only seven roles have an arm. Cash, Capital, Customers, Vendors and any other role throw
        // NotImplementedException here.
        var number = option switch
        {
            CommonAccountOption.CashDifferences => FrequentlyUsedOptionsNumbers[option],
            CommonAccountOption.COGS => FrequentlyUsedOptionsNumbers[option],
            CommonAccountOption.GivenDiscount => FrequentlyUsedOptionsNumbers[option],
            CommonAccountOption.Inventory => FrequentlyUsedOptionsNumbers[option],
            CommonAccountOption.InventoryDifferences => FrequentlyUsedOptionsNumbers[option],
            CommonAccountOption.ReceivedDiscount => FrequentlyUsedOptionsNumbers[option],
            CommonAccountOption.SalesRevenue => FrequentlyUsedOptionsNumbers[option],
            _ => throw new NotImplementedException($"Option {option} is not implemented.")
        };

        // Yields null when the default account has not been created yet, which
        // FindFrequentlyUsedAccountAsync uses as its signal to create it.
        return Repository.FindAsync(
            x => x.BusinessId == businessId && x.Number == number && x.IsTransactional,
            cancellationToken);
    }

    /// <summary>
    /// Get-or-create for a role's default account: first the existing account, then the parent,
    /// then a new child. Roles without an arm in TryFindFrequentlyUsedAccountAsync fail at the
    /// first step with NotImplementedException.
    /// </summary>
    public override async Task<TAccount> FindFrequentlyUsedAccountAsync(Guid businessId, CommonAccountOption option,
        CancellationToken cancellationToken = default)
    {
        var account = await TryFindFrequentlyUsedAccountAsync(businessId, option, cancellationToken);

        if (account is not null)
            return account;

        var parent = await TryFindFrequentlyUsedParentAccountAsync(businessId, option, cancellationToken);

        // Without the non-transactional parent, no child can be attached, so this throws
        // InvalidOperationException rather than creating an orphan.
        if (parent is null)
            throw new InvalidOperationException($"Parent account for option {option} not found.");

        // The helper's tuple supplies the name and the number used for the profit-center test. The
        // new account's own number comes from FrequentlyUsedOptionsNumbers.
        var (parentNumber, name) = GetFrequentlyUsedAccountNumberAndName(option);

        // Copies the parent's Nature so the child keeps the same debit or credit side. The
        // profit-center flag is true only for a parent number starting '3' or '4': "3511" gives
        // true and "1371" gives false.
        account = new TAccount
        {
            BusinessId = businessId,
            Number = FrequentlyUsedOptionsNumbers[option],
            Name = name,
            IsTransactional = true,
            IsProfitCenterEligible = parentNumber.StartsWith('3') || parentNumber.StartsWith('4'),
            Id = AccountId.New(),
            ParentId = parent.Id,
            Nature = parent.Nature
        };

        // Persists through the entity overload of AddAsync and returns the same instance, already
        // carrying its new Id and ParentId.
        await AddAsync(account, cancellationToken);

        return account;
    }

    /// <summary>
    /// Builds and stores one account from a request. Exactly one of ParentId or Nature must be
    /// given, and a parent supplies the nature.
    /// </summary>
    public override async Task<TAccount> AddAsync(AddAccountRequest addAccountRequest,
        CancellationToken cancellationToken = default)
    {
        // Rejects both being set and both being missing; for example, ParentId with Nature
        // CreditNormal throws InvalidDataException.
        if (addAccountRequest.ParentId.HasValue == addAccountRequest.Nature.HasValue)
            throw new InvalidDataException("Account must have either a parent or a nature");

        if (addAccountRequest.ParentId.HasValue)
        {
            // A ParentId that the repository cannot find throws InvalidOperationException.
            var parent = await Repository.FindAsync(addAccountRequest.ParentId.Value, cancellationToken) ??
                         throw new InvalidOperationException($"Parent account {addAccountRequest.ParentId} not found");

            // Writes the parent's nature back onto the caller's request object, so the request is
            // changed in place.
            addAccountRequest.Nature = parent.Nature;
        }

        if (addAccountRequest.Nature is null)
            throw new InvalidDataException("Account must have a nature");

        // Also trims the request's own Name in place, so the caller sees the trimmed value.
        addAccountRequest.Name = addAccountRequest.Name.Trim();

        // The number is trimmed, and a null number becomes an empty string, which
        // IsValidAccountForTransactionAsync later rejects through its whitespace check.
        var account = new TAccount
        {
            Name = addAccountRequest.Name,
            Note = addAccountRequest.Note,
            Id = AccountId.New(),
            BusinessId = addAccountRequest.BusinessId,
            Nature = addAccountRequest.Nature.Value,
            Number = addAccountRequest.Number?.Trim() ?? "",
            IsTransactional = addAccountRequest.IsTransactional,
            IsProfitCenterEligible = addAccountRequest.IsProfitCenterEligible,
            ParentId = addAccountRequest.ParentId
        };

        // Lets the request set any further properties on the entity before it is saved, so they
        // are stored with it.
        addAccountRequest.MapAdditionalProps(account);

        // Stores the entity through the entity overload and returns the instance that was built
        // here.
        await AddAsync(account, cancellationToken);

        return account;
    }

    /// <summary>
    /// Passes leading digits "1" and "2" to the repository. In the seed tree these cover assets,
    /// liabilities and equity.
    /// </summary>
    public override async Task<BalanceSummaryResponse[]> GetBalanceSheetAsync(Guid businessId,
        GetBalanceSummaryQuery query,
        CancellationToken cancellationToken = default)
    {
        return await GetBalanceSummaryAsync(businessId, query, ["1", "2"], cancellationToken);
    }

    /// <summary>
    /// Adds "3" and "4" to the balance-sheet digits, which the seed tree uses for expense and
    /// revenue numbers.
    /// </summary>
    public override async Task<BalanceSummaryResponse[]> GetTrialBalanceAsync(Guid businessId,
        GetBalanceSummaryQuery query,
        CancellationToken cancellationToken = default)
    {
        return await GetBalanceSummaryAsync(businessId, query, ["1", "2", "3", "4"], cancellationToken);
    }

    /// <summary>
    /// Fetches raw debit and credit totals from the repository, then rewrites each row in place so
    /// that at most one side is non-zero and Balance holds the net.
    /// </summary>
    protected virtual async Task<BalanceSummaryResponse[]> GetBalanceSummaryAsync(Guid businessId,
        GetBalanceSummaryQuery query, string[] numbers,
        CancellationToken cancellationToken = default)
    {
        var balances =
            await Repository.CalculateBalanceSummaryAsync(businessId, query, numbers, cancellationToken);

        foreach (var balance in balances)
        {
            // Net in the account's normal direction. Debit-normal D=500, C=200 gives 300, and
            // credit-normal D=700, C=200 gives −500.
            var b = balance.Nature == "DebitNormal"
                ? balance.Debit - balance.Credit
                : balance.Credit - balance.Debit;

            // Both sides are cleared so only the net value is put back on one side. A zero net
            // leaves both sides at zero.
            balance.Credit = 0;
            balance.Debit = 0;

            // Compares against the literal text "DebitNormal". Any other value, including null,
            // takes the credit-normal path.
            if (balance.Nature == "DebitNormal")
            {
                // Debit-normal: a positive net stays a debit, and a negative net moves to credit.
                // For D=200, C=500, b=−300 gives Credit 300.
                if (b > 0)
                {
                    balance.Debit = b;
                }
                else if (b < 0)
                {
                    balance.Credit = -b;
                }
            }
            else
            {
                // Credit-normal: a positive net is a credit, and a negative one flips to debit.
                // For D=700, C=200, b=−500 gives Debit 500.
                if (b > 0)
                {
                    balance.Credit = b;
                }
                else if (b < 0)
                {
                    balance.Debit = -b;
                }
            }

            // In every branch this equals the original Debit minus Credit. D=700, C=200 gives 500,
            // and D=100, C=400 gives −300, whatever the nature.
            balance.Balance = balance.Debit - balance.Credit;
        }

        // Returns the repository's array itself, with each row rewritten in place.
        return balances;
    }

    /// <summary>
    /// Builds one lambda that ORs the rules of the named transaction types and ANDs the result with
    /// IsTransactional. For example, IHasMoneyDiscountGiven with IHasMoneyDiscountReceived keeps
    /// transactional numbers starting "392" or "492".
    /// </summary>
    protected virtual Expression<Func<TAccount, bool>> GetAccountTransactionValidityExpression(IEnumerable<string> types)
    {
        // One shared parameter is threaded through every invoked rule and the IsTransactional
        // access, so all parts test the same account.
        var parameter = Expression.Parameter(typeof(Account), "account");

        Expression? combinedExpression = null;

        foreach (var type in types)
        {
            // Names with no rule are skipped silently, so ["IHasCash","Unknown"] behaves like
            // ["IHasCash"].
            if (TransactionTypeValidationRules.TryGetValue(type, out var rule))
            {
                // Invoke embeds each stored rule as an invocation of that lambda on the shared
                // parameter, leaving the dictionary's expressions unchanged.
                var invokedRule = Expression.Invoke(rule, parameter);

                // The OR chain grows left-nested: ((r1 || r2) || r3).
                combinedExpression = combinedExpression == null
                    ? invokedRule
                    : Expression.OrElse(combinedExpression, invokedRule);
            }
        }

        // If no name had a rule, the filter becomes false and matches nothing, rather than
        // everything.
        combinedExpression ??= Expression.Constant(false);

        var isTransactional = Expression.Property(parameter, nameof(Account.IsTransactional));
        // ANDs with IsTransactional, so even rules that test only IsProfitCenterEligible return
        // postable accounts alone.
        combinedExpression = Expression.AndAlso(combinedExpression, isTransactional);

        return Expression.Lambda<Func<TAccount, bool>>(combinedExpression, parameter);
    }

    /// <summary>
    /// Reloads the stored account and refuses changes to the transactional and profit-center flags.
    /// Any other property change is passed to the repository without comparison.
    /// </summary>
    public override async Task UpdateAsync(TAccount account, CancellationToken cancellationToken = default)
    {
        // An unknown Id throws InvalidOperationException before any comparison is made.
        var previous = await Repository.FindAsync(account.Id, cancellationToken) ??
                       throw new InvalidOperationException($"Account with ID {account.Id} not found.");

        // Changing the flag in either direction throws.
        if (previous.IsTransactional != account.IsTransactional)
            throw new InvalidOperationException("Cannot change the IsTransactional property of an account.");
        
        // The profit-center flag is frozen after creation in the same way.
        if (previous.IsProfitCenterEligible != account.IsProfitCenterEligible)
            throw new InvalidOperationException("Cannot change the IsProfitCenterEligible property of an account.");

        await Repository.UpdateAsync(account, cancellationToken);
    }

    /// <summary>
    /// Maps a transaction option to a number predicate for FilterByTransactionOption. Most options
    /// reuse a role's parent number as the prefix.
    /// </summary>
    protected virtual Expression<Func<TAccount, bool>> GetAccountNumberPrefixExpression(TransactionAccountOption option)
    {
        // Payee and payer may be any account whose number starts "1" or "2", which in the seed
        // tree spans assets, liabilities and equity.
        if (option is TransactionAccountOption.PaymentPayee or TransactionAccountOption.ReceiptPayer)
            return x => x.Number.StartsWith("1") || x.Number.StartsWith("2");

        // Purchase and payment discounts use the received-discount prefix 492, while sale and
        // receipt discounts use 392. Cash transfers use the wider "18" prefix, and ExpenseExpense
        // uses "3".
        var numberPrefix = option switch
        {
            TransactionAccountOption.BuyCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
            TransactionAccountOption.BuyDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.ReceivedDiscount],
            TransactionAccountOption.BuyInventory => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Inventory],
            TransactionAccountOption.BuyVendor => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Vendors],
            TransactionAccountOption.ReturnBuyCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
            TransactionAccountOption.ReturnBuyDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.ReceivedDiscount],
            TransactionAccountOption.ReturnBuyInventory => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Inventory],
            TransactionAccountOption.ReturnBuyVendor => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Vendors],
            TransactionAccountOption.CashTransferAccountFrom => "18",
            TransactionAccountOption.CashTransferAccountTo => "18",
            TransactionAccountOption.OpeningBalanceCaptial => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Capital],
            TransactionAccountOption.OpeningBalanceNew => null,
            TransactionAccountOption.ExpenseCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
            TransactionAccountOption.ExpenseExpense => "3",
            TransactionAccountOption.PaymentCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
            TransactionAccountOption.PaymentDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.ReceivedDiscount],
            TransactionAccountOption.ReceiptCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
            TransactionAccountOption.ReceiptDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.GivenDiscount],
            TransactionAccountOption.SaleCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
            TransactionAccountOption.SaleCOGS => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.COGS],
            TransactionAccountOption.SaleCustomer => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Customers],
            TransactionAccountOption.SaleDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.GivenDiscount],
            TransactionAccountOption.SaleInventory => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Inventory],
            TransactionAccountOption.SaleRevenue => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.SalesRevenue],
            TransactionAccountOption.ReturnSaleCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
            TransactionAccountOption.ReturnSaleCustomer => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Customers],
            TransactionAccountOption.ReturnSaleDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.GivenDiscount],
            TransactionAccountOption.ReturnSaleInventory => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Inventory],
            TransactionAccountOption.ReturnSaleRevenue => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.SalesRevenue],
            _ => throw new NotImplementedException($"Option {option} is not implemented.")
        };

        // Only OpeningBalanceNew yields null, which means no restriction on the number.
        if (numberPrefix is null)
            return x => true;

        // Captures the prefix string. For example, "4211" matches 4211, 42111 and 4211/1, but not
        // 4212.
        return x => x.Number.StartsWith(numberPrefix);
    }
}
