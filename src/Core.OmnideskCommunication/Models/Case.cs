/*
 * Ticket body sent through PostTicket inside PostTicketRequest, and serialized by the converter
 * registered for that request type.
 */
using System.Collections.Generic;

namespace Core.OmnideskCommunication.Models
{
    public class Case
    {
        public string UserEmail { get; set; }

        public string UserFullName { get; set; }

        public string Subject { get; set; }

        public string Content { get; set; }

        public string ContentHtml { get; set; }

        public int GroupId { get; set; }
        
        /// <summary>
        /// Defaults to 2 unless the caller sets another value.
        /// </summary>
        public int LanguageId { get; set; } = 2;

        public List<int> Labels { get; set; }

        /// <summary>
        /// Keys are field ids such as the constants in DefaultCustomFields.
        /// </summary>
        public Dictionary<string,string> CustomFields { get; set; }
    }
}
