using UnityEngine;

namespace TapjoyUnity
{
    /// <summary>
    /// Implemention code of the abstract class, TapjoyRuntimeCallbacks.
    /// </summary>
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        /// <summary>
        /// GetFyberUserId getter
        /// </summary>
        public override string GetFyberUserId()
        {
            // Returns an empty id to the Tapjoy runtime.
            return string.Empty;
        }
    }
}
