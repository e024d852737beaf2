/*
 * Shows the icon and name of a newly reached sushi tier over a slowly rotating background. On
 * Start it records each tentacle's local position.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SuperSushiMerge {
    public class PopupNewSushiDiscovered : Popup {
        public Image sushiIcon;
        public Image rotatingBackground;
        public TextMeshProUGUI textSushiName;
        public Transform header;
        public Transform headerStartPoint;
        public Transform infoFrame;
        public Transform tentaclesContainer;
        public Transform[] tentacles;
        private Vector3[] tentaclesPos;
        public Transform tentaclesStartPos;
        public float tentaclesBounceSpeed = 1f;
        public float tentaclesBounceAmplitude = 10f;
        public float[] tentaclesTimers;
        private float sushiBounceTimer;
        private Vector3 originalHeaderPos, originalInfoFramePos, originalTentaclesPos;

        private void Start()
        {
            // tentaclesPos is index-aligned with tentacles, so both arrays keep the same length.
            tentaclesPos = new Vector3[tentacles.Length];
            for(int i = 0; i < tentaclesPos.Length; i++)
            {
                tentaclesPos[i] = tentacles[i].localPosition;
            }
        }

        private void Update() {
            rotatingBackground.transform.Rotate(0, 0, -Time.deltaTime * 10f);
        }

        /// <summary>
        /// Called before the popup is shown. Only the icon and the name change per tier.
        /// </summary>
        public void Setup(int sushiTier) {
            sushiIcon.overrideSprite = EconomyManager.GetInstance().GetSushiIcon(sushiTier);
            textSushiName.text = EconomyManager.GetInstance().GetSushiName(sushiTier);
        }
    }
}
