/*
 * Empty base component for the popup classes, which pass themselves to PopupsManager.HidePopup.
 */
using UnityEngine;

namespace SuperSushiMerge
{
    public class Popup : MonoBehaviour
    {
    }
}
