/*
 * Category JSON comes wrapped under kb_category, which OmnideskCategoryEntry maps;
 * OmnideskCategory holds the id later passed to GetSectionsAsync.
 */
using Newtonsoft.Json;

namespace Core.OmnideskCommunication.Models
{
    public class OmnideskCategoryEntry
    {
        [JsonProperty("kb_category")]
        public OmnideskCategory Entry { get; set; }
    }
    
    public class OmnideskCategory
    {
        [JsonProperty("category_id")]
        public int Id { get; set; }
        
        [JsonProperty("category_title")]
        public string Title { get; set; }
    }
}
