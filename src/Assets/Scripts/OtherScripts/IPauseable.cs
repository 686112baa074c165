/*
 * Contract for objects that can be paused and later resumed.
 */
namespace LanreVio 
{
    public interface IPauseable
    {
        void Pause();
        void Unpause();
    }
}
