/*
 * A subscription with its service and billing descriptions, its active data usages and pending
 * recharges, and status text and colors for display.
 */
using System.Collections.Generic;

namespace AutoServicio.Models
{
    /// <summary>
    /// Clase base para Suscripciones.
    /// </summary>
    public class SuscriptionViewModel
    {
        /// <summary>
        /// Both lists start empty, so a new instance can be iterated before any data is assigned.
        /// The setters can still replace them with null.
        /// </summary>
        public SuscriptionViewModel()
        {
            DataUsages = new List<SubscriptionDataUsageViewModel>();
            DataUsagesPending = new List<SBRechargeInPendingApplyViewModel>();
        }

        public int SubscriptionId { get; set; }

        public string NickName { get; set; }

        /// <summary>
        /// Joins the id and the nickname with a hyphen. For example, 42 and "Casa" give "42-Casa",
        /// and a null NickName gives "42-".
        /// </summary>
        public string SubscriptionWithNickname => $"{SubscriptionId}-{NickName}";

        public string Customer { get; set; }

        public string ServiceDesc { get; set; }

        public string SIBillingTypeEnum { get; set; }

        public string BillingTypeDesc { get; set; }

        public List<SubscriptionDataUsageViewModel> DataUsages { get; set; }

        public List<SBRechargeInPendingApplyViewModel> DataUsagesPending { get; set; }

        public string SatusMessage { get; set; }

        public string SingValidate { get; set; }

        public string TextColors { get; set; }
    }
}
