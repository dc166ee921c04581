// Stand-in for the Omnidesk API: serves only the calls that OmnideskClient makes, from kb.json and memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;

WebApplicationBuilder builder = WebApplication.CreateBuilder(
    new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
WebApplication app = builder.Build();

string credentials = Convert.ToBase64String(
    Encoding.UTF8.GetBytes($"{app.Configuration["Omnidesk:Email"]}:{app.Configuration["Omnidesk:Key"]}"));
JObject kb = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "kb.json")));
List<JObject> cases = new List<JObject>();

app.Use(async (context, next) =>
{
    if (context.Request.Headers.Authorization.ToString() != $"Basic {credentials}")
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }

    await next();
});

app.MapGet("/api/kb_category.json", () => List("kb_category", kb["categories"]));
app.MapGet("/api/kb_section.json",
    (int category_id) => List("kb_section", kb["sections"].Where(s => (int)s["category_id"] == category_id)));
app.MapGet("/api/kb_article.json",
    (int section_id) => List("kb_article", kb["articles"].Where(a => (int)a["section_id"] == section_id)));

app.MapPost("/api/cases.json", async (HttpRequest request) =>
{
    string body;
    using (StreamReader reader = new StreamReader(request.Body))
    {
        body = await reader.ReadToEndAsync();
    }

    JObject ticket = JObject.Parse(body)["case"] as JObject;
    if (ticket == null || ticket["user_email"] == null || ticket["subject"] == null
        || (ticket["content"] == null && ticket["content_html"] == null))
    {
        return Results.Content("{\"error\": \"case needs user_email, subject and content\"}", "application/json", null, 400);
    }

    Console.WriteLine(body);

    // Tickets are kept only in this process's memory and numbered 1, 2, 3 in arrival order, so
    // they are lost on restart, unlike the hosted service, which stores them.
    lock (cases)
    {
        cases.Add(ticket);
        ticket["case_id"] = cases.Count;
    }

    return Results.Content(new JObject { ["case"] = ticket }.ToString(), "application/json", null, 201);
});

app.Run();

static IResult List(string entryName, IEnumerable<JToken> items)
{
    JObject list = new JObject();
    int count = 0;
    foreach (JToken item in items)
    {
        list[count.ToString()] = new JObject { [entryName] = item };
        count++;
    }

    list["total_count"] = count;
    return Results.Content(list.ToString(), "application/json");
}
