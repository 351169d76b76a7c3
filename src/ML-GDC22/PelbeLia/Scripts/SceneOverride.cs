/*
 * A per-scene instance, set on wake, swaps drop tables through two parallel arrays matched by
 * index.
 */
using UnityEngine;

namespace SceneManagement
{
    // Per-scene replacement of enemy drops
    public class SceneOverride : MonoBehaviour
    {
        public static SceneOverride s;

        public DropData enemyDrops;
        public DropData[] originalDrops;
        public DropData[] overrideDrops;

        public void Awake()
        {
            s = this;
        }

        /// <summary>
        /// Returns the same enemyDrops for any enemy passed.
        /// </summary>
        public DropData GetEnemyDrops(Enemy enemy)
        {
            return enemyDrops;
        }

        public DropData GetOverrideDrops(DropData drops)
        {
            int i = System.Array.IndexOf(originalDrops, drops);
            // IndexOf gives -1 when drops isn't listed; that, or an index beyond overrideDrops,
            // yields null.
            return i >= 0 && i < overrideDrops.Length ? overrideDrops[i] : null;
        }
    }
}
