// Stand-in for the Unibill plug-in: billing, which is not on these machines. It answers on a later
// frame, as a store does, and unpaid: a purchase fails unless a test's own call to
// AcceptNextPayment lets the next one through. Nothing is bought, so a restore brings nothing.
using System;
using UnityEngine;

public enum UnibillState
{
	SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR
}

public class PurchasableItem
{
	public string Id { get; internal set; }
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; internal set; }
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<bool> onTransactionsRestored;

	private static bool s_acceptNextPayment;

	// For tests only.
	public static void AcceptNextPayment()
	{
		s_acceptNextPayment = true;
	}

	public static void Initialise()
	{
		Player.Later( () => onBillerReady?.Invoke( UnibillState.SUCCESS ) );
	}

	public static void initiatePurchase( string purchasableId )
	{
		PurchasableItem item = new PurchasableItem { Id = purchasableId };
		bool paid = s_acceptNextPayment;
		s_acceptNextPayment = false;
		Player.Later( () =>
		{
			if( paid ) onPurchaseCompleteEvent?.Invoke( new PurchaseEvent { PurchasedItem = item } );
			else onPurchaseFailed?.Invoke( item );
		} );
	}

	public static void restoreTransactions()
	{
		Player.Later( () => onTransactionsRestored?.Invoke( true ) );
	}

	public static void clearTransactions()
	{
		Debug.Log( "Unibiller.clearTransactions()" );
	}
}
