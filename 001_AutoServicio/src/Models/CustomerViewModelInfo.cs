/*
 * Customer profile data. It adds a derived full name built from the separate name parts.
 */
using System;

namespace AutoServicio.Models
{
    public class CustomerViewModelInfo
    {
        public int CustomerId { get; set; }

        public int PersonId { get; set; }

        public string Names { get; set; }

        public string Lastnames { get; set; }

        public bool Status { get; set; }

        public string PersonType { get; set; }

        public decimal CreditLimit { get; set; }

        public string ValueSegment { get; set; }

        public string PermanenceTime { get; set; }

        public DateTime DateOfBirth { get; set; }

        /// <summary>
        /// Joins the two parts with a single space. A null Lastnames leaves a trailing space, so
        /// Names "X" gives "X ".
        /// </summary>
        public string Fullname => $"{Names} {Lastnames}";
    }
}
