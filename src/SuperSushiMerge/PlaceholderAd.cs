/*
 * An ad panel that shows itself with the close button hidden and reveals the button after 2
 * seconds. Close reports to AdManager by calling SetAdState(true).
 */
using UnityEngine;

namespace SuperSushiMerge
{
    public class PlaceholderAd : MonoBehaviour
    {
        public GameObject closeButton;
        private float timer;       

        private void Update()
        {            
            // The timer starts at 0, so nothing happens until Show starts the countdown.
            if(timer > 0)
            {
                timer -= Time.deltaTime;
                if(timer <= 0)
                {
                    closeButton.SetActive(true);
                }
            }
        }

        public void Show()
        {
            closeButton.SetActive(false);
            gameObject.SetActive(true);
            timer = 2f;
        }

        public void Close()
        {
            AdManager.GetInstance().SetAdState(true);
        }
    }
}
