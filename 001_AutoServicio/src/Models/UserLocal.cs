/*
 * Locally held user profile: ids, contact details, invoice email and text fields for internet,
 * voice and TV services.
 */
using System;

namespace AutoServicio.Models
{
    public class UserLocal
    {
        public string CustomerId { get; set; }

        public string FullName { get; set; }

        public string PersonType { get; set; }

        public DateTime DateOfBirth { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string EmailInvoice { get; set; }

        public string InternetService { get; set; }

        public string VozService { get; set; }

        public string TVServices { get; set; }
    }
}
