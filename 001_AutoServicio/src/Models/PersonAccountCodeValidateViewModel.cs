/*
 * Carries the account and the application number with the validation code. CustomerId is a string
 * here, while other models hold it as int.
 */
namespace AutoServicio.Models
{
    public class PersonAccountCodeValidateViewModel
    {
        public int PersonId { get; set; }

        public int PersonAccountId { get; set; }

        public int AppNumber { get; set; }

        public int ValCode { get; set; }

        public string UserId { get; set; }

        public string Username { get; set; }

        public string CustomerId { get; set; }

        public string Email { get; set; }

        public string CustomerName { get; set; }
    }
}
