namespace ProjectLegolas.Accounts.Transactions;

// Markers for the kinds of money a transaction moves. The Iraqi chart keys its account rules on
// their names.
public interface IHasCash;
public interface IHasMoneyCustomerCollection;
public interface IHasMoneyVendorPayment;
public interface IHasProfitCenter;
public interface IHasMoneyExpense;
public interface IHasMoneyDiscountGiven;
public interface IHasMoneyDiscountReceived;
public interface IHasMoneyProductPayment;
public interface IHasMoneyRetailRevenue;
public interface IHasMoneyProductReceipt;
