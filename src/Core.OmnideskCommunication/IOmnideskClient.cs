/*
 * Contract for the help desk service: filing a ticket and reading the knowledge base from
 * categories down to sections and articles.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.OmnideskCommunication.Models;

namespace Core.OmnideskCommunication
{
    public interface IOmnideskClient
    {
        Task PostTicket(PostTicketRequest request);
        
        Task<IReadOnlyCollection<OmnideskCategory>> GetCategoriesAsync();
        
        /// <summary>
        /// Takes a category id as found in OmnideskCategory.Id.
        /// </summary>
        Task<IReadOnlyCollection<OmnideskSection>> GetSectionsAsync(int categoryId);
        
        Task<IReadOnlyCollection<OmnideskArticle>> GetArticlesAsync(int sectionId);
    }
}
