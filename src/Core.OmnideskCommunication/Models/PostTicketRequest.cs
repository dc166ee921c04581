/*
 * Wraps the Case so the ticket is sent nested under its own key.
 */
namespace Core.OmnideskCommunication.Models
{
    public class PostTicketRequest
    {
        public Case Case { get; set; }
    }
}
