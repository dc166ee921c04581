/*
 * Unit tests for the Omnidesk client that build it through the same AddOmnideskClient registration
 * the application uses, then replace the primary HTTP handler with a fake that records the
 * outgoing request and returns a canned status and body. Each test checks the URL, query, auth
 * header or exact JSON sent, or how a knowledge-base list response maps to models. xUnit creates a
 * new class instance per test, so every test gets its own handler and client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Core.OmnideskCommunication.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Core.OmnideskCommunication.Tests
{
    public class OmnideskClientTests
    {
        /// <summary>
        /// Keeps only the last request. The body is read at send time, so a test can compare it as
        /// a string after the call returns.
        /// </summary>
        private class FakeHandler : HttpMessageHandler
        {
            public HttpStatusCode Status = HttpStatusCode.OK;
            public string ResponseBody = "{}";
            public HttpRequestMessage Request;
            public string RequestBody;

            protected override async Task<HttpResponseMessage> SendAsync(
                HttpRequestMessage request,
                CancellationToken cancellationToken)
            {
                Request = request;
                // Requests without content, such as the GET list calls, leave RequestBody null.
                RequestBody = request.Content == null ? null : await request.Content.ReadAsStringAsync();
                return new HttpResponseMessage(Status) { Content = new StringContent(ResponseBody) };
            }
        }

        private readonly FakeHandler _handler = new FakeHandler();
        private readonly IOmnideskClient _client;

        public OmnideskClientTests()
        {
            IConfiguration configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string>
                {
                    ["Omnidesk:Email"] = "staff@example.com",
                    ["Omnidesk:Key"] = "secret",
                    ["Omnidesk:BaseUri"] = "https://desk.example.com/"
                })
                .Build();

            ServiceCollection services = new ServiceCollection();
            services.AddOmnideskClient(configuration.GetSection("Omnidesk"));
            // ConfigureHttpClientDefaults applies to every client the HTTP client factory builds,
            // so any client that AddOmnideskClient obtains from the factory sends through _handler
            // without the test naming it.
            services.ConfigureHttpClientDefaults(b => b.ConfigurePrimaryHttpMessageHandler(() => _handler));
            _client = services.BuildServiceProvider().GetRequiredService<IOmnideskClient>();
        }

        [Fact]
        public async Task PostTicket_SendsSnakeCaseCaseWithBasicAuth()
        {
            await _client.PostTicket(new PostTicketRequest
            {
                Case = new Case
                {
                    UserEmail = "user@example.com",
                    UserFullName = "Ann Lee",
                    Subject = "Refund",
                    Content = "Please refund",
                    GroupId = 7,
                    Labels = new List<int> { 1, 2 },
                    CustomFields = new Dictionary<string, string> { [DefaultCustomFields.CustomerId] = "42" }
                }
            });

            Assert.Equal(HttpMethod.Post, _handler.Request.Method);
            Assert.Equal("https://desk.example.com/api/cases.json", _handler.Request.RequestUri.ToString());
            Assert.Equal("Basic", _handler.Request.Headers.Authorization.Scheme);
            Assert.Equal(
                Convert.ToBase64String(Encoding.UTF8.GetBytes("staff@example.com:secret")),
                _handler.Request.Headers.Authorization.Parameter);
            // The expected string pins snake_case names and property order. language_id 2 appears
            // even though the test never sets it, and the custom field key is the value of
            // DefaultCustomFields.CustomerId.
            Assert.Equal(
                """{"case":{"user_email":"user@example.com","user_full_name":"Ann Lee","subject":"Refund","content":"Please refund","group_id":7,"language_id":2,"labels":[1,2],"custom_fields":{"3275":"42"}}}""",
                _handler.RequestBody);
        }

        [Fact]
        public async Task GetCategoriesAsync_ReadsEveryEntryOfTheList()
        {
            // The list comes as an object keyed "0", "1" and so on, with each item wrapped under
            // its entity name, plus total_count. Exactly two results in key order show that
            // total_count is not read as an item.
            _handler.ResponseBody = """{"0":{"kb_category":{"category_id":1,"category_title":"Billing"}},"1":"""
                + """{"kb_category":{"category_id":2,"category_title":"Delivery"}},"total_count":2}""";

            IReadOnlyCollection<OmnideskCategory> categories = await _client.GetCategoriesAsync();

            Assert.Equal("https://desk.example.com/api/kb_category.json", _handler.Request.RequestUri.ToString());
            Assert.Equal(new[] { "1 Billing", "2 Delivery" }, categories.Select(c => $"{c.Id} {c.Title}"));
        }

        [Fact]
        public async Task GetSectionsAsync_FiltersByCategory()
        {
            _handler.ResponseBody = """{"0":{"kb_section":{"section_id":5,"category_id":"""
                + """2,"section_title":"Couriers","section_description":"Who delivers"}},"total_count":1}""";

            OmnideskSection section = (await _client.GetSectionsAsync(2)).Single();

            // Only the query is compared, which pins the category_id parameter name used to filter
            // sections.
            Assert.Equal("?category_id=2", _handler.Request.RequestUri.Query);
            Assert.Equal((5, 2, "Couriers", "Who delivers"),
                (section.Id, section.CategoryId, section.Title, section.Description));
        }

        [Fact]
        public async Task GetArticlesAsync_FiltersBySection()
        {
            _handler.ResponseBody = """{"0":{"kb_article":{"article_id":9,"section_id":"""
                + """5,"article_title":"Tracking","article_content":"Use the code"}},"total_count":1}""";

            OmnideskArticle article = (await _client.GetArticlesAsync(5)).Single();

            Assert.Equal("?section_id=5", _handler.Request.RequestUri.Query);
            Assert.Equal((9, 5, "Tracking", "Use the code"),
                (article.Id, article.SectionId, article.Title, article.Content));
        }

        [Fact]
        public async Task NonSuccessStatus_Throws()
        {
            // A 401 with the default "{}" body checks that an error status throws
            // HttpRequestException instead of being read as an empty list.
            _handler.Status = HttpStatusCode.Unauthorized;

            await Assert.ThrowsAsync<HttpRequestException>(() => _client.GetCategoriesAsync());
        }
    }
}
