// Stand-in for the app store that CustomIAP buys and restores through: no store can be reached
// here, so it answers unpaid. Only a test's own call adds to what this account has paid for.
using System;
using System.Collections.Generic;

public static class AppStore
{
  public static readonly List<string> paidFor = new List<string>();

  public static bool Purchase(string productId)
  {
    bool paid = paidFor.Contains(productId);
    Console.WriteLine("store: " + (paid ? "bought " : "purchase failed: ") + productId);
    return paid;
  }

  public static List<string> Restore()
  {
    Console.WriteLine("store: " + (paidFor.Count == 0 ? "nothing to restore" : "restored " + string.Join(", ", paidFor)));
    return new List<string>(paidFor);
  }
}
