/*
 * Registers the help desk client. Options are read once from configuration, a snake-case converter
 * for ticket requests is added as a singleton, and a typed HttpClient for IOmnideskClient gets the
 * base address and Basic authorization header.
 */
using System;
using System.Net.Http.Headers;
using System.Text;
using Core.OmnideskCommunication.Models;
using Core.Serialization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Core.OmnideskCommunication
{
    public static class OmnideskServiceCollectionExtensions
    {
        public static IServiceCollection AddOmnideskClient(
            this IServiceCollection services,
            IConfigurationSection section)
        {
            OmnideskOptions options = new OmnideskOptions();
            // Bound once at registration, so later configuration changes do not reach the client.
            section.Bind(options);

            services.AddSingleton<IJsonObjectConverter<PostTicketRequest>, SnakeCaseJsonObjectConverter<PostTicketRequest>>();

            services.AddHttpClient<IOmnideskClient, OmnideskClient>(x =>
            {
                // Throws if BaseUri is missing or not absolute; this runs when a client is
                // created, not at registration.
                x.BaseAddress = new Uri(options.BaseUri);

                // Basic scheme: email and key joined by a colon, UTF-8 encoded, then Base64, so
                // "a@b:k" becomes "YUBiOms=".
                byte[] credentials = Encoding.UTF8.GetBytes($"{options.Email}:{options.Key}");
                string credentialsBase64 = Convert.ToBase64String(credentials);

                x.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentialsBase64);
            });

            return services;
        }
    }
}
