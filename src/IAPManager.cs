/*
 * Runs in-app purchases through Unibiller as one persistent instance. Buy maps an ItemType to its
 * store product id, shows the PleaseWait page and starts a purchase. The store's complete, failed
 * or cancelled events map the product id back to an ItemType, and a success unlocks the item's
 * saved flags in FinalizePurchase. Purchase results raise onItemTransactionCompleted with the item
 * and a success flag and close PleaseWait. Purchases are accepted only after the biller reports
 * that it is ready.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// IAP manager.
/// </summary>
public class IAPManager : MonoBehaviour 
{
	/// <summary>
	/// Pairs a store product id with the ItemType the game uses.
	/// </summary>
	[System.Serializable]
	public class Item
	{
		//======================
		// CONSTRUCTOR
		//======================
		
		public Item( string id, ItemType type )
		{
			m_id = id;
			m_type = type;
		}
		
		//======================
		// VARIABLES
		//======================
		
		public string 		m_id = null;
		public ItemType 	m_type;
	}
	
	//======================
	// PUBLIC ENUMS
	//======================
	
	public enum ItemType
	{
		Casanova  = 0
	}
	
	//======================
	// PUBLIC
	//======================
	
	public static IAPManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public bool CanMakePayments
	{
		get
		{
			return m_initialized ;
		}
	}
	
	//======================
	// EVENTS
	//======================
	
	public delegate void ItemTransactionCompleted( ItemType it, bool success );
	
	//======================
	// EVENTS->PUBLIC
	//======================
	
	static public event ItemTransactionCompleted onItemTransactionCompleted = null;
	
	//======================
	// SERIALIZED VARIABLES
	//======================
	
	[SerializeField]
	private AudioClip m_purchasedSFX 	= null;
	
	//======================
	// VARIABLES
	//======================
	
	//->PRIVATE
	
	private static IAPManager _instance = null;
	/// <summary>
	/// Filled by InitItemList. Buy and the purchase handlers expect one entry per ItemType and
	/// product id, since Find returns null for a missing one and reading its fields throws.
	/// </summary>
	private List<Item> m_items = new List<Item>();
	/// <summary>
	/// When true, Buy grants the item at once without the store and RestoreItems does nothing.
	/// </summary>
	private bool m_simulateIAPs = false;
	private bool m_initialized = false;
	
	//======================
	// EVENTS->UNITY
	//======================
	
	void Awake()
	{
		// A second instance destroys its own object and returns, so the biller is not initialised
		// twice.
		if( _instance != null )
		{
			Destroy( gameObject ); return;
		}
		
		_instance = this;
		
		DontDestroyOnLoad( gameObject );
		
		Unibiller.Initialise(); InitItemList();
	}
	
	//----------------------
	
	void OnEnable()
	{
		Unibiller.onBillerReady += InitializationCompleted;
		
		Unibiller.onPurchaseCompleteEvent += PurchaseCompleted;
		
		Unibiller.onPurchaseFailed += PurchaseFailed;
		
		// A cancellation goes through the same handler, so it is reported with success as false.
		Unibiller.onPurchaseCancelled += PurchaseFailed;
		
		Unibiller.onTransactionsRestored += TransactionsRestored;
	}
	
	//----------------------
	
	void OnDisable()
	{
		Unibiller.onBillerReady -= InitializationCompleted;
		
		Unibiller.onPurchaseCompleteEvent -= PurchaseCompleted;

		Unibiller.onPurchaseFailed -= PurchaseFailed;
		
		Unibiller.onPurchaseCancelled -= PurchaseFailed;
		
		Unibiller.onTransactionsRestored -= TransactionsRestored;
	}
	
	//======================
	// PUBLIC
	//======================
	
	public void Buy( ItemType it )
	{
		if( m_simulateIAPs )
		{
			FinalizePurchase( it );
			
			return;
		}
		
		if( !CanMakePayments )
		{
			if( onItemTransactionCompleted != null )
			{
				onItemTransactionCompleted( it, false );
			}
			
			return;
		}
		
		// PleaseWait stays up until PurchaseFailed or FinalizePurchase hides it.
		UIManager.Instance.ShowMenuPage( UIManager.MenuPageType.PleaseWait, true );
		
		Unibiller.initiatePurchase( m_items.Find( i => i.m_type == it ).m_id );
		
		Debug.Log( "Purchasing item: " + it );
		
		FlurryAgent.Instance.logEvent( "IAP Purchasing Item " + it );
	}
	
	//----------------------
	
	public void RestoreItems()
	{
		if( m_simulateIAPs )
		{
			return;
		}
		
		// Recorded transactions are cleared before the store is asked to restore them.
		ResetAllPurchases();
		
		UIManager.Instance.ShowMenuPage( UIManager.MenuPageType.PleaseWait, true );
		
		Unibiller.restoreTransactions();
	}
	
	//----------------------
	
	public void ResetAllPurchases()
	{
		Unibiller.clearTransactions();
	}
	
	//======================
	// PRIVATE
	//======================
	
	private void TransactionsRestored( bool success )
	{
		UIManager.Instance.ShowMenuPage( UIManager.MenuPageType.PleaseWait, false );
		
		Debug.Log( "Items restored: " + success );
		
		FlurryAgent.Instance.logEvent( "IAP Restoring Items" );
	}
	
	//----------------------
	
	private void InitializationCompleted( UnibillState state )
	{
		// SUCCESS_WITH_ERRORS still counts as ready for payments.
		if( state == UnibillState.SUCCESS || state == UnibillState.SUCCESS_WITH_ERRORS )
		{
			m_initialized = true;
			
			// On Android the first successful start restores purchases once. The saved flag is set
			// straight after the request, whatever the restore result, so later starts skip the
			// restore.
			if( Application.platform == RuntimePlatform.Android && !DataLoader.Instance.GetBool("IAPAndroidRestored", false) )
			{
				RestoreItems();
				
				DataLoader.Instance.SetBool( "IAPAndroidRestored", true );
			}
		}
		else
		{
			m_initialized = false;
		}
		
		Debug.Log( "IAPManager initialized: " + m_initialized );
	}
	
	//----------------------
	
	private void PurchaseFailed( PurchasableItem item )
	{
		// Maps the store product id back to its ItemType.
		ItemType it = m_items.Find( i => i.m_id.Equals( item.Id ) ).m_type;
		
		if( onItemTransactionCompleted != null )
		{
			onItemTransactionCompleted( it, false );
		}
		
		UIManager.Instance.ShowMenuPage( UIManager.MenuPageType.PleaseWait, false );
		
		Debug.Log( "Purchasing failed: " + it );
		
		FlurryAgent.Instance.logEvent( "IAP Purchasing Item Failed " + it );
	}
	
	//----------------------
	
	private void PurchaseCompleted( PurchaseEvent evt )
	{
		ItemType it = m_items.Find( i => i.m_id.Equals( evt.PurchasedItem.Id ) ).m_type;
		
		FinalizePurchase( it );
	}
	
	//----------------------
	
	private void FinalizePurchase( ItemType it )
	{
		switch( it )
		{
			// Casanova unlocks three saved flags at once.
			case ItemType.Casanova:
				DataLoader.Instance.SetBool( "IAP_Casanova", true );
					
				DataLoader.Instance.SetBool( "IAP_HardcoreWorld", true );
			
				DataLoader.Instance.SetBool( "IAP_UnlockAllLevels", true );
				break;
		}
		
		if( onItemTransactionCompleted != null )
		{
			onItemTransactionCompleted( it, true );
		}
		
		// Hidden even on the simulated path, where it was never shown.
		UIManager.Instance.ShowMenuPage( UIManager.MenuPageType.PleaseWait, false );
		
		// The supporter achievement is reported only on platforms whose IsAvailable is true, which
		// GameCircle's is not.
		if( SocialPlatform.Instance.IsAvailable )
		{
			SocialPlatformProxy.ReportChestnutSupporter();
		}
		
		Debug.Log( "Purchasing succeeded: " + it );
		
		FlurryAgent.Instance.logEvent( "IAP Purchasing Item Succeeded " + it );
		
		AudioManager.Instance.PlaySFX( m_purchasedSFX );
	}
	
	//----------------------
	
	private void InitItemList()
	{
		m_items.Add( new Item( "com.melvifen.fallinlove.inapp.001", ItemType.Casanova ) );
	}
}
