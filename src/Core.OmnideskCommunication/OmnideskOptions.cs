/*
 * Settings bound from configuration; Email and Key form the Basic credentials.
 */
namespace Core.OmnideskCommunication
{
    public class OmnideskOptions
    {
        public string Email { get; set; }

        public string Key { get; set; }

        public string BaseUri { get; set; }
    }
}
