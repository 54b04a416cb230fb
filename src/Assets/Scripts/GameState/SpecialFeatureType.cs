/*
 * The feature a tile last used, as a snapshot records it.
 */
namespace Assets.Scripts.GameState
{
    public enum SpecialFeatureType
    {
        None,
        PulledByPlayer,
        PulledTo,
        PulledByMagnes,
        HandNode,
        HandBreaker
    }
}
