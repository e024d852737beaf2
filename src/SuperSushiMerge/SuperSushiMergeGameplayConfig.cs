/*
 * Stores gameplay and notification settings as a ScriptableObject asset created from the Create
 * menu, grouped in the inspector by Header attributes. No field has an initializer, so a new asset
 * starts with a belt speed of 0 and notifications off.
 */
using System;
using UnityEngine; 
using HFramework.Config; 

namespace SuperSushiMerge {

    [Serializable]
    [CreateAssetMenu (fileName = "SuperSushiMergeGameplayConfig.asset", menuName = "Dorrania/Config/SuperSushiMergeGameplayConfig" )]
    public class SuperSushiMergeGameplayConfig : AbstractConfig
    {
        [Header("Meaningful Numbers")] 
        public float conveyorBeltSpeed ;

        [Header("Notifications")] 
        public bool notificationsEnabled ;
        public string happyHourNotificationTitle ;
        public string happyHourNotificationBody ;
        public string happyHourNotificationTitleWithoutEmojis ;
        public string happyHourNotificationBodyWithoutEmojis ;
        public int happyHourEndAdvanceNotification ;

        [Header("Other texts")] 
        public string getButtonsPrefix ;

    }
}
