/*
 * Section JSON comes wrapped under kb_section, which OmnideskSectionEntry maps; OmnideskSection
 * holds the fields, and its Id is what GetArticlesAsync takes.
 */
using Newtonsoft.Json;

namespace Core.OmnideskCommunication.Models
{
    public class OmnideskSectionEntry
    {
        [JsonProperty("kb_section")]
        public OmnideskSection Entry { get; set; }
    }
    
    public class OmnideskSection
    {
        [JsonProperty("section_id")]
        public int Id { get; set; }
        
        /// <summary>
        /// Refers to OmnideskCategory.Id of the parent category.
        /// </summary>
        [JsonProperty("category_id")]
        public int CategoryId { get; set; }
        
        [JsonProperty("section_title")]
        public string Title { get; set; }
        
        [JsonProperty("section_description")]
        public string Description { get; set; }
    }
}
