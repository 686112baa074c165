/*
 * Names the three aim control schemes that ReadyState chooses between.
 */
namespace LanreVio
{
    public enum Controls
    {
        Flick, InverseFlick, Tap
    }

}
