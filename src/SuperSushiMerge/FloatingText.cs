/*
 * Sets the label's text and moves the object to the given position; the class has no animation or
 * lifetime of its own.
 */
using TMPro;
using UnityEngine;

namespace SuperSushiMerge
{
    public class FloatingText : MonoBehaviour
    {
        public TextMeshProUGUI text;

        public void Show(string textToDisplay, Vector3 position)
        {
            text.text = textToDisplay;
            transform.position = position;
        }
    }
}
