/*
 * A tile's state at one point; here it holds only the feature last used.
 */
namespace Assets.Scripts.GameState
{
    public class TileStateSnapshot
    {
        public SpecialFeatureType PreviousSpecialFeatureUsed;
    }
}
