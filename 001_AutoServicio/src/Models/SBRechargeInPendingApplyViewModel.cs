/*
 * A pending recharge for a subscription. Its volumes and consumption arrive as preformatted
 * strings, along with activation, expiration and creation times.
 */
using System;

namespace AutoServicio.Models
{
    /// <summary>
    /// Class Recarga en Pendiente
    /// </summary>
    public class SBRechargeInPendingApplyViewModel
    {
        public int SalesItemId { get; set; }

        public string SalesItemDesc { get; set; }

        public string PlanVolumenString { get; set; }

        public string PromoVolumenString { get; set; }

        public string VolumenRechargeString { get; set; }

        public string PlanConsumedString { get; set; }

        public string ConsumedRechargeString { get; set; }

        public string PlanAvilableTotalString { get; set; }
        public string RechargeAvilableTotalString { get; set; }

        public string ConsumedTotalString { get; set; }

        public DateTime ActivatedDate { get; set; }

        public DateTime ExpirationDate { get; set; }

        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Joins the description and the available plan total with a space. For example, "Plan X"
        /// and "5 GB" give "Plan X 5 GB"; a null part leaves only the space.
        /// </summary>
        public string SalesItemDescWithPlanAvilable => $"{SalesItemDesc} {PlanAvilableTotalString}";
    }
}
