/*
 * Bill data for display. It exposes two derived strings: the bill month in Spanish, and the total
 * prefixed with a currency symbol chosen from CurrencyDesc.
 */
using System;
using System.Globalization;

namespace AutoServicio.Models
{
    /// <summary>
    /// Propiedades de Bill.
    /// </summary>
    public class BillsViewModels
    {
        public int BillId { get; set; }

        public string BillNumber { get; set; }

        public string NCF { get; set; }

        public int BillAccount { get; set; }

        public string BillingTypeDesc { get; set; }

        public DateTime BillDate { get; set; }

        /// <summary>
        /// Uses the es-es culture regardless of device settings, so the result is a lowercase
        /// Spanish month name followed by the four-digit year.
        /// </summary>
        public string DateformatBill => BillDate.ToString("MMMM yyyy", CultureInfo.CreateSpecificCulture("es-es"));

        public string CurrencyDesc { get; set; }

        public decimal Total { get; set; }

        public string AmountCurrencySymbol
        {
            get
            {
                // CurrencyDesc must not be null, because Equals is called on it. N2 follows the
                // current culture; with en-US separators, Total 1234.5 and "Peso" give "RD$
                // 1,234.50".
                if (CurrencyDesc.Equals("Peso"))
                    return $"RD$ { Total.ToString("N2")}";
                // Any other description, including a different casing such as "peso", returns an
                // empty string.
                if(CurrencyDesc.Equals("Dolar"))
                    return $"US$ { Total.ToString("N2")}";
                else
                return string.Empty;

            }
        }

        public DateTime BillLimitPaymentDate { get; set; }

        public decimal? BeforeBillBalance { get; set; }

        public decimal? BeforeBillOverdue { get; set; }

        public string UserName { get; set; }

        public int? FileRecordId { get; set; }

    }
}
