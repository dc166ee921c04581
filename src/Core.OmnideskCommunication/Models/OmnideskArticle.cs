/*
 * JSON shapes for knowledge-base articles: each item arrives wrapped under a kb_article key, which
 * OmnideskArticleEntry maps, while OmnideskArticle holds the article fields.
 */
using Newtonsoft.Json;

namespace Core.OmnideskCommunication.Models
{
    public class OmnideskArticleEntry
    {
        [JsonProperty("kb_article")]
        public OmnideskArticle Entry { get; set; }
    }
    
    public class OmnideskArticle
    {
        [JsonProperty("article_id")]
        public int Id { get; set; }
        
        /// <summary>
        /// Refers to OmnideskSection.Id of the owning section.
        /// </summary>
        [JsonProperty("section_id")]
        public int SectionId { get; set; }
        
        [JsonProperty("article_title")]
        public string Title { get; set; }
        
        [JsonProperty("article_content")]
        public string Content { get; set; }
    }
}
