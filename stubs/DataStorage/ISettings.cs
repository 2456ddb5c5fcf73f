// Stands in for the maker's data-storage library (not to be had here); written from its callers.
namespace taldario.DataStorage
{
    /// <summary>
    /// Implemented by settings roots; nothing calls through it here.
    /// </summary>
    public interface ISettings
    {
    }
}
