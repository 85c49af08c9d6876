namespace AutoServicio.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using AutoServicio.Models;

    /// <summary>
    /// The billing accounts of the menu's picker; setting the list selects its first account.
    /// </summary>
    public class MenuTopViewModel : BaseViewModel
    {
        #region Attributes
        ObservableCollection<BillingAccountModel> billingAccount;
        BillingAccountModel billingAccountSelect;
        #endregion

        #region Properties
        public ObservableCollection<BillingAccountModel> BillingAccount
        {
            get { return this.billingAccount; }
            set
            {
                SetValue(ref this.billingAccount, value);
                this.BillingAccountSelect = value?.FirstOrDefault();
            }
        }

        public BillingAccountModel BillingAccountSelect
        {
            get { return this.billingAccountSelect; }
            set
            {
                SetValue(ref this.billingAccountSelect, value);
                OnPropertyChanged(nameof(BillingAccountSelectedIndex));
            }
        }

        public int BillingAccountSelectedIndex
        {
            get { return this.billingAccount?.IndexOf(this.billingAccountSelect) ?? -1; }
            set
            {
                if (this.billingAccount != null && value >= 0 && value < this.billingAccount.Count)
                {
                    this.BillingAccountSelect = this.billingAccount[value];
                }
            }
        }
        #endregion
    }
}
