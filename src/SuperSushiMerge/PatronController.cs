/*
 * Drives the patron's sprite and tween animations. PlayAnim sets the sprite by enum index and
 * resets a timer. Update counts the timer down, and when it runs out it switches to Waiting with a
 * jump loop if the conveyor belt has items, or to EmptyBelt with a sway if not. Each scale,
 * rotation and jump tween is kept in a field so it can be removed before a new one of the same
 * kind starts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperSushiMerge
{
    public class PatronController : MonoBehaviour
    {
        public enum Anim
        {
            Eating = 0,
            EmptyBelt,
            SushiAdded,
            SushiRemoved,
            Waiting,

            None,
        }

        /// <summary>
        /// How long each animation holds before Update's fallback takes over again.
        /// </summary>
        private const float ANIM_TIME_DEFAULT = 2f;
        private const float ANIM_TIME_QUICKIE = 0.35f;
        private const float ANIM_TIME_EATING = 0.1f;

        /// <summary>
        /// Indexed by the Anim value, so the sprites must follow the enum order, starting with
        /// Eating at 0.
        /// </summary>
        public Sprite[] animSprites;

        private Image image;
        private Vector3 originalPosition;
        private Tween tweenScale;
        private Tween tweenRotation;
        private Tween tweenJump;

        private float animTimer = ANIM_TIME_DEFAULT;

        private Anim currentAnim = Anim.None;        

        private void Start()
        {
            InitIfNeeded();
        }

        private void Update()
        {
            animTimer -= Time.deltaTime;
            if(animTimer <= 0f)
            {
                // Each fallback resets the timer to 2 s, so while nothing else plays, Waiting or
                // EmptyBelt is replayed every 2 s.
                if(ConveyorBelt.GetInstance().GetItemsNum() > 0)
                {
                    PlayAnim(Anim.Waiting);
                    // StartJumpLoop stops any running jump before starting a new one, so the loop
                    // restarts from the base position.
                    StartJumpLoop();
                }
                else
                {
                    PlayAnim(Anim.EmptyBelt);
                    if(currentAnim == Anim.Waiting || currentAnim == Anim.EmptyBelt)
                    {
                        BounceRotation(true, 1f);
                    }
                }
            }
        }

        /// <summary>
        /// PlayAnim may be called by other objects before Start runs, so both call this. The null
        /// image check makes the setup happen only once, and it records the base position that the
        /// jumps use.
        /// </summary>
        private void InitIfNeeded()
        {
            if (image != null)
            {
                return;
            }
            image = GetComponent<Image>();
            originalPosition = transform.position;
        }

        public void PlayAnim(Anim anim)
        {
            InitIfNeeded();
            image.sprite = animSprites[(int)anim];
            currentAnim = anim;

            // Any animation other than Waiting ends the jump loop and snaps the patron back to the
            // base position.
            if (anim != Anim.Waiting)
            {
                StopJumping();
            }

            switch(anim)
            {
                case Anim.Eating:
                {
                    animTimer = ANIM_TIME_EATING;
                    BounceScale();
                    BounceRotation(Random.Range(0, 2) == 0, 1f);
                    break;
                }
                case Anim.SushiAdded:
                case Anim.SushiRemoved:
                {
                    animTimer = ANIM_TIME_QUICKIE;
                    break;
                }
                case Anim.EmptyBelt:
                case Anim.Waiting:
                {
                    animTimer = ANIM_TIME_DEFAULT;
                    break;                    
                }
            }
        }

        private void BounceScale()
        {
            if (tweenScale != null)
            {
                TweenManager.GetInstance().RemoveTween(tweenScale);
            }
            // Pops the scale from 1.25 back to 1 over 0.2 s.
            tweenScale = TweenManager.GetInstance().AddTween(transform, Tween.Type.Scale, Vector3.one * 1.25f, Vector3.one, 0.2f, Tween.InterpolationType.EaseTo);
        }

        private void BounceRotation(bool left = true, float time = 1f)
        {
            if (tweenRotation != null)
            {
                TweenManager.GetInstance().RemoveTween(tweenRotation);
            }
            // Tilts 20 degrees one way or the other and springs back to 0 with elastic easing.
            Vector3 angle = new Vector3(0, 0, left ? -20 : +20);
            Vector3 startAngle = Vector3.zero;
            tweenRotation = TweenManager.GetInstance().AddTween(transform, Tween.Type.Rotation, angle, startAngle, time, Tween.InterpolationType.Elastic);
        }

        private void StartJumpLoop()
        {
            StopJumping();
            Vector3 to = originalPosition;
            // The jump height is 1.5% of the screen height, bounced back and forth every 0.25 s.
            to.y += Screen.height * 0.015f;
            tweenJump = TweenManager.GetInstance().AddTween(transform, Tween.Type.Position, originalPosition, to, 0.25f, Tween.InterpolationType.EaseTo, Tween.RepeatMode.Bounce);
        }

        private void StopJumping()
        {
            if(tweenJump != null)
            {
                TweenManager.GetInstance().FinishTween(tweenJump);
            }
            // Resets the position even without an active jump, so the patron never stays partway
            // up.
            transform.position = originalPosition;
        }
    }
}
