/*
 * Static helpers for scene searches, angle wrapping, averaging, Unix time, and number and time
 * formatting. The search helpers walk scene hierarchies themselves so that inactive objects are
 * found; FindObjectOfTypeAll builds on the collecting search, and FindIncludingInactive on the
 * recursive child search. Every member is static and the class keeps no state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

namespace SuperSushiMerge
{
public class Utils : MonoBehaviour
{
    // AccessTools.FindObjectsOfTypeAll from Zenject
    public static List<T> FindObjectsOfTypeAll<T>(List<T> results = null)
    {
        // Results are appended to the caller's list without clearing it, so one list can gather
        // several searches. Only loaded scenes are walked, and GetComponentsInChildren(true)
        // includes inactive objects, in scene order and then hierarchy order.
        if (results == null)
        {
            results = new List<T>();
        }

        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);

            if (scene.isLoaded)
            {
                var allGameObjects = scene.GetRootGameObjects();
                for (int j = 0; j < allGameObjects.Length; j++)
                {
                    results.AddRange(allGameObjects[j].GetComponentsInChildren<T>(true));
                }
            }
        }

        return results;
    }

    /// inspired from http://answers.unity3d.com/questions/1025709/is-there-a-faster-version-of-objectfindobjectoftyp.html
    public static T FindObjectOfTypeAll<T>()
    {
        // Runs the full collection and returns its first entry, so the cost is that of a complete
        // search.
        List<T> results = FindObjectsOfTypeAll<T>();
        if (results.Count > 0)
        {
            return results[0];
        }

        // Null for reference types when nothing is found.
        return default(T);
    }

    /// inspired from http://answers.unity3d.com/questions/905628/how-to-find-inactive-game-objects.html
    public static GameObject FindInChildrenIncludingInactive(GameObject go, string name)
    {
        // Depth-first: each child's name is compared before its subtree is searched, the first
        // match wins, and go's own name is never compared.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            if (go.transform.GetChild(i).gameObject.name == name)
            {
                return go.transform.GetChild(i).gameObject;
            }
            else
            {
                GameObject returnGameObject = FindInChildrenIncludingInactive(go.transform.GetChild(i).gameObject, name);

                if (returnGameObject != null)
                {
                    return returnGameObject;
                }
            }
        }

        return null;
    }

    /// inspired from http://answers.unity3d.com/questions/905628/how-to-find-inactive-game-objects.html
    public static GameObject FindIncludingInactive(string name)
    {
        // Searches only the active scene; root objects are searched below, and their own names are
        // not compared.
        Scene scene = SceneManager.GetActiveScene();

        List<GameObject> rootGameObjects = new List<GameObject>();

        scene.GetRootGameObjects(rootGameObjects);

        foreach (GameObject rootGameObject in rootGameObjects)
        {
            GameObject returnGameObject = FindInChildrenIncludingInactive(rootGameObject, name);
            if (returnGameObject)
            {
                return returnGameObject;
            }
        }

        return null;
    }

    /// inspirted from https://stackoverflow.com/questions/8051308/angle-wrapping-and-unwrapping-in-c-sharp
    public static float WrapAngle(float angle)
    {
        // C# % keeps the sign of the dividend. Examples: 370 gives 10, 190 gives -170, and 540
        // gives 180.
        angle %= 360;
        if (angle > 180)
            return angle - 360;

        return angle;
    }

    public static float UnwrapAngle(float angle)
    {
        // Non-negative input is returned unchanged, so 400 stays 400; -90 gives 270, and -450 also
        // gives 270.
        if (angle >= 0) return angle;

        // Use modulus in case we're really far away.
        angle = -angle % 360;

        return 360 - angle;
    }

    public static List<T> RemoveAllNulls<T>(List<T> list)
    {
        // Returns a new list and leaves the input untouched.
        List<T> listCleared = new List<T>();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                listCleared.Add(list[i]);
            }
        }

        return listCleared;
    }

    public static float GetAverage(List<float> list)
    {
        float sum = 0;
        int count = list.Count;

        for (int i = 0; i < count; i++)
        {
            sum += list[i];
        }

        return sum / count;
    }


    public static Vector3 GetAverage(List<Vector3> list)
    {
        Vector3 sum = Vector3.zero;
        int count = list.Count;

        for (int i = 0; i < count; i++)
        {
            sum += list[i];
        }

        return sum / count;
    }

    public static int GetEpochTime()
    {
        // Seconds since the Unix epoch in UTC; the int cast drops the fractional part.
        DateTime baseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        TimeSpan secondsOfTime = (DateTime.UtcNow - baseTime);
        return (int)secondsOfTime.TotalSeconds;
    }

    public static String FormatNumber(int num) {
        // The value is cast to ulong and formatting is delegated to HInt.Repr.
        return new HInt((ulong)num).Repr();
    }

    public static String FormatNumber(ulong num) {
        return new HInt(num).Repr();
    }

    //converts times in seconds to HH:MM:SX format 
    public static String FormatTime(int time, bool showHours = true) {
        // Without the hours display the minutes count the whole time.
        int hours = showHours ? time / 3600 : 0;
        // Example: 3725 with hours gives hours 1, minutes 2, seconds 5, that is "01:02:05";
        // without hours it gives minutes 62, that is "62:05".
        time -= (hours * 3600);
        int minutes = time / 60;
        time -= minutes * 60;
        
        String timeString = String.Empty;
        if (showHours)
        {
          if (hours > 0)
          {
              // Hours of 10 or more are printed without padding, and minutes of 100 or more when
              // hours are hidden.
              if (hours < 10)
              {
                  timeString += "0";
              }

              timeString += "" + hours + ":";
          }
          else
          {
              timeString += "00:";
          }
        }

        if (minutes > 0)
        {
            if (minutes < 10)
            {
                timeString += "0";
            }

            timeString += "" + minutes + ":";
        }
        else
        {
            timeString += "00:";
        }

        // Seconds are always padded to two digits.
        if (time < 10)
        {
            timeString += "0";

        }

        timeString += "" + time;

        return timeString;
    }
}
}
