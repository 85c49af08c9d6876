using System.Collections.Generic;

namespace AutoServicio.Models
{
    /// <summary>
    /// Clase base para Consumos usados.
    /// </summary>
    public class DataUseActivePendingViewModel
    {
        /// <summary>
        /// Active usage and pending recharges for one request, both lists may be null.
        /// </summary>
        public List<SubscriptionDataUsageViewModel> DataUseActive { get; set; }

        public List<SBRechargeInPendingApplyViewModel> ChargeInPending { get; set; }
    }
}
