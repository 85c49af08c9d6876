/*
 * Identifies a person account and the status to apply to it, along with the acting user.
 */
namespace AutoServicio.Models
{
    public class PersonAccountCancelationViewModel
    {
        public int PersonId { get; set; }

        public int PersonAccountId { get; set; }

        public string PersonAccountStatus { get; set; }

        public string UserId { get; set; }

        public string Username { get; set; }
    }
}
