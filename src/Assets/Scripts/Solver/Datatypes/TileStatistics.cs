/*
 * Counts how often a tile's special features are used, fed one TileStateSnapshot at a time through
 * Aggregate. The three pull types count as common features, every other type except None counts as
 * special, and a tally per type is kept alongside. So NumberOfUsages always equals the common
 * count plus the special count, and also the sum of the dictionary values.
 */
using System.Collections.Generic;
using Assets.Scripts.GameState;

namespace Assets.Scripts.Solver.Datatypes
{
    public class TileStatistics
    {
        public int NumberOfUsages;
        public int NumberOfUsagesForCommonFeatures;
        public int NumberOfUsagesForSpecialFeatures;
        public Dictionary<SpecialFeatureType, int> UsagesOfSpecialFeatures;

        /// <summary>
        /// Statistics for tile
        /// </summary>
        public TileStatistics()
        {
            NumberOfUsages = 0;
            NumberOfUsagesForCommonFeatures = 0;
            NumberOfUsagesForSpecialFeatures = 0;
            UsagesOfSpecialFeatures = new Dictionary<SpecialFeatureType, int>();
        }

        /// <summary>
        /// Snapshots whose PreviousSpecialFeatureUsed is None change nothing. For example, one
        /// PulledTo snapshot on fresh statistics gives UsagesOfSpecialFeatures[PulledTo] = 1,
        /// NumberOfUsages = 1 and NumberOfUsagesForCommonFeatures = 1.
        /// </summary>
        public void Aggregate(TileStateSnapshot tileStateSnapshot)
        {
            var featureType = tileStateSnapshot.PreviousSpecialFeatureUsed;
            if (featureType == SpecialFeatureType.None)
            {
                return;
            }

            // A type seen for the first time gets a zero entry, so the increment below does not
            // throw KeyNotFoundException.
            if (!UsagesOfSpecialFeatures.ContainsKey(featureType))
            {
                UsagesOfSpecialFeatures[featureType] = 0;
            }

            UsagesOfSpecialFeatures[featureType]++;
            NumberOfUsages++;

            if (featureType == SpecialFeatureType.PulledByPlayer || featureType == SpecialFeatureType.PulledTo || featureType == SpecialFeatureType.PulledByMagnes)
            {
                NumberOfUsagesForCommonFeatures++;
            }
            else
            {
                NumberOfUsagesForSpecialFeatures++;
            }
        }
    }
}
