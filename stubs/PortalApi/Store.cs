// Stand-in for the operator's portal (a billing and sign-in service that cannot be had here): the
// portal's state, kept in memory and loaded at start from seed.json beside the program.
using System.Text.Json;

namespace PortalApi;

public class User
{
    public string Email { get; set; }
    public string Password { get; set; }
    public bool EmailConfirmed { get; set; }
    public string UserId { get; set; }
    public int CustomerId { get; set; }
    public int PersonId { get; set; }
    public string CustomerName { get; set; }
    public string Phone { get; set; }
}

public class Customer
{
    public int CustomerId { get; set; }
    public int PersonId { get; set; }
    public string Names { get; set; }
    public string Lastnames { get; set; }
    public string PersonType { get; set; }
    public short PersonTypeId { get; set; }
    public DateTime DateOfBirth { get; set; }
    public byte DocumentType { get; set; }
    public string DocumentNumber { get; set; }
    public List<ContractedService> Services { get; set; } = new();
    public List<Phone> Phones { get; set; } = new();
}

public class ContractedService
{
    public int ServiceId { get; set; }
    public string Description { get; set; }
    public int Quantity { get; set; }
    public string EnumName { get; set; }
}

public class Phone
{
    public string PhoneNumber { get; set; }
    public string EnumPhoneType { get; set; }
}

public class BillingAccount
{
    public int BillingAccountId { get; set; }
    public int CustomerId { get; set; }
    public string BillingAccountDesc { get; set; }
    public decimal Balance { get; set; }
    public decimal Overdue { get; set; }
    public byte? PayLimitDay { get; set; }
    public string SymbolicRepresentation { get; set; }
    public int PersonEmailId { get; set; }
    public string PersonEmailDesc { get; set; }
    public List<Bill> Bills { get; set; } = new();
}

public class Bill
{
    public int BillId { get; set; }
    public string BillNumber { get; set; }
    public string NCF { get; set; }
    public int BillAccount { get; set; }
    public string BillingTypeDesc { get; set; }
    public DateTime BillDate { get; set; }
    public string CurrencyDesc { get; set; }
    public decimal Total { get; set; }
    public DateTime BillLimitPaymentDate { get; set; }
    public int? FileRecordId { get; set; }
}

public class Subscription
{
    public int SubscriptionId { get; set; }
    public int BillingAccountId { get; set; }
    public string NickName { get; set; }
    public string Customer { get; set; }
    public string ServiceDesc { get; set; }
    public string SIBillingTypeEnum { get; set; }
    public string BillingTypeDesc { get; set; }
    public List<int> AvailableRecharges { get; set; } = new();
    public List<DataUse> DataUseActive { get; set; } = new();
    public List<DataUse> ChargeInPending { get; set; } = new();
}

public class DataUse
{
    public int SalesItemId { get; set; }
    public string SalesItemDesc { get; set; }
    public string PlanVolumenString { get; set; }
    public string ConsumedRechargeString { get; set; }
    public decimal ConsumedTotal { get; set; }
    public string ConsumedTotalString { get; set; }
    public decimal PlanAvilableTotal { get; set; }
    public string PlanAvilableTotalString { get; set; }
    public decimal PlanVolumen { get; set; }
    public bool IsProvisioned { get; set; }
    public DateTime ActivatedDate { get; set; }
    public DateTime ExpirationDate { get; set; }
    public DateTime CreateDate { get; set; }
}

public class RechargeItem
{
    public int SalesItemId { get; set; }
    public string ShortName { get; set; }
    public string Description { get; set; }
    public decimal SITotalWTax { get; set; }
    public decimal VolumeGb { get; set; }
    public int ValidDays { get; set; }
}

public class Card
{
    public int PersonAccountId { get; set; }
    public int PersonId { get; set; }
    public string NickName { get; set; }
    public string EnumName { get; set; }
    public short BankId { get; set; }
    public string CredicardType { get; set; }
    public byte ExpMonth { get; set; }
    public short ExpYear { get; set; }
    public string AccountNumber { get; set; }
    public string SecurityCode { get; set; }
    public int ValCode { get; set; }
    public int AppNumber { get; set; }
}

public class Bank
{
    public short BankId { get; set; }
    public string Description { get; set; }
}

public class NewProduct
{
    public int NewProductId { get; set; }
    public string Image { get; set; }
    public string Description { get; set; }
}

public class Store
{
    public List<User> Users { get; set; } = new();
    public List<Customer> Customers { get; set; } = new();
    public List<BillingAccount> BillingAccounts { get; set; } = new();
    public List<Subscription> Subscriptions { get; set; } = new();
    public List<RechargeItem> RechargeItems { get; set; } = new();
    public List<Card> Cards { get; set; } = new();
    public List<Bank> Banks { get; set; } = new();
    public List<NewProduct> NewProducts { get; set; } = new();
    public List<int> FileRecords { get; set; } = new();

    public static Store Load(string path) =>
        JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
}
