// Stand-in for the GA analytics service: GA.API.Design.NewEvent prints each design event; GA.SettingsGA.Build.
using System.Globalization;
using UnityEngine;

public static class GA
{
    public static class SettingsGA
    {
        public static string Build;
    }

    public static class API
    {
        public static class Design
        {
            public static void NewEvent(string eventName, float value)
            {
                Debug.Log("GA event: " + eventName + " " + value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
