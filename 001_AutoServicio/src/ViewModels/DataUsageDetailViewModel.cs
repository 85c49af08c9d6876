namespace AutoServicio.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using AutoServicio.Models;
    using AutoServicio.Views;
    using GalaSoft.MvvmLight.Command;

    /// <summary>
    /// The applied data use of one subscription: its plan, what is consumed and how long it lasts.
    /// </summary>
    public class DataUsageDetailViewModel : BaseViewModel
    {
        #region Properties
        public int SuscriptionId { get; set; }

        public string ServiceDescription { get; set; }

        public string SalesItemDescription { get; set; }

        public string PlanVolumenString { get; set; }

        public string ConsumedRechargeString { get; set; }

        public decimal StartudProgress { get; set; }

        public bool IsConsume { get; set; }

        public bool IsPostPaid { get; set; }

        public string ActivatedDate { get; set; }

        public string ExpirationDate { get; set; }
        #endregion

        #region Constructors
        public DataUsageDetailViewModel(SuscriptionViewModel subscription, List<SubscriptionDataUsageViewModel> dataUseActive)
        {
            this.SuscriptionId = subscription.SubscriptionId;
            this.ServiceDescription = subscription.ServiceDesc;

            // The provisioned data use is shown, as on the home page; else the first one.
            var dataUse = dataUseActive.FirstOrDefault(a => a.IsProvisioned) ?? dataUseActive.FirstOrDefault();
            if (dataUse == null)
            {
                return;
            }

            var spanish = CultureInfo.CreateSpecificCulture("es-es");
            this.SalesItemDescription = dataUse.SalesItemDesc;
            this.PlanVolumenString = dataUse.PlanVolumenString;
            this.ConsumedRechargeString = dataUse.ConsumedRechargeString;
            this.IsConsume = dataUse.ConsumedTotal > 0;
            var total = dataUse.PlanAvilableTotal + dataUse.ConsumedTotal;
            this.StartudProgress = total == 0 ? 0m : dataUse.ConsumedTotal / total;

            // Entries that expire 20 or more years ahead have no period of use, as on the home page.
            this.IsPostPaid = (dataUse.ExpirationDate.Year - DateTime.Now.Year) < 20;
            this.ActivatedDate = dataUse.ActivatedDate.ToString("dd MMMM yyyy", spanish);
            this.ExpirationDate = dataUse.ExpirationDate.ToString("dd MMMM yyyy", spanish);
        }
        #endregion

        #region Commands
        public ICommand RechargeCommand
        {
            get { return new RelayCommand(this.Recharge); }
        }

        private void Recharge()
        {
            var mainViewModel = MainViewModel.GetInstance();
            mainViewModel.CustomerData.getSubcripcionList();
            mainViewModel.Recharge = new RechargePageViewModel();
            App.Master.Detail.Navigation.PushAsync(new RechargePage());
        }
        #endregion
    }
}
