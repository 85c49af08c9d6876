/*
 * Carries only the person account id for which a confirmation is sent.
 */
namespace AutoServicio.Models
{
    public class PersonAccntSendConfirmationViewModel
    {
        public int PersonAccountId { get; set; }
    }
}
