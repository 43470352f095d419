// Stand-in for the app store's billing service behind DRARITEC.IAP (a store account can't be had here).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A plain stand-in for the store: it answers as the store answers an account that has paid for
/// nothing, so a purchase fails and a restore owns nothing. Only MarkPaid, which tests call, makes
/// a product paid. It needs the network: with the device offline every answer is a failure.
/// Answers are given at once, through the callback.
/// </summary>
public static class AppStore
{
    private static readonly List<string> _knownIds = new List<string>();
    private static readonly List<string> _paidIds = new List<string>();

    /// <summary>For tests only: the account pays for the product, so its purchase succeeds and restore returns it.</summary>
    public static void MarkPaid(string productId)
    {
        if (!_paidIds.Contains(productId))
        {
            _paidIds.Add(productId);
        }
    }

    /// <summary>For tests only: forgets the products and every paid mark.</summary>
    public static void Reset()
    {
        _knownIds.Clear();
        _paidIds.Clear();
    }

    /// <summary>Registers the products the app sells; done(true) unless offline.</summary>
    public static void Init(string[] productIds, Action<bool> done)
    {
        _knownIds.Clear();
        _knownIds.AddRange(productIds);
        done(IsOnline());
    }

    /// <summary>done(true) when the product is known and paid; otherwise the purchase failed.</summary>
    public static void Purchase(string productId, Action<bool> done)
    {
        done(IsOnline() && _knownIds.Contains(productId) && _paidIds.Contains(productId));
    }

    /// <summary>done(success, the known products that are paid).</summary>
    public static void Restore(Action<bool, string[]> done)
    {
        if (!IsOnline())
        {
            done(false, new string[0]);
            return;
        }
        done(true, _knownIds.Where(id => _paidIds.Contains(id)).ToArray());
    }

    private static bool IsOnline()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
