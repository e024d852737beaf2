/*
 * Shows one conveyor belt slot as an Image whose override sprite switches between an empty, a full
 * and a highlight look. While the slot is highlighted, Update pulses its scale. A full slot
 * ignores highlight requests.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperSushiMerge
{
    public class ConveyorBeltSlot : MonoBehaviour
    {
        public Sprite imageFull;
        public Sprite imageHighlight;
        private Sprite imageEmpty;
        private bool isFull = false;
        private bool highlightOn = false;
        private float highlightTimer = 0.0f;

        private void Awake()
        {
            // The sprite set on the Image is kept as the empty look, because the other states only
            // set overrideSprite.
            imageEmpty = GetComponent<Image>().sprite;
        }

        void Update()
        {
            if (highlightOn)
            {
                highlightTimer += Time.deltaTime * 5;
                // The timer grows by 5 each second, so the scale swings between 0.75 and 1.25 once
                // every 2π/5, about 1.26 seconds.
                float scaleDelta = 0.25f * Mathf.Sin(highlightTimer);
                transform.localScale = Vector3.one * (1.0f + scaleDelta);
            }
        }

        public void SetState(bool full)
        {
            isFull = full;
            GetComponent<Image>().overrideSprite = full ? imageFull : imageEmpty;

            // Filling the slot cancels any pulse and restores unit scale, so it cannot freeze
            // mid-pulse.
            if (isFull)
            {
                highlightOn = false;
                highlightTimer = 0.0f;
                transform.localScale = Vector3.one;
            }
        }

        public bool GetIsFull()
        {
            return isFull;
        }

        public void SetHighlight(bool value, bool force = false)
        {
            if (isFull)
                return;

            // Passing force reapplies the same value, which resets the sprite, scale and timer.
            if (highlightOn == value && !force)
                return;

            GetComponent<Image>().overrideSprite = value ? imageHighlight : imageEmpty;
            transform.localScale = Vector3.one;
            highlightOn = value;
            highlightTimer = 0.0f;
        }

    }
}
