/*
 * Generic contract: GetData returns a T, and SaveData accepts one.
 */
namespace Obbera.TelbeDex.Services.Stores
{
    public interface ISaver<T>
    {
        T GetData();
        void SaveData(T data);
    }
}
