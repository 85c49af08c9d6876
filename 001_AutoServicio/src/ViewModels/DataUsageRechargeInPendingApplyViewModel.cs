namespace AutoServicio.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using AutoServicio.Models;

    /// <summary>
    /// The recharges bought for a subscription that are not applied yet.
    /// </summary>
    public class DataUsageRechargeInPendingApplyViewModel : BaseViewModel
    {
        #region Properties
        public ObservableCollection<SBRechargeInPendingApplyViewModel> RechargeInPending { get; set; }

        public bool IsEmptyMessage { get; set; }

        public string Message { get; set; }
        #endregion

        #region Constructors
        public DataUsageRechargeInPendingApplyViewModel(List<SBRechargeInPendingApplyViewModel> rechargeInPending)
        {
            this.RechargeInPending = new ObservableCollection<SBRechargeInPendingApplyViewModel>(rechargeInPending);
            this.IsEmptyMessage = this.RechargeInPending.Count == 0;
            this.Message = this.IsEmptyMessage ? "No tiene recargas pendientes." : string.Empty;
        }
        #endregion
    }
}
