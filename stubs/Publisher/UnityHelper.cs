// Stands in for UnityHelper, the publisher's native SDK bridge (sign-in, payment and its prices,
// redeem codes, analytics events, exit). There is no SDK here: sign-in and redeem codes are
// refused, the store answers unpaid unless a test sets AnswersPaid, events are recorded and
// printed, and exit is reported to the host through ExitRequested.
using System;
using System.Collections.Generic;

public class UnityHelper
{
    private static readonly object Sync = new object();
    private static UnityHelper _instance;

    private readonly Dictionary<string, string> _purchasePrices = new Dictionary<string, string>();

    static UnityHelper()
    {
        NoAdsProductId = "no_ads";
        Events = new List<string>();
        LoginAttempts = new List<string>();
        RedeemAttempts = new List<string>();
    }

    /// <summary>
    /// Raised when a paid no-ads product arrives.
    /// </summary>
    public static event Action NoADEvent;

    /// <summary>
    /// Raised by Unity_ExitApp; the host subscribes and stops.
    /// </summary>
    public static event Action ExitRequested;

    /// <summary>
    /// (channel, succeeded) after a sign-in attempt.
    /// </summary>
    public static event Action<string, bool> LoginFinished;

    /// <summary>
    /// (code, accepted) after a redeem code was sent.
    /// </summary>
    public static event Action<string, bool> ConvertCodeFinished;

    /// <summary>
    /// (productId, paid) after a payment was asked for.
    /// </summary>
    public static event Action<string, bool> PaymentFinished;

    public static UnityHelper Instance
    {
        get
        {
            lock (Sync)
            {
                if (_instance == null)
                {
                    _instance = new UnityHelper();
                }

                return _instance;
            }
        }
    }

    /// <summary>
    /// Product id to display price, as the store reported it; empty until set.
    /// </summary>
    public Dictionary<string, string> GetDicPurchasePrice
    {
        get { return _purchasePrices; }
    }

    public static bool ExitAppCalled { get; private set; }

    /// <summary>
    /// Stand-in only: whether the store answers a payment as paid. False unless a test sets it.
    /// </summary>
    public static bool AnswersPaid { get; set; }

    /// <summary>
    /// The product whose payment removes the ads (raises NoADEvent).
    /// </summary>
    public static string NoAdsProductId { get; set; }

    /// <summary>
    /// Every analytics payload sent, in order ("key|value").
    /// </summary>
    public static List<string> Events { get; private set; }

    /// <summary>
    /// Every sign-in channel asked for, in order.
    /// </summary>
    public static List<string> LoginAttempts { get; private set; }

    /// <summary>
    /// Every redeem code sent, in order, as typed.
    /// </summary>
    public static List<string> RedeemAttempts { get; private set; }

    public static void Unity_ExitApp()
    {
        Console.WriteLine("[UnityHelper] Unity_ExitApp");
        ExitAppCalled = true;
        var handler = ExitRequested;
        if (handler != null)
        {
            handler();
        }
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
        var handler = LoginFinished;
        if (handler != null)
        {
            handler(channel, false);
        }
    }

    public static void Unity_ConvertCode(string code)
    {
        Console.WriteLine("[UnityHelper] redeem code '" + code + "' refused: no redeem code is valid here");
        RedeemAttempts.Add(code);
        var handler = ConvertCodeFinished;
        if (handler != null)
        {
            handler(code, false);
        }
    }

    public static void Unity_Pay(string productId, string source)
    {
        var paid = AnswersPaid;
        if (paid)
        {
            Console.WriteLine("[UnityHelper] payment for " + productId + " (" + source + ") completed");
        }
        else
        {
            Console.WriteLine("[UnityHelper] payment for " + productId + " not completed: store stand-in answers unpaid");
        }

        var handler = PaymentFinished;
        if (handler != null)
        {
            handler(productId, paid);
        }

        if (paid && productId == NoAdsProductId)
        {
            var noAds = NoADEvent;
            if (noAds != null)
            {
                noAds();
            }
        }
    }

    /// <summary>
    /// Stand-in only: the store reports a display price for a product (tests).
    /// </summary>
    public static void SetPurchasePrice(string productId, string price)
    {
        Instance.GetDicPurchasePrice[productId] = price;
    }

    /// <summary>
    /// Stand-in only: clears every record, price, setting and subscriber (tests).
    /// </summary>
    public static void Reset()
    {
        Instance.GetDicPurchasePrice.Clear();
        Events.Clear();
        LoginAttempts.Clear();
        RedeemAttempts.Clear();
        ExitAppCalled = false;
        AnswersPaid = false;
        NoAdsProductId = "no_ads";
        NoADEvent = null;
        ExitRequested = null;
        LoginFinished = null;
        ConvertCodeFinished = null;
        PaymentFinished = null;
    }
}
