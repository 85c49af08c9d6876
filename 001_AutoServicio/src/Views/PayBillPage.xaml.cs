/*
 * Lets the user pick a billing account and choose what to pay on it: the full balance, the overdue
 * part, or an amount they type. Choosing an account shows its balance and overdue in labels, then
 * re-applies the current choice. The switch handler leaves at most one of the three switches on
 * and fills or clears the amount entry to match. Focusing the entry switches to the typed amount.
 * All three methods read the picker's selected account and share the switch states.
 */
using AutoServicio.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayBillPage : ContentPage
    {
        public PayBillPage()
        {
            InitializeComponent();
        }

        void OnChangeBillingAccount(object sender, System.EventArgs e)
        {
            var billingAccount = (BillingAccountModel)PickerBillingAccount.SelectedItem;
            if (billingAccount == null)
                return;
            // The "n" format adds group separators and two decimals for the current culture, so a
            // symbol "$ " and a balance of 1234.5 show as "$1,234.50" under en-US.
            lblBalancetotal.Text = billingAccount.SymbolicRepresentation.Trim() + billingAccount.Balance.ToString("n");
            lblOverdue.Text = billingAccount.SymbolicRepresentation.Trim() + billingAccount.Overdue.ToString("n");
            // An amount taken from the balance or the overdue is taken again from the new account.
            if (switchBalance.IsToggled || switchOverdue.IsToggled)
                HandleSwitchToggledByUser(sender, null);
        }

        private void HandleSwitchToggledByUser(object sender, ToggledEventArgs e)
        {
            var billingAccount = (BillingAccountModel)PickerBillingAccount.SelectedItem;
            if (billingAccount != null)
            {
                // The checks run in the order balance, overdue, then other amount, and each branch
                // that keeps its switch on turns the later switches off. So balance wins over
                // overdue, and overdue wins over other amount.
                if (switchBalance.IsToggled)
                {
                    switchBalance.IsToggled = true;
                    switchOtherAmount.IsToggled = false;
                    switchOtherAmount.IsEnabled = true;
                    switchOverdue.IsToggled = false;
                    switchOverdue.IsEnabled = true;
                    if (billingAccount.Balance > 0)
                    {
                        txtOtherAmount.Text = billingAccount.Balance.ToString("n");
                    }
                    else
                    {
                        // A zero or negative balance can't be chosen, so the switch goes back off
                        // and the method stops, leaving the amount text unchanged.
                        switchBalance.IsToggled = false;
                        return;
                    }
                }
                if (switchOverdue.IsToggled)
                {
                    if (billingAccount.Overdue > 0)
                    {
                        switchOverdue.IsToggled = true;
                        switchOtherAmount.IsToggled = false;
                        switchBalance.IsToggled = false;
                        switchBalance.IsEnabled = true;
                        txtOtherAmount.Text = billingAccount.Overdue.ToString("n");
                    }
                    else
                    {
                        switchOverdue.IsToggled = false;
                        return;
                    }
                }
                // This switch is still on here only when neither balance nor overdue stayed on, so
                // the entry is cleared for the user to type an amount.
                if (switchOtherAmount.IsToggled)
                {
                    switchOverdue.IsEnabled = false;
                    switchOtherAmount.IsToggled = true;
                    switchBalance.IsEnabled = true;
                    switchBalance.IsToggled = false;
                    switchOverdue.IsEnabled = true;
                    switchOverdue.IsToggled = false;
                    txtOtherAmount.Text = string.Empty;
                }
                if (!switchBalance.IsToggled && !switchOverdue.IsToggled && !switchOtherAmount.IsToggled)
                    txtOtherAmount.Text = string.Empty;
            }
            else
            {
                // With no account selected there is nothing to pay, so every switch is reset.
                switchBalance.IsToggled = false;
                switchOtherAmount.IsToggled = false;
                switchOverdue.IsToggled = false;
            }
        }

        /// <summary>
        /// Focusing the entry selects the typed-amount option and clears any pre-filled value.
        /// </summary>
        private void txtOtherAmount_Focused(object sender, FocusEventArgs e)
        {
            switchBalance.IsToggled = false;
            switchOtherAmount.IsToggled = true;
            switchOverdue.IsToggled = false;
            txtOtherAmount.Text = string.Empty;
        }
    }
}
