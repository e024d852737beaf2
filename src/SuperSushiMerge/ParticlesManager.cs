/*
 * A scene singleton that plays pooled particle effects and floating money texts. A floating text
 * flies from its spawn point to the money counter while fading out. When the flight finishes, the
 * text is hidden, its colour is reset for reuse and the money counter is bounced.
 */
using UnityEngine;

namespace SuperSushiMerge
{
    /// <summary>
    /// This class handles spawning and animating particles.
    /// </summary>
    public class ParticlesManager : MonoBehaviour
    {
        #region Variables
        /// <summary>
        /// Set in Awake, so GetInstance returns null before then; the last instance to wake wins.
        /// </summary>
        private static ParticlesManager instance;

        public ObjectPool flashParticlesPool;
        public ObjectPool floatingTextsPool;
        #endregion Variables

        public static ParticlesManager GetInstance()
        {
            return instance;
        }

        private void Awake()
        {
            instance = this;
        }

        #region Public methods  

        public void PlayParticleFromPool(ObjectPool pool, Vector3 position)
        {
            GameObject particle = pool.GetFreeObject();
            // GetFreeObject can return null, and in that case nothing is played.
            if (particle != null)
            {
                particle.transform.position = position;
                particle.transform.rotation = Quaternion.identity;
                // Plays every particle system under the pooled object, not just the root.
                ParticleSystem[] ps = particle.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < ps.Length; i++)
                {
                    ps[i].Play();
                }
            }
        }

        public void PlayFlashParticle(Vector3 position)
        {
            PlayParticleFromPool(flashParticlesPool, position);
        }

        public void SpawnFloatingText(int amount, Vector3 position, float tweenTime)
        {
            string text = Utils.FormatNumber((ulong)amount);

            GameObject addMoneyParticle = floatingTextsPool.GetFreeObject();
            if (addMoneyParticle != null)
            {
                FloatingText floatingText = addMoneyParticle.GetComponent<FloatingText>();
                floatingText.Show(text, position);

                addMoneyParticle.gameObject.SetActive(true);
                TweenManager.SetObjectColor(addMoneyParticle.transform, Color.white);
                Vector3 target = GameController.GetInstance().GetMoneyCounterTransform().position;

                // Flies the text to the money counter over the full tweenTime, and calls
                // OnFloatingTextAnimFinished when it lands.
                TweenManager.GetInstance().AddTween(addMoneyParticle.transform, Tween.Type.Position, position, target, tweenTime, Tween.InterpolationType.EaseFrom, Tween.RepeatMode.Once, 0f, OnFloatingTextAnimFinished);
                // Fades the text from opaque white to transparent alongside the flight, passing
                // half of tweenTime for each of the tween's two timing arguments.
                TweenManager.GetInstance().AddColorTween(addMoneyParticle.transform, Color.white, new Color(1f, 1f, 1f, 0f), tweenTime / 2f, tweenTime / 2f);
            }
        }
        #endregion Public methods
        
        private void OnFloatingTextAnimFinished(Tween tween)
        {
            tween.target.gameObject.SetActive(false);
            // Restores full opacity so the pooled text is visible the next time it is taken.
            TweenManager.SetObjectColor(tween.target, Color.white);
            GameController.GetInstance().BounceMoney();
        }
    }
}
