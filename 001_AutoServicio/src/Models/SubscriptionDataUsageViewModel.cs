/*
 * Data usage of one subscribed sales item. Volumes and consumption come both as preformatted
 * strings and as decimals, and IsCapacity is derived from the numeric plan volume.
 */
using System;

namespace AutoServicio.Models
{
    /// <summary>
    /// Clase base para Consumos usados. Suscripciones.
    /// </summary>
    public class SubscriptionDataUsageViewModel
    {
        public int SalesItemId { get; set; }

        public string SalesItemDesc { get; set; }

        public string PlanVolumenString { get; set; }

        public string PromoVolumenString { get; set; }

        public string VolumenRechargeString { get; set; }

        public string PlanConsumedString { get; set; }

        public string ConsumedRechargeString { get; set; }

        public decimal ConsumedTotal { get; set; }

        public string PlanAvilableTotalString { get; set; }

        public decimal PlanAvilableTotal { get; set; }

        public string RechargeAvilableTotalString { get; set; }

        public string ConsumedTotalString { get; set; }

        public decimal PlanVolumen { get; set; }

        public decimal VolumenRecharge { get; set; }

        /// <summary>
        /// True only when PlanVolumen is strictly greater than 1. For example, 1 or 0.5 gives
        /// false, and 10 gives true.
        /// </summary>
        public bool IsCapacity => PlanVolumen > 1;

        public bool IsProvisioned { get; set; }

        public string SITypeEnum { get; set; }

        public DateTime ActivatedDate { get; set; }

        public DateTime ExpirationDate { get; set; }

        public DateTime CreateDate { get; set; }
    }
}
