// Stand-in for BlueRaja's Weighted Item Randomizer (not the real library): a weighted draw with
// UnityEngine.Random, so UnityEngine.Random.InitState makes it repeatable.
using System.Collections.Generic;

namespace Weighted_Randomizer
{
    public interface IWeightedRandomizer<TKey>
    {
        void Add(TKey key, int weight);
        TKey NextWithReplacement();
    }

    public class DynamicWeightedRandomizer<TKey> : IWeightedRandomizer<TKey>
    {
        private readonly List<TKey> _keys = new List<TKey>();
        private readonly List<int> _weights = new List<int>();
        private int _totalWeight;

        public void Add(TKey key, int weight)
        {
            _keys.Add(key);
            _weights.Add(weight);
            _totalWeight += weight;
        }

        /// <summary>
        /// Picks a key with probability weight / total weight and keeps it in the set.
        /// </summary>
        public TKey NextWithReplacement()
        {
            int roll = UnityEngine.Random.Range(0, _totalWeight);
            int i = 0;
            while (roll >= _weights[i])
            {
                roll -= _weights[i];
                i++;
            }
            return _keys[i];
        }
    }
}
