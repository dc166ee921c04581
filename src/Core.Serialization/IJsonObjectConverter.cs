/*
 * Contract that turns a value of type T into a JSON string.
 */
namespace Core.Serialization
{
    public interface IJsonObjectConverter<in T>
    {
        string Serialize(T value);
    }
}
