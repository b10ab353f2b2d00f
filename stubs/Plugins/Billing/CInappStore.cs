// Stand-in for the platform billing store (Google Play billing / App Store) that CUnityInapp buys through: every purchase answers unpaid unless a test's own call has marked that product paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A purchase of a product marked paid (mark_paid) is answered paid with a receipt naming the
/// product and a new transaction id; the mark is used up. Any other purchase is answered unpaid.
/// A paid transaction stays pending in the store until the game confirms it, and restore hands the
/// pending ones out again. Its products are the shop table's in-app products, each at a price of
/// its tiers, and it tells the receipts it issued from any other.
/// </summary>
public static class CInappStore
{
    //========== [멤버 변수 선언부]
    public class Transaction
    {
        public string product_id;
        public string transaction_id;
        public string receipt;
    }

    private static Dictionary<string, int> paid_marks = new Dictionary<string, int>();
    private static List<Transaction> pending = new List<Transaction>();
    private static HashSet<string> issued = new HashSet<string>();
    private static int transaction_count = 0;
    private static readonly double[] price_tiers = { 0.99, 4.99, 9.99, 19.99, 49.99, 99.99 };
    //==========



    //========== [테스트용]
    /// <summary>
    /// The next purchase of product_id is answered paid (one purchase per call).
    /// </summary>
    public static void mark_paid(string product_id)
    {
        int count;
        paid_marks.TryGetValue(product_id, out count);
        paid_marks[product_id] = count + 1;
    }
    //==========



    //========== [스토어]
    public static void purchase(string product_id, Action<Transaction> on_paid, Action<string, string> on_failed)
    {
        int count;
        if (paid_marks.TryGetValue(product_id, out count) == false || count <= 0)
        {
            on_failed(product_id, "unpaid");
            return;
        }
        paid_marks[product_id] = count - 1;

        ++transaction_count;
        Transaction transaction = new Transaction();
        transaction.product_id = product_id;
        transaction.transaction_id = string.Format("standin.{0}.{1}", product_id, transaction_count);
        transaction.receipt = string.Format("{{\"Store\":\"StandIn\",\"TransactionID\":\"{0}\",\"Payload\":\"{1}\"}}", transaction.transaction_id, product_id);
        pending.Add(transaction);
        issued.Add(transaction.receipt);

        on_paid(transaction);
    }

    /// <summary>
    /// Whether this store wrote the receipt for a paid purchase.
    /// </summary>
    public static bool has_issued(string receipt)
    {
        return receipt != null && issued.Contains(receipt);
    }

    /// <summary>
    /// Each in-app product of the shop table (tables/store_inapp) with its price in dollars, by
    /// its priority's tier.
    /// </summary>
    public static Dictionary<string, string> products()
    {
        var prices = new Dictionary<string, string>();
        foreach (JToken row in JArray.Parse(Resources.Load<TextAsset>("tables/store_inapp").text))
        {
            double price = price_tiers[Math.Clamp((int)row["priority"] - 1, 0, price_tiers.Length - 1)];
            prices[(string)row["product_id"]] = price.ToString("C", CultureInfo.GetCultureInfo("en-US"));
        }
        return prices;
    }

    /// <summary>
    /// The game has delivered the purchase; the store forgets it.
    /// </summary>
    public static void confirm(string transaction_id)
    {
        pending.RemoveAll(x => x.transaction_id == transaction_id);
    }

    /// <summary>
    /// Paid but unconfirmed transactions, handed out again.
    /// </summary>
    public static void restore(Action<Transaction> on_paid)
    {
        foreach (Transaction transaction in pending.ToArray())
        {
            on_paid(transaction);
        }
    }
    //==========
}
