/*
 * A scene singleton, set in Awake, that gives other code the single patron assigned in the
 * inspector.
 */
using UnityEngine;

namespace SuperSushiMerge
{
    public class PatronsManager : MonoBehaviour
    {
        private static PatronsManager instance;

        public PatronController patron;

        public static PatronsManager GetInstance()
        {
            return instance;
        }

        private void Awake()
        {
            instance = this;
        }

        public PatronController GetPatron()
        {
            return patron;
        }
    }
}
