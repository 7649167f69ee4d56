// Stand-in for the ad library's Android permission bridge: a permission is granted once requested and stays with the app's data.
using System.Linq;
using UnityEngine;

namespace Day7AdPlugin
{
    public enum PERMISSION
    {
        READ_PHONE_STATE,
        GET_ACCOUNTS,
        WRITE_EXTERNAL_STORAGE
    }

    public static class AndroidInterface
    {
        public static bool checkPermission(params PERMISSION[] permissions)
        {
            return permissions.All(p => PlayerPrefs.GetInt("StandIn.Permission." + p) == 1);
        }

        public static void requestPermission(params PERMISSION[] permissions)
        {
            Debug.Log("[Permission] allowed: " + string.Join(", ", permissions));
            foreach (PERMISSION p in permissions)
            {
                PlayerPrefs.SetInt("StandIn.Permission." + p, 1);
            }
        }
    }
}
