/*
 * Tests in-app purchases through the built scene and the engine's frame loop. The constructor
 * subscribes to the manager's static completion event and builds the scene. Each test records
 * every success flag and checks the saved IAP flags and the log lines. Dispose unsubscribes so
 * that a later test's manager does not report into this list. The tests expect the store to be
 * ready two frames after start, each purchase or restore to be answered one frame later, and the
 * PleaseWait page to be gone within 31 more frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class IAPTests : SceneTest
{
	/// <summary>
	/// Success flags in the order the event raised them, so one assert checks both the count and
	/// the outcomes.
	/// </summary>
	private readonly List<bool> m_results = new List<bool>();

	public IAPTests()
	{
		IAPManager.onItemTransactionCompleted += Completed;
		Program.BuildScene();
	}

	private void Completed( IAPManager.ItemType it, bool success )
	{
		m_results.Add( success );
	}

	/// <summary>
	/// True while an object named PleaseWait can be found in the scene.
	/// </summary>
	private static bool PageShown { get { return GameObject.Find( "PleaseWait" ) != null; } }

	[Fact]
	public void PaidPurchaseUnlocksTheGame()
	{
		SocialPlatform.Instance.Authenticate();
		Frames( 2 );
		Assert.Equal( 1, Logged( "IAPManager initialized: True" ) );

		// The second test buys without this call and gets false, so the paid path depends on it.
		Unibiller.AcceptNextPayment();
		IAPManager.Instance.Buy( IAPManager.ItemType.Casanova );
		Assert.True( PageShown );
		Frames( 1 );
		Assert.Equal( new[] { true }, m_results );
		Assert.True( DataLoader.Instance.GetBool( "IAP_Casanova", false ) );
		Assert.True( DataLoader.Instance.GetBool( "IAP_HardcoreWorld", false ) );
		Assert.True( DataLoader.Instance.GetBool( "IAP_UnlockAllLevels", false ) );
		Assert.Equal( 1, Logged( "PlayGamesPlatform.ReportProgress(GP_CHESTNUT_SUPPORTER, 100)" ) );
		Assert.Equal( 1, Logged( "AudioSource.PlayOneShot(Purchased)" ) );
		Assert.Equal( 1, Logged( "Flurry event: IAP Purchasing Item Succeeded Casanova" ) );
		Frames( 31 );
		Assert.False( PageShown );
	}

	[Fact]
	public void PurchaseFailsBeforeTheBillerIsReadyAndWhenUnpaid()
	{
		// Called before any frame has run, so the store is not ready: the result is false at once
		// and no wait page opens.
		IAPManager.Instance.Buy( IAPManager.ItemType.Casanova );
		Assert.Equal( new[] { false }, m_results );
		Assert.False( PageShown );

		Frames( 2 );
		IAPManager.Instance.Buy( IAPManager.ItemType.Casanova );
		Assert.True( PageShown );
		Frames( 1 );
		Assert.Equal( new[] { false, false }, m_results );
		Assert.False( DataLoader.Instance.GetBool( "IAP_Casanova", false ) );
		Assert.Equal( 1, Logged( "Flurry event: IAP Purchasing Item Failed Casanova" ) );
		Frames( 31 );
		Assert.False( PageShown );
	}

	[Fact]
	public void RestoreShowsTheWaitPageUntilTheStoreAnswers()
	{
		Frames( 2 );
		Assert.Equal( 0, Logged( "Items restored" ) );

		IAPManager.Instance.RestoreItems();
		Assert.Equal( 1, Logged( "Unibiller.clearTransactions()" ) );
		Assert.True( PageShown );
		Frames( 1 );
		Assert.Equal( 1, Logged( "Items restored: True" ) );
		Frames( 31 );
		Assert.False( PageShown );
	}

	[Fact]
	public void AndroidRestoresOnTheFirstStartOnly()
	{
		Player.Reset();
		// Set between the reset and the build so the freshly built scene starts as Android.
		Application.platform = RuntimePlatform.Android;
		Program.BuildScene();
		Frames( 2 );
		Assert.Equal( 1, Logged( "Items restored: True" ) );
		Assert.True( DataLoader.Instance.GetBool( "IAPAndroidRestored", false ) );

		// A second start on the saved data: the count staying at one shows the restore does not
		// run again.
		Player.Reset();
		Program.BuildScene();
		Frames( 2 );
		Assert.Equal( 1, Logged( "Items restored: True" ) );
	}

	public override void Dispose()
	{
		IAPManager.onItemTransactionCompleted -= Completed;
		base.Dispose();
	}
}
