/*
 * A command-line demo that reads Omnidesk settings from appsettings.json and environment
 * variables, registers the client through AddOmnideskClient and runs one command chosen by the
 * first argument. The list commands print tab-separated rows of knowledge-base categories,
 * sections or articles, and post sends a single ticket. It returns 0 on success, and 1 with a
 * usage line when the command or its argument count does not match.
 */
using System;
using System.Threading.Tasks;
using Core.OmnideskCommunication;
using Core.OmnideskCommunication.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace OmnideskExample
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            // Environment variables are added after the JSON file, so a variable such as
            // Omnidesk__Key overrides the same key from appsettings.json.
            IConfiguration configuration = new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile("appsettings.json")
                .AddEnvironmentVariables()
                .Build();

            ServiceCollection services = new ServiceCollection();
            services.AddOmnideskClient(configuration.GetSection("Omnidesk"));

            using (ServiceProvider provider = services.BuildServiceProvider())
            {
                IOmnideskClient client = provider.GetRequiredService<IOmnideskClient>();
                // A missing first argument becomes the empty string, which matches no case and
                // falls through to the usage message.
                switch (args.Length > 0 ? args[0] : "")
                {
                    case "categories":
                        foreach (OmnideskCategory category in await client.GetCategoriesAsync())
                        {
                            Console.WriteLine($"{category.Id}\t{category.Title}");
                        }
                        return 0;
                    case "sections" when args.Length == 2:
                        // int.Parse throws on a non-numeric id, so a bad id ends the program with
                        // an exception rather than the usage message.
                        foreach (OmnideskSection section in await client.GetSectionsAsync(int.Parse(args[1])))
                        {
                            Console.WriteLine($"{section.Id}\t{section.Title}\t{section.Description}");
                        }
                        return 0;
                    case "articles" when args.Length == 2:
                        foreach (OmnideskArticle article in await client.GetArticlesAsync(int.Parse(args[1])))
                        {
                            Console.WriteLine($"{article.Id}\t{article.Title}\t{article.Content}");
                        }
                        return 0;
                    case "post" when args.Length == 4:
                        await client.PostTicket(new PostTicketRequest
                        {
                            Case = new Case { UserEmail = args[1], Subject = args[2], Content = args[3] }
                        });
                        Console.WriteLine($"Ticket posted: {args[2]}");
                        return 0;
                    default:
                        Console.Error.WriteLine(
                            "usage: categories | sections <categoryId> | articles <sectionId> | post <email> <subject> <content>");
                        return 1;
                }
            }
        }
    }
}
