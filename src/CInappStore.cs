// Stand-in for the platform billing store (Google Play billing / App Store) that CUnityInapp buys through: every purchase answers unpaid unless a test's own call has marked that product paid.
using System;
using System.Collections.Generic;

/// <summary>
/// A purchase of a product marked paid (mark_paid) is answered paid with a receipt naming the
/// product and a new transaction id; the mark is used up. Any other purchase is answered unpaid.
/// A paid transaction stays pending in the store until the game confirms it, and restore hands the
/// pending ones out again.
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
    private static int transaction_count = 0;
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

        on_paid(transaction);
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
