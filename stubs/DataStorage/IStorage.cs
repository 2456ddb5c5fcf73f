// Stands in for the maker's data-storage library (not to be had here); written from its callers.
namespace taldario.DataStorage.Storage
{
    /// <summary>
    /// Where a Data is kept; the library's caller hands one in.
    /// </summary>
    public interface IStorage
    {
        void ReadData(Data data);

        void WriteData(Data data);
    }
}
