using System;
using System.Collections.Generic;

namespace AutoServicio.Models
{
    /// <summary>
    /// A billing account with its balance, overdue amount and bills.
    /// </summary>
    public class BillingAccountModel
    {
        public BillingAccountModel()
        {
            // Bills starts as an empty list so it can be enumerated before any load.
            this.Bills = new List<BillsViewModels>();
        }
        public int BillingAccountId { get; set; }

        public string BillingAccountDesc { get; set; }

        public decimal Balance { get; set; }

        public decimal Overdue { get; set; }

        public byte? PayLimitDay { get; set; }

        public string SymbolicRepresentation { get; set; }

        public int PersonEmailId { get; set; }

        public string PersonEmailDesc { get; set; }
        public List<BillsViewModels> Bills { get; set; }

        /// <summary>
        /// Example: account 42 with description "Home" is shown as "42 - Home".
        /// </summary>
        public string IdWithDesc
        {
            get
            {
                return $"{this.BillingAccountId} - {this.BillingAccountDesc}";
            }
        }

        /// <summary>
        /// The pay-limit day in the month of today, or that month's last day when the month is
        /// shorter. Example: day 31 on 10 February 2027 gives 28 February 2027.
        /// </summary>
        public static DateTime PayLimitDate(int payLimitDay, DateTime today)
        {
            return new DateTime(today.Year, today.Month, Math.Min(payLimitDay, DateTime.DaysInMonth(today.Year, today.Month)));
        }


    }
}
