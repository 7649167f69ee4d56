// Stand-in for the ad library's Android permission bridge: a permission is granted once requested.
using System.Collections.Generic;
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
        static readonly HashSet<PERMISSION> granted = new HashSet<PERMISSION>();

        public static bool checkPermission(params PERMISSION[] permissions)
        {
            return permissions.All(granted.Contains);
        }

        public static void requestPermission(params PERMISSION[] permissions)
        {
            Debug.Log("[Permission] allowed: " + string.Join(", ", permissions));
            granted.UnionWith(permissions);
        }
    }
}
