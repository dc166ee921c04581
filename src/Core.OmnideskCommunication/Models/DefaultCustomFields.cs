/*
 * Custom field ids used as keys in Case.CustomFields, held as strings to match the dictionary key
 * type.
 */
namespace Core.OmnideskCommunication.Models
{
    public static class DefaultCustomFields
    {
        public const string CustomerId = "3275";
        public const string ReceiptId = "3276";
        public const string ReceiptPositions = "3277";
    }
}
