// Stand-in for the native in-app billing plugin PaymentPlugin (not in the repository). The billing service is
// absent: every purchase ends as a failure, unless a test has set the next purchase of a product to paid.
// Results wait in a queue read with status/result* and dropped with shift.
using System.Collections.Generic;
using UnityEngine;

public static class PaymentPlugin
{
	public enum Status
	{
		NONE = 0,
		SUCCESS = 1,
		FAILURE = 2,
	}

	private class Result
	{
		public Status status;

		public string product;

		public string receipt;

		public string signature;
	}

	private static Queue<Result> results = new Queue<Result>();

	private static Dictionary<string, Result> paidForTest = new Dictionary<string, Result>();

	/// <summary>
	/// Paid purchases not yet accepted (consumed), by product; retry_buy reports them again.
	/// </summary>
	private static Dictionary<string, Result> unaccepted = new Dictionary<string, Result>();

	/// <summary>
	/// For tests only: the next buy of productId succeeds with this receipt and signature.
	/// </summary>
	public static void SetPaidForTest(string productId, string receipt, string signature)
	{
		PaymentPlugin.paidForTest[productId] = new Result { status = Status.SUCCESS, product = productId, receipt = receipt, signature = signature };
	}

	/// <summary>
	/// 1 when the service is ready; 0 here, as there is none.
	/// </summary>
	public static int init()
	{
		return 0;
	}

	/// <summary>
	/// 1 when the purchase started, 0 on a start error; either way a result is queued.
	/// </summary>
	public static int buy(string productId)
	{
		Result paid;
		if (PaymentPlugin.paidForTest.TryGetValue(productId, out paid))
		{
			PaymentPlugin.paidForTest.Remove(productId);
			PaymentPlugin.unaccepted[productId] = paid;
			PaymentPlugin.results.Enqueue(paid);
			return 1;
		}
		PaymentPlugin.results.Enqueue(new Result { status = Status.FAILURE, product = productId });
		return 0;
	}

	/// <summary>
	/// Reports again a paid purchase of productId that was never accepted.
	/// </summary>
	public static void retry_buy(string productId)
	{
		Result paid;
		if (PaymentPlugin.unaccepted.TryGetValue(productId, out paid))
		{
			PaymentPlugin.results.Enqueue(paid);
		}
	}

	public static void accept(string productId)
	{
		PaymentPlugin.unaccepted.Remove(productId);
	}

	/// <summary>
	/// Status of the first queued result, 0 when none.
	/// </summary>
	public static int status()
	{
		return (PaymentPlugin.results.Count > 0) ? (int)PaymentPlugin.results.Peek().status : (int)Status.NONE;
	}

	public static string resultProduct()
	{
		return (PaymentPlugin.results.Count > 0) ? PaymentPlugin.results.Peek().product : string.Empty;
	}

	public static string resultReceipt()
	{
		return (PaymentPlugin.results.Count > 0) ? (PaymentPlugin.results.Peek().receipt ?? string.Empty) : string.Empty;
	}

	public static string resultSignature()
	{
		return (PaymentPlugin.results.Count > 0) ? (PaymentPlugin.results.Peek().signature ?? string.Empty) : string.Empty;
	}

	public static void shift()
	{
		if (PaymentPlugin.results.Count > 0)
		{
			PaymentPlugin.results.Dequeue();
		}
	}

	public static void NSLog(string message)
	{
		Debug.Log(message);
	}
}
