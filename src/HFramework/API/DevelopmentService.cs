using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HFramework.API
{
    /// <summary>
    /// The dev menu: a panel in the scene with a button for each custom action.
    /// </summary>
    public class DevelopmentService
    {
        public const string PANEL_NAME = "DevMenu";

        private Transform panel;

        public void AddCustomDevAction(string name, UnityAction action)
        {
            if (panel == null)
            {
                panel = new GameObject(PANEL_NAME).transform;
            }

            GameObject button = new GameObject(name, typeof(Button), typeof(Text));
            button.transform.SetParent(panel, false);
            button.GetComponent<Text>().text = name;
            button.GetComponent<Button>().onClick.AddListener(action);
        }
    }
}
