using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Core.OmnideskCommunication.Models;
using Core.Serialization;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.OmnideskCommunication
{
    /// <summary>
    /// Typed client: relative paths resolve against the BaseAddress and Basic auth header set at
    /// registration.
    /// </summary>
    public class OmnideskClient : IOmnideskClient, IDisposable
    {
        private readonly HttpClient _client;
        private readonly IJsonObjectConverter<PostTicketRequest> _postCaseRequestConverter;
        private readonly ILogger<OmnideskClient> _logger;

        public OmnideskClient(
            HttpClient client,
            IJsonObjectConverter<PostTicketRequest> postCaseRequestConverter,
            ILogger<OmnideskClient> logger)
        {
            _client = client;
            _postCaseRequestConverter = postCaseRequestConverter;
            _logger = logger;
        }

        /// <summary>
        /// Non-success statuses throw HttpRequestException from EnsureSuccessStatusCode, after the
        /// request has been logged.
        /// </summary>
        public async Task PostTicket(PostTicketRequest request)
        {
            string requestJsonContent = _postCaseRequestConverter.Serialize(request);
            HttpContent httpContent = new StringContent(requestJsonContent, Encoding.UTF8, "application/json");
            _logger.LogDebug("Sending POST case request: {0}", requestJsonContent);

            using (HttpResponseMessage response = await _client.PostAsync("api/cases.json", httpContent))
            {
                // The body is read and logged before the status check, so an error payload still
                // shows up in debug logs.
                string result = await response.Content.ReadAsStringAsync();
                _logger.LogDebug("Response status: {0}; Response content: {1}", response.StatusCode, result);
                response.EnsureSuccessStatusCode();
            }
        }

        public async Task<IReadOnlyCollection<OmnideskCategory>> GetCategoriesAsync()
        {
            string body;
            using (HttpResponseMessage response = await _client.GetAsync("api/kb_category.json"))
            {
                body = await response.Content.ReadAsStringAsync();
                _logger.LogDebug("Response status: {0}; Response content: {1}", response.StatusCode, body);
                response.EnsureSuccessStatusCode();
            }

            // A listing comes back as a JSON object whose members are the entries plus a
            // total_count number, not as an array, so it is read as a dictionary.
            Dictionary<string, object> entries =
                JsonConvert.DeserializeObject<Dictionary<string, object>>(body);

            List<OmnideskCategory> categories = new List<OmnideskCategory>();

            foreach (KeyValuePair<string, object> entry in entries)
            {
                // total_count is a count, not an entry; it is skipped here, and any other
                // non-object value is skipped by the type check below.
                if (entry.Key == "total_count")
                {
                    continue;
                }

                if (entry.Value is JObject entryJson)
                {
                    // Re-parsing the object text maps it through the JsonProperty names on the
                    // wrapper.
                    OmnideskCategoryEntry omnideskCategory =
                        JsonConvert.DeserializeObject<OmnideskCategoryEntry>(entryJson.ToString());
                    // Entry is null when the object has no kb_category member, and that null is
                    // added as it is.
                    categories.Add(omnideskCategory.Entry);
                }
            }

            return categories;
        }

        /// <summary>
        /// Same parsing as GetCategoriesAsync; categoryId goes into the category_id query
        /// parameter.
        /// </summary>
        public async Task<IReadOnlyCollection<OmnideskSection>> GetSectionsAsync(int categoryId)
        {
            string body;
            using (HttpResponseMessage response = await _client.GetAsync($"api/kb_section.json?category_id={categoryId}"))
            {
                body = await response.Content.ReadAsStringAsync();
                _logger.LogDebug("Response status: {0}; Response content: {1}", response.StatusCode, body);
                response.EnsureSuccessStatusCode();
            }

            Dictionary<string, object> entries =
                JsonConvert.DeserializeObject<Dictionary<string, object>>(body);

            List<OmnideskSection> sections = new List<OmnideskSection>();
            foreach (KeyValuePair<string, object> entry in entries)
            {
                if (entry.Key == "total_count")
                {
                    continue;
                }

                if (entry.Value is JObject entryJson)
                {
                    OmnideskSectionEntry omnideskSection =
                        JsonConvert.DeserializeObject<OmnideskSectionEntry>(entryJson.ToString());
                    sections.Add(omnideskSection.Entry);
                }
            }

            return sections;
        }

        /// <summary>
        /// Same parsing as GetCategoriesAsync; sectionId goes into the section_id query parameter.
        /// </summary>
        public async Task<IReadOnlyCollection<OmnideskArticle>> GetArticlesAsync(int sectionId)
        {
            string body;
            using (HttpResponseMessage response = await _client.GetAsync($"api/kb_article.json?section_id={sectionId}"))
            {
                body = await response.Content.ReadAsStringAsync();
                _logger.LogDebug("Response status: {0}; Response content: {1}", response.StatusCode, body);
                response.EnsureSuccessStatusCode();
            }

            Dictionary<string, object> entries =
                JsonConvert.DeserializeObject<Dictionary<string, object>>(body);

            List<OmnideskArticle> articles = new List<OmnideskArticle>();
            foreach (KeyValuePair<string, object> entry in entries)
            {
                if (entry.Key == "total_count")
                {
                    continue;
                }

                if (entry.Value is JObject entryJson)
                {
                    OmnideskArticleEntry omnideskArticle =
                        JsonConvert.DeserializeObject<OmnideskArticleEntry>(entryJson.ToString());
                    articles.Add(omnideskArticle.Entry);
                }
            }

            return articles;
        }


        public void Dispose()
        {
            // Disposes the HttpClient passed to the constructor.
            _client?.Dispose();
        }
    }
}
