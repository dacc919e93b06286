/*
 * Declares one parameterless call, DeleteCookie, for implementers to provide.
 */
namespace Binet.Interfaces
{
    public interface IDeleteCache
    {
        void DeleteCookie();
    }
}
