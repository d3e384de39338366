// Stands in for UnityHelper, the publisher's native SDK bridge (sign-in, payment and its prices,
// redeem codes, analytics events, exit). There is no SDK here: sign-in and redeem codes are
// refused, the store answers unpaid unless a test sets AnswersPaid, events are recorded and
// printed, and exit is reported to the host through ExitRequested.
using System;
using System.Collections.Generic;

public class UnityHelper
{
    private const string NoAdsProductId = "no_ads";
    private static readonly UnityHelper _instance = new UnityHelper();

    /// <summary>Raised when a paid no-ads product arrives.</summary>
    public static event Action NoADEvent;

    /// <summary>Raised by Unity_ExitApp; the host subscribes and stops.</summary>
    public static event Action ExitRequested;

    /// <summary>(channel, succeeded) after a sign-in attempt.</summary>
    public static event Action<string, bool> LoginFinished;

    /// <summary>(productId, paid) after a payment was asked for.</summary>
    public static event Action<string, bool> PaymentFinished;

    public static UnityHelper Instance
    {
        get { return _instance; }
    }

    /// <summary>Product id to display price, as the store reported it; empty here.</summary>
    public Dictionary<string, string> GetDicPurchasePrice { get; } = new Dictionary<string, string>();

    /// <summary>Stand-in only: whether the store answers a payment as paid. False unless a test sets it.</summary>
    public static bool AnswersPaid { get; set; }

    /// <summary>Every analytics payload sent, in order ("key|value").</summary>
    public static List<string> Events { get; } = new List<string>();

    public static List<string> LoginAttempts { get; } = new List<string>();

    public static List<string> RedeemAttempts { get; } = new List<string>();

    public static void Unity_ExitApp()
    {
        Console.WriteLine("[UnityHelper] Unity_ExitApp");
        ExitRequested?.Invoke();
    }

    public static void Unity_EventStatistics(string payload)
    {
        Events.Add(payload);
        Console.WriteLine("[UnityHelper] event " + payload);
    }

    public static void Unity_Login(string channel)
    {
        Console.WriteLine("[UnityHelper] login via " + channel + " refused: no sign-in service here");
        LoginAttempts.Add(channel);
        LoginFinished?.Invoke(channel, false);
    }

    public static void Unity_ConvertCode(string code)
    {
        Console.WriteLine("[UnityHelper] redeem code '" + code + "' refused: no redeem code is valid here");
        RedeemAttempts.Add(code);
    }

    public static void Unity_Pay(string productId, string source)
    {
        var paid = AnswersPaid;
        Console.WriteLine("[UnityHelper] payment for " + productId + " (" + source + ") " + (paid ? "completed" : "not completed: the store answers unpaid"));
        PaymentFinished?.Invoke(productId, paid);
        if (paid && productId == NoAdsProductId)
        {
            NoADEvent?.Invoke();
        }
    }
}
