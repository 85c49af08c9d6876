/*
 * Same fields as the cancelation model: a person account, its status and the acting user.
 */
namespace AutoServicio.Models
{
    public class PersonAccountRestartViewModel
    {
        public int PersonId { get; set; }

        public int PersonAccountId { get; set; }

        public string PersonAccountStatus { get; set; }

        public string UserId { get; set; }

        public string Username { get; set; }
    }
}
