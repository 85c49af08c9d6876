namespace AutoServicio.ViewModels
{
    using System;
    using System.Globalization;
    using System.Windows.Input;
    using AutoServicio.Models;
    using AutoServicio.Views;
    using GalaSoft.MvvmLight.Command;
    using Microcharts;
    using SkiaSharp;

    /// <summary>
    /// The balance tab: the selected billing account's balance, overdue amount and pay limit.
    /// </summary>
    public class BalanceViewModel : BaseViewModel
    {
        #region Properties
        public string CurrentDate { get; set; }

        public string CurrencySymbol { get; set; }

        public string Balance { get; set; }

        public string Overdue { get; set; }

        public string DatePayLimit { get; set; }

        public string PayLimitDays { get; set; }

        public Chart gaugeChart { get; set; }
        #endregion

        #region Constructors
        public BalanceViewModel()
        {
            var account = MainViewModel.GetInstance().MenuTop.BillingAccountSelect;
            var spanish = CultureInfo.CreateSpecificCulture("es-es");
            var today = DateTime.Today;
            var symbol = account.SymbolicRepresentation?.Trim();

            this.CurrentDate = today.ToString("dd MMMM yyyy", spanish);
            this.CurrencySymbol = symbol;
            this.Balance = account.Balance.ToString("N2");
            this.Overdue = $"{symbol} {account.Overdue.ToString("N2")}";

            // The pay limit is the account's pay-limit day of the current month.
            var daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
            var payLimit = BillingAccountModel.PayLimitDate(account.PayLimitDay ?? today.Day, today);
            var days = Math.Max(0, (payLimit - today).Days);
            this.DatePayLimit = payLimit.ToString("dd MMMM yyyy", spanish);
            this.PayLimitDays = days.ToString();

            this.gaugeChart = new RadialGaugeChart
            {
                Entries = new[] { new Entry(days) { Label = "días restantes", ValueLabel = this.PayLimitDays, Color = SKColor.Parse("#FFFFFF") } },
                MinValue = 0,
                MaxValue = daysInMonth,
                BackgroundColor = SKColor.Parse("#008AC2"),
            };
        }
        #endregion

        #region Commands
        public ICommand PayCommand
        {
            get { return new RelayCommand(this.Pay); }
        }

        private void Pay()
        {
            MainViewModel.GetInstance().PayBill = new PayBillViewModel();
            App.Master.Detail.Navigation.PushAsync(new PayBillPage());
        }
        #endregion
    }
}
