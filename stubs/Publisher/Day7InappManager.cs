// Stand-in for the publisher's in-app billing (Day7InappManager): answers unpaid; a test approves what the game asked for.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Day7InappManager
{
    public class Product
    {
        public string product_id;
        public ulong product_give_cash;
        public double product_cost;
    }

    public static event Action<Product> PurchaseSucceedEvent;
    public static event Action<string> RestoreSucceedEvent;

    static Day7InappManager instance;
    public static Day7InappManager Instance { get { return instance ?? (instance = new Day7InappManager()); } }

    static readonly HashSet<string> asked = new HashSet<string>();
    static bool restoreAsked;

    public void InappPurchase(string productId)
    {
        asked.Add(productId);
        Debug.Log("[Store] purchase of " + productId + " was not completed");
    }

    public void RestorePurchasedItem()
    {
        restoreAsked = true;
        Debug.Log("[Store] no purchases to restore");
    }

    // Stand-in only: the store approved the purchase of productId that the game asked for.
    public static void StandInApprove(string productId, ulong giveCash, double cost)
    {
        if (asked.Remove(productId) && PurchaseSucceedEvent != null)
        {
            PurchaseSucceedEvent(new Product { product_id = productId, product_give_cash = giveCash, product_cost = cost });
        }
    }

    // Stand-in only: the store restored an earlier purchase of productId, once the game asked for a restore.
    public static void StandInApproveRestore(string productId)
    {
        if (restoreAsked && RestoreSucceedEvent != null)
        {
            RestoreSucceedEvent(productId);
        }
    }
}
