/*
 * Generic contract whose Generate method returns a value of type T.
 */
namespace Obbera.TelbeDex.Services.Stores
{
    public interface IProvider<T>
    {
        T Generate();
    }
}
