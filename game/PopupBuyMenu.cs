/*
 * Runs one shared popup that sells a single item use or spell cast for crystals. OfferItem or
 * OfferCast sets the text, price and button label; Show then snapshots the player's crystals and
 * puts the popup up. Callers read Showing and Success to learn the outcome. Confirm spends
 * crystals when the snapshot covers the cost, and otherwise opens the in-app crystal shop. Update
 * watches for that shop closing, and BackFromShop then refreshes the count and shows the popup
 * again.
 */
using UnityEngine;
using ObvoTo.GoogleSDK;

public sealed class PopupBuyMenu:PlayMenu {
	
	private static PopupBuyMenu instance;
	
	
	private GBox popupBox;
	private GLabel confirmText;
	private Vector2 itemPricePos, castPricePos;
	private GImageLabel priceLabel;
	private GLabel haveLabel;
	private GImageLabel diamondsLabel;
	
	private GButton confirmButton;
	private GButton closeButton;
	
	/// <summary>
	/// diamonds is a snapshot of the player's crystals, refreshed only by Show and BackFromShop.
	/// </summary>
	private int cost, diamonds;
	
	private IAPShopMenu iapMenu;
	
	/// <summary>
	/// True while the in-app shop is open over this popup. iapMenu is always set before this
	/// becomes true.
	/// </summary>
	private bool shopMode;
	
	private PopupBuyMenu() {
		Init();
		Showing = false;
	}
	
	internal static PopupBuyMenu Instance {
		get {
			if (instance == null)
				instance = new PopupBuyMenu();
			return instance;
		}
	}
	
	internal bool Showing {
		get;
		private set;
	}
	
	internal bool Success {
		get;
		private set;
	}
	
	private void Init() {
        GUISkin skin = GameGUI.Skin;
		
		closeButton = new GButton(string.Empty, skin.GetStyle("buttonclose"));
		closeButton.SetBounding(new Rect(635, 102, 60, 60));
		closeButton.SetOnPressed((GButton x) => {
			Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");
			CancelBuy();
		});
		
		int left = 133, top = 112;
		
        popupBox = new GBox(string.Empty, skin.GetStyle("boxconfirmation"));
        popupBox.SetBounding(new Rect(left, top, 542, 193));

        GUIStyle labelStyle = new GUIStyle(skin.label);
        labelStyle.fontSize = 21;
		labelStyle.alignment = TextAnchor.MiddleCenter;
        confirmText = new GLabel(string.Empty, labelStyle);
        confirmText.SetBounding(new Rect(34, 80, 475, 60));
        popupBox.Add(confirmText);
		
		GUIStyle priceLabelStyle = new GUIStyle(skin.label);
        priceLabelStyle.fontSize = 21;
		Texture crystalTex = Resources.Load<Texture2D>("UI/crystal-text");
		priceLabel = new GImageLabel(crystalTex, string.Empty, priceLabelStyle);
		// This position is reset for each offer. OfferItem and OfferCast move the label to
		// itemPricePos or castPricePos so the crystal icon sits in the run of spaces inside that
		// offer's message.
		priceLabel.SetBounding(new Rect(0, 0, 90, 30));
		priceLabel.SetTextOffset(2,-5);
		popupBox.Add(priceLabel);
		itemPricePos = new Vector2(310, 115);
		castPricePos = new Vector2(282, 115);
		
		haveLabel = new GLabel("You have:", priceLabelStyle);
		haveLabel.SetBounding(new Rect(34, 140, 150, 30));
		popupBox.Add(haveLabel);
		
		diamondsLabel = new GImageLabel(crystalTex, string.Empty, priceLabelStyle);
		diamondsLabel.SetBounding(new Rect(140, 147, 120, 30));
		diamondsLabel.SetTextOffset(2,-5);
		popupBox.Add(diamondsLabel);
		
        GUIStyle buttonStyle = new GUIStyle(skin.GetStyle("buttongreen"));
        buttonStyle.fontSize = 24;
        confirmButton = new GButton("Confirm", buttonStyle);
        confirmButton.SetBounding(new Rect(left+311, top+159, 163, 50));
        confirmButton.SetOnPressed(OnPopup);
    }
    
    public override void DrawGUI() {
		// While the shop is open, the popup is drawn disabled, so its buttons take no presses
		// under the shop.
		GUI.enabled = !shopMode;
        popupBox.Draw();
        
        confirmButton.Draw();
		closeButton.Draw();
    }
    
    private void OnPopup(GButton b) {
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
		
		// Example: a cost of 50 with 30 crystals opens the shop. Buying up to 130 makes
		// BackFromShop set diamonds to 130, and the next Confirm spends 50. Equal amounts, such as
		// 50 and 50, also complete the purchase.
		if (diamonds >= cost) {
			PersonalManager.Instance.UseCrystals(cost);
			Success = true;
			Hide();
			GA.LogEvent(PersonalManager.Instance.ModeString + "-" + GameManager.Mode, "Offer", "Confirm", GameManager.WaveNumber);
		} else {
			if (iapMenu == null) {
				iapMenu = IAPShopMenu.Instance;
			}
			shopMode = true;
			iapMenu.ShowDiamondShop();
		}
    }
	
	internal void OfferItem(string itemName, int cost) {
		Singleton<SoundManager>.Instance.PlaySFX("Popup");
		
		popupBox.Text = "I Need It Now!";
        confirmText.Text = "Don't have a " + itemName + "?\nBuy & use it now for               only";
		this.cost = cost;
		Rect r = priceLabel.GetBounding();
		r.x = itemPricePos.x;
		r.y = itemPricePos.y;
		priceLabel.SetBounding(r);
		confirmButton.Text = "Buy";

		Show(cost);
		
		GA.LogScreen("Pay Item Window");
	}
	
	internal void OfferCast(string skillName, int cost) {
		Singleton<SoundManager>.Instance.PlaySFX("Popup");
		
		popupBox.Text = "Cast The Magic!";
        confirmText.Text = "Can't wait to cast " + skillName + "?\nCast it now for               only";
		this.cost = cost;
		Rect r = priceLabel.GetBounding();
		r.x = castPricePos.x;
		r.y = castPricePos.y;
		priceLabel.SetBounding(r);
		confirmButton.Text = "Cast";

		Show(cost);
		
		GA.LogScreen("Pay Skill Window");
	}
	
	private void Show(int cost) {
		priceLabel.Text = GUIManager.FormatNumber(cost);
		
		diamonds = PersonalManager.Instance.Crystals;
		diamondsLabel.Text = GUIManager.FormatNumber(diamonds);
		
		// Success is cleared for each offer, so a caller never reads the result of an earlier one.
		Success = false;
		
		Showing = true;
		GUIManager.Instance.ShowMenu(this);
	}
	
	private void Hide() {
		Showing = false;
        GUIManager.Instance.HideMenu();
	}
	
	/// <summary>
	/// This is polled from outside. When the shop closes on its own, this is the step that brings
	/// the popup back with a fresh crystal count.
	/// </summary>
	internal void Update() {
		if (shopMode && !iapMenu.Showing) {
			BackFromShop();
		}
	}
	
	private void CancelBuy() {
		Success = false;
		Hide();
		GA.LogEvent(PersonalManager.Instance.ModeString + "-" + GameManager.Mode, "Offer", "Cancel", GameManager.WaveNumber);
	}
	
	private void BackFromShop() {
		shopMode = false;
		
		diamonds = PersonalManager.Instance.Crystals;
		diamondsLabel.Text = GUIManager.FormatNumber(diamonds);
		
		GUIManager.Instance.ShowMenu(this);
	}
	
	public override bool OnBack () {
		if (shopMode) {
			// The shop gets the back key first. Only when it returns false does this code close
			// the shop and go back to the popup. Back is always reported as handled.
			if (!iapMenu.OnBackPressed()) {
				iapMenu.Hide();
				BackFromShop();
			}
		} else {
			CancelBuy();
		}
		return true;
	}
}
