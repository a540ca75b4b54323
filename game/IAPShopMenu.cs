/*
 * Sells three diamond packs, two heroes and a full-version unlock through OpenIAB, and draws the
 * shop with immediate-mode GUI as a lazily built singleton. The constructor builds every widget
 * and then subscribes to the helper's events. Each Show method sets mode flags, shows the menu and
 * starts ListProducts, which queries the store inventory until one query succeeds and fills in the
 * price labels. A purchase logs an event and starts a coroutine that sets IsRequesting, then polls
 * each frame until an event handler clears it, then shows a result popup. CheckProductFulfillment
 * turns owned purchases into crystals, hero unlocks or the full version, and the requesting and
 * popup flags block other input while they are set.
 */
using System.Collections;
using UnityEngine;
using OnePF;

public sealed class IAPShopMenu : PlayMenu
{
	/// <summary>
	/// Hero data arrays are indexed by hero number 0 to 2: knight, archer, mage. This matches the
	/// order of the heroButtons.
	/// </summary>
	string[] heroTitles = { "Jade Iegor", "Axxa Poho", "Leila Tawning" };
	string[] specialTexts;
	/// <summary>
	/// diamondValues[i] is the crystal count granted for diamondIds[i] and shown beside that pack.
	/// </summary>
	int[] diamondValues = { 5000, 20000, 60000 };
	string[] diamondIds = { "Diamond1", "Diamond2", "Diamond3" };
	/// <summary>
	/// Loops over hero SKUs start at index 1, so entry 0 is not queried or fulfilled.
	/// </summary>
	string[] heroIds = { "foo", "heroArcher", "heroMage" };
	string fullId = "OKFULL";
	/// <summary>
	/// xStart is the x of the stat bars inside the hero box. yDistance is the gap between bar rows
	/// and also the x of the first diamond Buy button.
	/// </summary>
	const int xStart = 355, yDistance = 25;

	/// <summary>
	/// Template rect for one bar segment, in hero-box coordinates. y=192 is the first stat row.
	/// </summary>
	Rect barRect = new Rect (0f, 192f, 8f, 14f);
	/// <summary>
	/// Number of bar segments per hero for each stat, computed in InitShopHero.
	/// </summary>
	int[] hpBars, attackBars, magicBars, defenseBars;
	string[] heroPriceTexts;
	Texture barTex, fullTex;
	Texture[] enabledHeroTextures, disabledHeroTextures;

	static IAPShopMenu instance;
	GBox shopDiamondBox, shopHeroBox, confirmBox;
	GButton[] heroButtons, diamondBuyButtons;
	GButton heroSelectButton, fullBuyButton, closeIAPButton, confirmButton, fullCancelButton;
	GImage frameImage, frameHeroImage, selectedImage;
	GLabel loadingLabel, confirmText, fullText;
	GLabel heroTitleLabel, heroStatusLabel, heroSpecialLabel, heroPriceLabel;
	GLabel[] diamondLabels;
	GImageLabel[] valueLabels;
	GContainer fullPane;

	Inventory inventory;
	/// <summary>
	/// requesting is true while waiting for an OpenIAB callback, and popup while confirmBox is
	/// shown. DrawGUI disables the other widgets while either is set.
	/// </summary>
	bool requesting, diamondShop, fullOffer, popup;
	GUIManager guiManager;
	PersonalManager personalManager;
	/// <summary>
	/// Set only after a successful inventory query, so later shows skip the query. A failed query
	/// is retried on the next show.
	/// </summary>
	bool listingInitialized;

	/// <summary>
	/// Bar counts of the previewed hero, copied by RefreshHeroPreview and read every frame by
	/// DrawGUI.
	/// </summary>
	int nhp, nattack, nmagic, ndefense;
	/// <summary>
	/// Index into the hero arrays. A negative value means no preview, and DrawGUI then skips the
	/// bars.
	/// </summary>
	int previewedHero;
	LevelSelection lvSelection;

	/// <summary>
	/// Private, so Instance is the only creator. The managers are fetched and all widgets built
	/// before the event subscriptions and Init, so handlers and ListProducts find their fields set.
	/// </summary>
	IAPShopMenu()
	{
		guiManager = GUIManager.Instance;
		personalManager = PersonalManager.Instance;

		GUISkin skin = GameGUI.Skin;

		InitShopHero ();
		InitShopDiamond ();
		InitPopupInfo ();
		GUIStyle loadingStyle = new GUIStyle (skin.label);
		loadingStyle.alignment = TextAnchor.MiddleCenter;
		loadingStyle.normal.textColor = Color.white;
		loadingStyle.fontSize = 30;
		loadingLabel = new GLabel ("Loading...", loadingStyle);
		loadingLabel.SetBounding (new Rect (320f, 210f, 160f, 60f));

		closeIAPButton = new GButton (string.Empty, skin.GetStyle ("buttonclose"));
		closeIAPButton.SetBounding (new Rect (630f, 30f, 60f, 60f));
		closeIAPButton.SetOnPressed ((GButton b) => {
			Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");
			Hide ();
		});

		InitFullPane ();

		// Both arrays hold six SKUs in the same order; the second has the lowercase forms of the
		// first.
		string[] skus = new string[6]
		{
			fullId, heroIds[1], heroIds[2], diamondIds[0], diamondIds[1], diamondIds[2]
		};
		string[] consumableSKUs = new string[6]
		{
			"okfull", "heroarcher", "heromage", "diamond1", "diamond2", "diamond3"
		};
		// These handlers are what clear IsRequesting after a query or purchase. Without them the
		// polling loops would only end through Hide.
		OpenIABHelper.purchaseFailedEvent += OnIAPPurchaseFailed;
		OpenIABHelper.purchaseSucceededEvent += OnIAPPurchaseSucceeded;
		OpenIABHelper.queryInventoryFailedEvent += OnRetrieveAllProductListingsFailed;
		OpenIABHelper.queryInventorySucceededEvent += OnRetrieveAllProductListingsSucceeded;
		OpenIABHelper.Init (skus, consumableSKUs);
		OpenIABHelper.EnableIAB ();
	}

	internal static IAPShopMenu Instance
	{
		get
		{
			// First access builds all widgets and starts the store setup.
			if (instance == null) { instance = new IAPShopMenu (); }
			return instance;
		}
	}
	internal bool Showing { get; private set; }
	/// <summary>
	/// Wraps the requesting field, so DrawGUI and the coroutines read one flag.
	/// </summary>
	internal bool IsRequesting { get { return requesting; } private set { requesting = value; } }
	/// <summary>
	/// Outcome of the last query or purchase, read by the coroutines once IsRequesting turns false.
	/// </summary>
	internal bool Success { get; private set; }

	void InitPopupInfo()
	{
		GUISkin skin = GameGUI.Skin;
		// Same margins as InitFullPane, so both dialogs occupy the same screen rect.
		int xboxMargin = 133, yboxMargin = 112;
		confirmBox = new GBox ("Notice", skin.GetStyle ("boxconfirmation"));
		confirmBox.SetBounding (new Rect (xboxMargin, yboxMargin, 542f, 193f));
		GUIStyle textLabelStyle = new GUIStyle (skin.label);
		textLabelStyle.fontSize = 24;
		textLabelStyle.alignment = TextAnchor.MiddleCenter;
		confirmText = new GLabel (string.Empty, textLabelStyle);
		confirmText.SetBounding (new Rect (34f, 90f, 475f, 60f));
		confirmBox.Add (confirmText);
		GUIStyle acceptButtonStyle = new GUIStyle (skin.button);
		acceptButtonStyle.fontSize = 24;
		confirmButton = new GButton ("OK", acceptButtonStyle);
		// confirmButton is not added to confirmBox. Its rect is in screen space as margin plus
		// offset, (133+190, 112+159) = (323, 271), and DrawGUI draws it separately.
		confirmButton.SetBounding (new Rect (xboxMargin + 190, yboxMargin + 159, 163f, 50f));
		// OnIAP sends this button to OnBackPressed, which closes the popup.
		confirmButton.SetOnPressed (OnIAP);
	}

	void InitShopDiamond()
	{
		GUISkin skin = GameGUI.Skin;
		shopDiamondBox = new GBox ("More Diamonds?", skin.GetStyle ("boxselectmode"));
		shopDiamondBox.SetBounding (new Rect (123f, 45f, 553f, 390f));
		shopDiamondBox.Visible = false;
		GUIStyle offerStyle = new GUIStyle (skin.label);
		offerStyle.fontSize = 20;
		offerStyle.alignment = TextAnchor.UpperCenter;
		GLabel offerLabel = new GLabel ("Get more diamonds now and boost your progress!", offerStyle);
		offerLabel.SetBounding (new Rect (50f, 70f, 453f, 30f));
		shopDiamondBox.Add (offerLabel);
		GImage previewDiamond = new GImage (Resources.Load<Texture2D> ("UI/Shop/display gambar iap"));
		previewDiamond.SetBounding (new Rect (30f, 90f, 501f, 180f));
		shopDiamondBox.Add (previewDiamond);
		GUIStyle labelStyle = new GUIStyle (skin.label);
		labelStyle.fontSize = 16;
		labelStyle.alignment = TextAnchor.UpperCenter;
		GUIStyle valueStyle = new GUIStyle (skin.label);
		valueStyle.fontSize = 16;
		diamondLabels = new GLabel[3];
		valueLabels = new GImageLabel[diamondLabels.Length];
		// The pack labels start as "Get\n\n"; ListProducts rewrites them with pack names and store
		// prices.
		Texture diamondTex = Resources.Load<Texture2D> ("UI/crystal-text");

		diamondLabels[0] = new GLabel ("Get\n\n", labelStyle);
		diamondLabels[0].SetBounding (new Rect (38f, 255f, 157f, 65f));
		shopDiamondBox.Add (diamondLabels[0]);
		valueLabels[0] = new GImageLabel (diamondTex, GUIManager.FormatNumber (diamondValues[0]), valueStyle);
		valueLabels[0].SetBounding (new Rect (90f, 278f, 100f, 25f));
		valueLabels[0].SetTextOffset (3f, -3f);
		shopDiamondBox.Add (valueLabels[0]);

		diamondLabels[1] = new GLabel ("Get\n\n", labelStyle);
		diamondLabels[1].SetBounding (new Rect (200f, 255f, 157f, 65f));
		shopDiamondBox.Add (diamondLabels[1]);
		valueLabels[1] = new GImageLabel (diamondTex, GUIManager.FormatNumber (diamondValues[1]), valueStyle);
		valueLabels[1].SetBounding (new Rect (250f, 278f, 100f, 25f));
		valueLabels[1].SetTextOffset (3f, -3f);
		shopDiamondBox.Add (valueLabels[1]);

		diamondLabels[2] = new GLabel ("Get\n\n", labelStyle);
		diamondLabels[2].SetBounding (new Rect (365f, 255f, 157f, 65f));
		shopDiamondBox.Add (diamondLabels[2]);
		valueLabels[2] = new GImageLabel (diamondTex, GUIManager.FormatNumber (diamondValues[2]), valueStyle);
		valueLabels[2].SetBounding (new Rect (410f, 278f, 100f, 25f));
		valueLabels[2].SetTextOffset (3f, -3f);
		shopDiamondBox.Add (valueLabels[2]);

		diamondBuyButtons = new GButton[3];
		// Buttons are 163 wide with a 9 px gap, so their x values are 25, 197 and 369.
		int xPosition = yDistance;
		for (int b = 0; b < diamondBuyButtons.Length; b++)
		{
			diamondBuyButtons[b] = new GButton("Buy", null);
			diamondBuyButtons[b].SetBounding(new Rect(xPosition, 319f, 163f, 50f));
			// All Buy buttons share OnIAP, which finds the pack index by comparing button
			// references.
			diamondBuyButtons[b].SetOnPressed(OnIAP);
			shopDiamondBox.Add(diamondBuyButtons[b]);
			xPosition += 163+9;
		}
	}

	void InitShopHero()
	{
		// Static stats per hero class, in the same knight, archer, mage order as the hero index.
		Status kStatus = HeroMelee.STATUS;
		Status aStatus = HeroArcher.STATUS;
		Status mStatus = HeroMage.STATUS;

		// Integer division drops remainders; for example, a baseHP of 520 gives 10 bars. Each bar
		// is 8 px wide and drawn every 12 px.
		hpBars = new int[3] {
			kStatus.baseHP / 50,
			aStatus.baseHP / 50,
			mStatus.baseHP / 50
		};
		attackBars = new int[3] {
			kStatus.attackPower / 10,
			aStatus.attackPower / 10,
			mStatus.attackPower / 10
		};
		// Magic bars are fixed counts, not derived from the hero stats.
		magicBars = new int[3] { 1, 1, 10 };
		defenseBars = new int[3] {
			kStatus.defense / 2,
			aStatus.defense / 2,
			mStatus.defense / 2
		};

		specialTexts = new string[3] {
			"Summon crystal swords from the earth that damage any demons on earth's surface.",
			"Makes an explosive rain through all area of the battlefield.",
			"Cast an extremely powerful laser wall that can easily annihilate demons anywhere."
		};

		// Empty until ListProducts fills indices 1 and 2 with a store price or "-".
		heroPriceTexts = new string[3] {
			string.Empty, string.Empty, string.Empty
		};

		barTex = Resources.Load<Texture2D>("UI/Shop/bar buat display status hero");
		enabledHeroTextures = new Texture[3] {
			Resources.Load<Texture2D>("UI/Shop/preview hero knight"),
			Resources.Load<Texture2D>("UI/Shop/preview hero archer"),
			Resources.Load<Texture2D>("UI/Shop/preview hero mage")
		};
		// Index 0 has no locked texture.
		disabledHeroTextures = new Texture[3] {
			null,
			Resources.Load<Texture2D>("UI/Shop/preview hero archer belum beli"),
			Resources.Load<Texture2D>("UI/Shop/preview hero mage belum beli")
		};

		GUISkin skin = GameGUI.Skin;
		shopHeroBox = new GBox ("Select Hero", skin.GetStyle ("boxselectmode"));
		shopHeroBox.SetBounding (new Rect (123f, 45f, 553f, 390f));
		shopHeroBox.Visible = false;
		heroButtons = new GButton[3];
		heroButtons[0] = new GButton (string.Empty, skin.GetStyle ("buttonheroknight"));
		heroButtons[0].SetBounding (new Rect (147f, 72f, 60f, 60f));
		heroButtons[1] = new GButton (string.Empty, skin.GetStyle ("buttonheroarcher"));
		heroButtons[1].SetBounding (new Rect (247f, 72f, 60f, 60f));
		heroButtons[2] = new GButton (string.Empty, skin.GetStyle ("buttonheromage"));
		heroButtons[2].SetBounding (new Rect (347f, 72f, 60f, 60f));
		for (int a = 0; a < heroButtons.Length; a++)
		{
			heroButtons[a].SetOnPressed (OnHeroMenu);
			shopHeroBox.Add (heroButtons[a]);
		}
		// Its texture is set by RefreshHeroPreview. frameImage is added after it in the same spot.
		frameHeroImage = new GImage (null);
		frameHeroImage.SetBounding (new Rect (042f, 152f, 141f, 142f));
		shopHeroBox.Add (frameHeroImage);
		frameImage = new GImage (Resources.Load<Texture2D> ("UI/Shop/bingkai gambar hero selection"));
		frameImage.SetBounding (new Rect (034f, 145f, 156f, 156f));
		shopHeroBox.Add (frameImage);
		GUIStyle titleLabelStyle = new GUIStyle (skin.label);
		titleLabelStyle.fontSize = 30;
		heroTitleLabel = new GLabel ("Foo", titleLabelStyle);
		heroTitleLabel.SetBounding (new Rect (215f, 145f, 315f, 40f));
		shopHeroBox.Add (heroTitleLabel);
		GUIStyle heroStatusStyle = new GUIStyle (skin.label);
		heroStatusStyle.fontSize = 21;
		heroStatusLabel = new GLabel ("Health\n" + "Attack Power\n" + "Magic Power\n" + "Defense\n" + "Special:",
				heroStatusStyle);
		heroStatusLabel.SetBounding (new Rect (215f, 184f, 315f, 170f));
		shopHeroBox.Add (heroStatusLabel);
		GUIStyle heroSpecialTextStyle = new GUIStyle (skin.label);
		heroSpecialTextStyle.fontSize = 18;
		heroSpecialLabel = new GLabel ("foo\n" + "lorem ipsum dolor sit amet.", heroSpecialTextStyle);
		heroSpecialLabel.SetBounding (new Rect (215f, 310f, 310f, 150f));
		shopHeroBox.Add (heroSpecialLabel);
		GUIStyle heroValueStyle = new GUIStyle (skin.label);
		heroValueStyle.fontSize = 18;
		heroValueStyle.alignment = TextAnchor.UpperCenter;
		heroPriceLabel = new GLabel (string.Empty, heroValueStyle);
		heroPriceLabel.SetBounding (new Rect (034f, 303f, 156f, 20f));
		shopHeroBox.Add (heroPriceLabel);
		heroPriceLabel.SetBounding (new Rect (034f, 303f, 160f, 40f));
		heroSelectButton = new GButton (string.Empty, null);
		heroSelectButton.SetBounding (new Rect (35f, 325f, 163f, 50f));
		heroSelectButton.SetOnPressed (OnHeroMenu);
		shopHeroBox.Add (heroSelectButton);
		selectedImage = new GImage (Resources.Load<Texture2D> ("UI/Shop/activeHeroChecked"));
		// Only the y and size matter here; SelectHero moves the x next to the chosen hero button.
		selectedImage.SetBounding (new Rect (0f, 65f, 38f, 31f));
		shopHeroBox.Add (selectedImage);
	}

	/// <summary>
	/// Clears IsRequesting so the waiting coroutine resumes, keeps the inventory for price lookups,
	/// and grants whatever products the inventory already holds.
	/// </summary>
	void OnRetrieveAllProductListingsSucceeded(Inventory inv)
	{
		Debug.Log("Successfully listing IAP products.");
		IsRequesting = false;
		Success = true;
		inventory = inv;
		CheckProductFulfillment ();
	}

	/// <summary>
	/// Dropping the inventory makes ListProducts take its failure branch and show "Network error!".
	/// </summary>
	void OnRetrieveAllProductListingsFailed(string error_string)
	{
		Debug.Log("An error occured when listing IAP products: " + error_string);
		IsRequesting = false;
		Success = false;
		inventory = null;
	}

	/// <summary>
	/// Success is set first so the waiting coroutine shows the success popup. If the SKU is known,
	/// the purchase is added to the cached inventory once, and fulfillment runs with fromPurchase
	/// set so the analytics events are logged.
	/// </summary>
	void OnIAPPurchaseSucceeded(Purchase purchase)
	{
		string productId = purchase.Sku;
		PurchaseSucceded (productId);
		SkuDetails skuDetail = inventory.GetSkuDetails (productId);
		if (skuDetail != null)
		{
			if (inventory.GetPurchase (productId) == null)
			{
				inventory.AddPurchase (purchase);
			}
			CheckProductFulfillment (true);
		}
	}

	void OnIAPPurchaseFailed(string error_string)
	{
		Debug.Log("Failed to purchase: " + error_string);
		IsRequesting = false;
		Success = false;
	}

	void PurchaseSucceded(string productId)
	{
		Debug.Log("Successfully purchased " + productId);
		IsRequesting = false;
		Success = true;
	}

	/// <summary>
	/// Three passes: diamonds are consumed and credited, locked heroes are unlocked, and the full
	/// version is set. The diamond loop stops at the first pack found, so one call credits at most
	/// one pack. If both Diamond1 and Diamond3 are present, only 5000 is added and Diamond3 stays
	/// for a later call.
	/// </summary>
	internal void CheckProductFulfillment(bool fromPurchase = false)
	{
		bool changed = false;
		for (int i = 0; i < diamondIds.Length; i++)
		{
			bool diamondFound;
			if (diamondFound = (inventory.GetPurchase (diamondIds [i]) != null))
			{
				Purchase purchase = inventory.GetPurchase (diamondIds [i]);
				// The pack is consumed and erased from the cached inventory before crediting, so a
				// later call in this session does not credit it again.
				OpenIABHelper.ConsumeProduct (purchase);
				inventory.ErasePurchase (purchase.Sku);

				personalManager.AddCrystals (diamondValues [i]);
				changed = true;
			}
			if (diamondFound)
			{
				if (fromPurchase) { ObvoTo.GoogleSDK.GA.LogEvent (personalManager.ModeString, "IAP Purchase", diamondIds [i], diamondValues [i]); }
				break;
			}
		}

		// Heroes that are already unlocked are skipped, so repeated calls neither unlock them
		// again nor log the event again.
		for (int i = 1; i < heroIds.Length; i++)
		{
			if (!personalManager.IsHeroUnlocked (i))
			{
				bool heroFound;
				if (heroFound = (inventory.GetPurchase (heroIds [i]) != null))
				{
					personalManager.UnlockHero (i);
					changed = true;
				}

				if (heroFound && fromPurchase) { ObvoTo.GoogleSDK.GA.LogEvent (personalManager.ModeString, "IAP Purchase", heroIds [i]); }
			}
		}

		// Once the full version is set, this block is skipped on later calls.
		if (!personalManager.FullVersion)
		{
			bool fullFound;
			if (fullFound = (inventory.GetPurchase (fullId) != null))
			{
				personalManager.SetFullVersion ();
				changed = true;
			}

			if (fullFound && fromPurchase) { ObvoTo.GoogleSDK.GA.LogEvent (personalManager.ModeString, "IAP Purchase", fullId); }
		}

		// Data is saved only when something was granted.
		if (changed) { personalManager.SaveData (); }
	}

	/// <summary>
	/// IsRequesting is set before the store call so the loop waits, one frame per yield, until a
	/// purchase handler clears it. If Hide clears it first, Success is also false and "Purchase
	/// failed!" is shown.
	/// </summary>
	IEnumerator StartPurchaseProduct(string productId)
	{
		IsRequesting = true;
		OpenIABHelper.PurchaseProduct(productId);
		while (IsRequesting) { yield return null; }
		if (Success)
		{
			Singleton<SoundManager>.Instance.PlaySFX("Popup");
			ShowPopup("Purchase Success!");
		}
		else
		{
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			ShowPopup("Purchase failed!");
		}
	}

	internal void PurchaseProduct(string productId)
	{
		ObvoTo.GoogleSDK.GA.LogEvent ("IAP-" + personalManager.ModeString, "Try Purchase", productId);
		// The log uses "IAP-" plus the mode as its category. The coroutine runs on guiManager.
		guiManager.StartCoroutine(StartPurchaseProduct(productId));
	}

	public override void DrawGUI ()
	{
		// Input is disabled while waiting or while the popup is up. It is re-enabled below only to
		// draw the loading label or the popup.
		GUI.enabled = !(requesting || popup);
		// Only one pane is drawn, checked in this order: diamond shop, hero box, full offer.
		if (diamondShop)
		{
			shopDiamondBox.Draw ();
			closeIAPButton.Draw ();
		}
		else if (shopHeroBox.Visible)
		{
			shopHeroBox.Draw ();
			if (previewedHero >= 0)
			{
				// The bars are drawn inside the hero box's group, so coordinates are local: rows
				// at y 192, 217, 242 and 267, all at x 355.
				Rect bufferRect = barRect;
				GUI.BeginGroup (shopHeroBox.GetBounding ());
				bufferRect.x = xStart;
				DrawBar (bufferRect, nhp);
				bufferRect.y += yDistance;
				DrawBar (bufferRect, nattack);
				bufferRect.y += yDistance;
				DrawBar (bufferRect, nmagic);
				bufferRect.y += yDistance;
				DrawBar (bufferRect, ndefense);
				GUI.EndGroup ();
			}
			closeIAPButton.Draw ();
		}
		else if (fullOffer)
		{
			fullPane.Draw ();
		}
		if (requesting)
		{
			GUI.enabled = true;
			// The black layer is drawn only after the first listing. During the first query the
			// panes are hidden and only the loading label shows.
			if (listingInitialized) { GUIManager.DrawBlackLayer (); }
			loadingLabel.Draw ();
		}
		else if (popup)
		{
			GUI.enabled = true;
			GUIManager.DrawBlackLayer ();
			confirmBox.Draw ();
			confirmButton.Draw ();
		}
	}

	/// <summary>
	/// Draws n copies of barTex, moving 12 px right each time; n of 0 draws nothing. The Rect is a
	/// struct copy, so the caller's rect keeps its x.
	/// </summary>
	void DrawBar(Rect b, int n)
	{
		for (int a = 0; a < n; a++)
		{
			GUI.DrawTexture (b, barTex);
			b.x += 12f;
		}
	}

	/// <summary>
	/// The mode flags are set before ListProducts reads them to decide which pane to hide and
	/// restore.
	/// </summary>
	internal void ShowDiamondShop()
	{
		Singleton<SoundManager>.Instance.PlaySFX("Popup");
		Showing = true;
		diamondShop = true;
		fullOffer = false;
		shopDiamondBox.Visible = diamondShop;
		guiManager.ShowMenu (this);
		guiManager.StartCoroutine (ListProducts ());

		ObvoTo.GoogleSDK.GA.LogScreen ("Diamond Shop Window");
	}

	internal void ShowHeroSelection(LevelSelection callback)
	{
		Singleton<SoundManager>.Instance.PlaySFX("Popup");
		lvSelection = callback;
		Showing = true;
		diamondShop = false;
		fullOffer = false;
		shopHeroBox.Visible = true;
		guiManager.ShowMenu (this);
		guiManager.StartCoroutine (ListProducts());
		// Starts from the saved selection. For a non-negative index the preview is filled and
		// SelectHero places the check mark and notifies the callback.
		previewedHero = personalManager.SelectedHero;
		if (previewedHero >= 0)
		{
			RefreshHeroPreview ();
			SelectHero ();
		}

		ObvoTo.GoogleSDK.GA.LogScreen ("Select Hero Window");
	}

	internal void ShowFullOffer(LevelSelection callback)
	{
		Singleton<SoundManager>.Instance.PlaySFX("Popup");
		lvSelection = callback;
		Showing = true;
		diamondShop = false;
		fullOffer = true;
		fullPane.Visible = true;
		guiManager.ShowMenu (this);
		guiManager.StartCoroutine (ListProducts ());

		ObvoTo.GoogleSDK.GA.LogScreen ("Offer Full Version");
	}

	/// <summary>
	/// Does nothing once listingInitialized is set. Otherwise it hides the active pane, waits for
	/// the query and fills the labels. For the diamond and hero modes it shows the pane and close
	/// button again whatever the outcome.
	/// </summary>
	IEnumerator ListProducts()
	{
		if (!listingInitialized)
		{
			// In full-offer mode only fullPane is hidden. It is shown again below only on success;
			// on failure the error popup stands alone.
			if (fullOffer) { fullPane.Visible = false; }
			else
			{
				if (diamondShop) { shopDiamondBox.Visible = false; }
				else { shopHeroBox.Visible = false; }
				closeIAPButton.Visible = false;
			}
			IsRequesting = true;
			OpenIABHelper.QueryInventory ();
			while (requesting) { yield return null; }
			if (Success)
			{
				// The prefixes end in "only " so the store price is appended directly, for example
				// "Sack of Diamonds\n\nonly " + price.
				diamondLabels[0].Text = "Sack of Diamonds\n\nonly ";
				diamondLabels[1].Text = "Bag of Diamonds\n\nonly ";
				diamondLabels[2].Text = "Chest of Diamonds\n\nonly ";
				for (int b = 0; b < diamondIds.Length; b++)
				{
					string diamondId = diamondIds [b];
					SkuDetails detail = inventory.GetSkuDetails (diamondId);
					if (detail != null && !string.IsNullOrEmpty (detail.Price))
					{
						string price = detail.Price;
						diamondLabels[b].Text += price;
					}
					else
					{
						if (detail == null) { Debug.Log ("IAP Diamond Detail nullllllllllllll"); }
						// A pack with no detail or an empty price falls back to the plain "Get"
						// label.
						diamondLabels[b].Text = "Get\n\n";
					}
				}

				for (int b = 1; b < heroIds.Length; b++)
				{
					SkuDetails detail = inventory.GetSkuDetails (heroIds[b]);
					if (detail != null && !string.IsNullOrEmpty (detail.Price))
					{
						heroPriceTexts[b] = detail.Price;
					}
					else
					{
						if (detail == null) { Debug.Log ("IAP Hero Detail null"); }
						heroPriceTexts[b] = "-";
					}
				}

				string fullStr = "Play ALL of the remaining levels with more types of\ndemon & army, and defeat Evil King & 2 secret bosses";
				SkuDetails fullDetail = inventory.GetSkuDetails (fullId);
				if (fullDetail != null && !string.IsNullOrEmpty (fullDetail.Price))
				{
					// The price line is appended only when the store returned a price.
					fullStr = fullStr + "\nonly for " + fullDetail.Price;
				}
				fullText.Text = fullStr;

				if (fullOffer)
				{
					ObvoTo.GoogleSDK.GA.LogEvent (personalManager.ModeString, "Show", "Full Offer");
					fullPane.Visible = true;
				}

				// Set only here, so a failed query runs again on the next show.
				listingInitialized = true;
			}
			else
			{
				// diamondBuyButtons has three entries, the same count as diamondLabels.
				for (int a = 0; a < diamondBuyButtons.Length; a++) { diamondLabels[a].Text = "Get\n\n"; }
				for (int a = 1; a < heroIds.Length; a++) { heroPriceTexts[a] = "-"; }
				Singleton<SoundManager>.Instance.PlaySFX("Failed");
				ShowPopup("Network error!");
			}

			if (!fullOffer)
			{
				if (diamondShop)
				{
					ObvoTo.GoogleSDK.GA.LogEvent (personalManager.ModeString, "Show", "Diamond Shop");
					shopDiamondBox.Visible = true;
				}
				else
				{
					ObvoTo.GoogleSDK.GA.LogEvent (personalManager.ModeString, "Show", "Hero Selection");
					shopHeroBox.Visible = true;
				}
				closeIAPButton.Visible = true;
			}
		}
	}

	/// <summary>
	/// Clears every flag. Clearing IsRequesting also ends any polling loop still waiting in a
	/// coroutine.
	/// </summary>
	internal void Hide()
	{
		popup = false; Success = false; IsRequesting = false;
		diamondShop = false; fullOffer = false;
		shopDiamondBox.Visible = false; shopHeroBox.Visible = false;
		if (fullPane != null) { fullPane.Visible = false; }
		Showing = false;
		guiManager.HideMenu ();
	}

	/// <summary>
	/// The popup stays up until OnBackPressed clears the flag.
	/// </summary>
	void ShowPopup(string message)
	{
		confirmText.Text = message;
		popup = true;
	}

	/// <summary>
	/// The confirm button closes the popup. Diamond Buy buttons are matched by reference to the
	/// same index in diamondIds.
	/// </summary>
	void OnIAP(GButton b)
	{
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
		if (b == confirmButton)
		{
			OnBackPressed();
		}
		else
		{
			for (int a = 0; a < diamondBuyButtons.Length; a++)
				if (b == diamondBuyButtons[a])
				{
					PurchaseProduct(diamondIds[a]);
					return;
				}
		}
	}

	/// <summary>
	/// Hero icon buttons change the preview. heroSelectButton selects the hero or buys it,
	/// depending on whether it is unlocked.
	/// </summary>
	void OnHeroMenu(GButton b)
	{
		if (b == heroSelectButton)
		{
			Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
			SelectHero ();
			return;
		}
		else
		{
			Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");
			for (int a = 0; a < heroButtons.Length; a++)
				if (b == heroButtons[a])
				{
					if (previewedHero != a) { previewedHero = a; }
					RefreshHeroPreview();
					return;
				}
		}
	}

	/// <summary>
	/// For an unlocked hero, the check mark is placed 26 px left of the button's right edge; for
	/// the archer, 247+60-26 = 281. The callback is notified and the choice saved. A locked hero
	/// starts a purchase instead; the unlock comes later through CheckProductFulfillment.
	/// </summary>
	void SelectHero()
	{
		if (personalManager.IsHeroUnlocked (previewedHero))
		{
			Rect r = selectedImage.GetBounding ();
			Rect b = heroButtons[previewedHero].GetBounding ();
			r.x = b.x + b.width - 26f;
			selectedImage.SetBounding (r);
			lvSelection.OnHeroSelection (previewedHero);
			personalManager.SelectHero (previewedHero);
		}
		else
		{
			PurchaseProduct (heroIds[previewedHero]);
		}
	}

	/// <summary>
	/// The price label and "Buy" text appear only for a locked hero. The bar counts are copied here
	/// for DrawGUI.
	/// </summary>
	void RefreshHeroPreview()
	{
		int n = previewedHero;
		heroTitleLabel.Text = heroTitles [n];
		heroSpecialLabel.Text = specialTexts [n];
		if (personalManager.IsHeroUnlocked (n))
		{
			frameHeroImage.Image = enabledHeroTextures [n];
			heroPriceLabel.Visible = false;
			heroSelectButton.Text = "Select";
		}
		else
		{
			frameHeroImage.Image = disabledHeroTextures [n];
			heroPriceLabel.Text = heroPriceTexts[n];
			heroPriceLabel.Visible = true;
			heroSelectButton.Text = "Buy";
		}
		nhp = hpBars[n];
		nattack = attackBars[n];
		nmagic = magicBars[n];
		ndefense = defenseBars[n];
	}

	/// <summary>
	/// Returns true when the back press was consumed, either by closing the popup or by being
	/// ignored while a request is in flight. Closing the popup in full-offer mode also tells the
	/// callback.
	/// </summary>
	internal bool OnBackPressed()
	{
		if (popup)
		{
			popup = false;
			if (fullOffer) { lvSelection.OnBackIAP (); }
			return true;
		}
		else { return IsRequesting; }
	}

	/// <summary>
	/// The pane covers the whole screen. The buttons are added to the pane, not the box, so they
	/// use screen positions: Cancel at (206, 271) and Buy at (444, 271).
	/// </summary>
	void InitFullPane()
	{
		GUISkin skin = GameGUI.Skin ;
		fullPane = new GContainer ();
		fullPane.SetBounding (GameGUI.ScreenRect);
		fullPane.Visible = false;
		int xboxMargin = 133, yboxMargin = 112;
		GBox fullBox = new GBox ("Enjoy the game?", skin.GetStyle ("boxconfirmation"));
		fullBox.SetBounding (new Rect (xboxMargin, yboxMargin, 542f, 193f));
		fullPane.Add (fullBox);
		GUIStyle fullLabelStyle = new GUIStyle (skin.label);
		fullLabelStyle.fontSize = 18;
		fullLabelStyle.alignment = TextAnchor.MiddleCenter;
		fullText = new GLabel ("Play ALL of the remaining levels with more types of\n" +
				"demon & army, and defeat Evil King & 2 secret bosses",
			fullLabelStyle);
		fullText.SetBounding (new Rect (34f, 80f, 475f, 70f));
		fullBox.Add (fullText);
		GUIStyle cancelButtonStyle = new GUIStyle (skin.GetStyle ("buttonred"));
		cancelButtonStyle.fontSize = 24;
		fullCancelButton = new GButton ("Cancel", cancelButtonStyle);
		fullCancelButton.SetBounding (new Rect (xboxMargin + 73, yboxMargin + 159, 163f, 50f));
		fullCancelButton.SetOnPressed (OnFull);
		fullPane.Add (fullCancelButton);
		GUIStyle buyButtonStyle = new GUIStyle (skin.GetStyle ("buttongreen"));
		buyButtonStyle.fontSize = 24;
		fullBuyButton = new GButton ("Buy", buyButtonStyle);
		fullBuyButton.SetBounding (new Rect (xboxMargin + 311, yboxMargin + 159, 163f, 50f));
		fullBuyButton.SetOnPressed (OnFull);
		fullPane.Add (fullBuyButton);
	}

	/// <summary>
	/// Cancel hands control back to the level selection; any other button buys the full version.
	/// </summary>
	void OnFull(GButton b)
	{
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
		if (b == fullCancelButton)
		{
			lvSelection.OnBackIAP ();
		}
		else
		{
			PurchaseProduct (fullId);
		}
	}

	void OnDestroy()
	{
		OpenIABHelper.DisableIAB ();
	}

	/// <summary>
	/// Always returns false; the state-dependent back logic is in OnBackPressed.
	/// </summary>
	public override bool OnBack ()
	{
		return false;
	}
}
