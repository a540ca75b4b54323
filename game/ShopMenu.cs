/*
 * A Unity shop screen where the player spends crystals on five items and can open a separate
 * in-app purchase shop. Start builds an item panel (five invisible buttons and price labels) and
 * an inventory panel (crystal balance, a plus button and per-item counts). A pressed item button
 * goes through OnItemSelected to TryBuy, which asks PersonalManager to spend the price, refreshes
 * the labels and drives the merchant dialog through ThanksCoroutine. The iapMode flag is shared by
 * DrawGUI, OnBack and Update: while it is set, the shop widgets are disabled and Back is passed to
 * the IAP shop first.
 */
using UnityEngine;
using System.Collections;

public class ShopMenu : GameGUIBack {

	private const string NORMAL_TEXT="Do you want to buy anything?";
	private const string THANKS_TEXT="Thank you. Anything else?";
	private const string NOMONEY_TEXT="You don't have enough diamonds.";
	
	private const float THANKS_TIME=2.0f;
	/// <summary>
	/// Indexed in step with itemButton, priceLabels and inventoryLabels, and the same index is cast
	/// to GameEnum.ShopItem; for example, index 2 costs 5000. All of these need exactly five
	/// matching entries.
	/// </summary>
	private int[] prices={2000,3000,5000,4000,6000};
	
	private GBox inventoryPanel;
	private GContainer itemPanel;
	private GButton crystalShopButton;
	private GImageLabel crystalsLabel;
	private GImageLabel[] inventoryLabels;
	
	private GButton[] itemButton;
	private GImageLabel[] priceLabels;
	
	private PersonalManager personalManager;
	private IAPShopMenu iapShop;
	private bool iapMode;
	/// <summary>
	/// Seconds left in the current thanks message. Above zero means a ThanksCoroutine loop is still
	/// counting down; TryBuy sets it to zero when a purchase fails.
	/// </summary>
	private float thanksDuration;
	
	// Use this for initialization
	void Start () {
		personalManager=PersonalManager.Instance;
		iapShop=IAPShopMenu.Instance;
		
		GUISkin skin=GameGUI.Skin;
		
		itemPanel=new GContainer();
		
		itemPanel.SetBounding(new Rect(0,110,700,170));
		
		GUIStyle emptyStyle=skin.GetStyle("buttontransparent");
		// The array position of each button is the item index TryBuy receives, so the buttons must
		// stay in the same order as prices.
		itemButton=new GButton[5];
		
		itemButton[0]=new GButton(string.Empty, emptyStyle);
		itemButton[0].SetBounding(new Rect(8,17,131,125));
		itemButton[0].SetOnPressed(OnItemSelected);
		itemPanel.Add(itemButton[0]);
		
		itemButton[1]=new GButton(string.Empty, emptyStyle);
		itemButton[1].SetBounding(new Rect(121,73,123,69));
		itemButton[1].SetOnPressed(OnItemSelected);
		itemPanel.Add(itemButton[1]);
		
		itemButton[2]=new GButton(string.Empty, emptyStyle);
		itemButton[2].SetBounding(new Rect(205,12,136,130));
		itemButton[2].SetOnPressed(OnItemSelected);
		itemPanel.Add(itemButton[2]);
		
		itemButton[3]=new GButton(string.Empty, emptyStyle);
		itemButton[3].SetBounding(new Rect(320,37,94,105));
		itemButton[3].SetOnPressed(OnItemSelected);
		itemPanel.Add(itemButton[3]);
		
		itemButton[4]=new GButton(string.Empty, emptyStyle);
		itemButton[4].SetBounding(new Rect(410,47,116,89));
		itemButton[4].SetOnPressed(OnItemSelected);
		itemPanel.Add(itemButton[4]);
		
		Texture crystalTex=Resources.Load("UI/crystal-text") as Texture2D;
		GUIStyle priceStyle=new GUIStyle(skin.GetStyle("labelblue"));
		priceStyle.fontSize=20;
		priceStyle.alignment=TextAnchor.UpperRight;
		
		GImageLabel label;
		priceLabels=new GImageLabel[5];
		// Price labels are placed left to right, 100 pixels apart: x = 30, 130, 230, 330 and 430.
		int lx=30;
		for(int i=0; i<priceLabels.Length; i++)
		{
			label=new GImageLabel(crystalTex, GUIManager.FormatNumber(prices[i]), priceStyle);
			label.SetBounding(new Rect(lx, 149, 75, 30));
			label.SetTextOffset(0, -5);
			itemPanel.Add(label);
			lx+=100;
		}
		
		inventoryPanel=new GBox(string.Empty, null);
		inventoryPanel.SetBounding(new Rect(7,0,400,125));
		
		GLabel labelInventory=new GLabel("Inventory:", null);
		labelInventory.SetBounding(new Rect(30,20,100,30));
		inventoryPanel.Add(labelInventory);
		
		GUIStyle crystalStyle=new GUIStyle(skin.GetStyle("labelblue"));
		crystalStyle.fontSize=22;
		crystalStyle.alignment=TextAnchor.UpperRight;
		crystalsLabel=new GImageLabel(crystalTex, GUIManager.FormatNumber(personalManager.Crystals), crystalStyle);
		crystalsLabel.SetBounding(new Rect(210,23,120,30));
		crystalsLabel.SetTextOffset(0,-7);
		inventoryPanel.Add(crystalsLabel);
		
		crystalShopButton=new GButton(string.Empty, skin.GetStyle("buttonplus"));
		crystalShopButton.SetBounding(new Rect(350,20,26,26));
		crystalShopButton.SetOnPressed(OnShop);
		inventoryPanel.Add(crystalShopButton);
		
		GLabel labelItem=new GLabel(string.Empty, skin.GetStyle("buttongold"));
		labelItem.SetBounding(new Rect(30,47,60,60));
		inventoryPanel.Add(labelItem);
		
		labelItem=new GLabel(string.Empty, skin.GetStyle("buttondynamite"));
		labelItem.SetBounding(new Rect(100,47,60,60));
		inventoryPanel.Add(labelItem);
		
		labelItem=new GLabel(string.Empty, skin.GetStyle("buttonpendant"));
		labelItem.SetBounding(new Rect(170,47,60,60));
		inventoryPanel.Add(labelItem);
		
		labelItem=new GLabel(string.Empty, skin.GetStyle("buttonsnowman"));
		labelItem.SetBounding(new Rect(240,47,60,60));
		inventoryPanel.Add(labelItem);
		
		labelItem=new GLabel(string.Empty, skin.GetStyle("buttonrabbit"));
		labelItem.SetBounding(new Rect(310,47,60,60));
		inventoryPanel.Add(labelItem);
		
		// Read by index 0 to 4 below, so Inventory must hold at least five counts.
		int[] personalInventory=personalManager.Inventory;
		
		GUIStyle inventoryStyle=new GUIStyle(skin.label);
		inventoryStyle.fontSize=18;
		inventoryStyle.alignment=TextAnchor.UpperCenter;
		
		Texture2D labelContainer=(Texture2D)Resources.Load("UI/Buttons/containerangka");
		
		inventoryLabels=new GImageLabel[5];
		inventoryLabels[0]=new GImageLabel(labelContainer,
			personalInventory[0].ToString(), inventoryStyle);
		inventoryLabels[0].SetBounding(new Rect(50,47,72,60));
		inventoryLabels[0].SetTextOffset(-37,0);
		inventoryPanel.Add(inventoryLabels[0]);
			
		inventoryLabels[1]=new GImageLabel(labelContainer,
			personalInventory[1].ToString(), inventoryStyle);
		inventoryLabels[1].SetBounding(new Rect(120,47,72,60));
		inventoryLabels[1].SetTextOffset(-37,0);
		inventoryPanel.Add(inventoryLabels[1]);
			
		inventoryLabels[2]=new GImageLabel(labelContainer,
			personalInventory[2].ToString(), inventoryStyle);
		inventoryLabels[2].SetBounding(new Rect(190,47,72,60));
		inventoryLabels[2].SetTextOffset(-37,0);
		inventoryPanel.Add(inventoryLabels[2]);
			
		inventoryLabels[3]=new GImageLabel(labelContainer,
			personalInventory[3].ToString(), inventoryStyle);
		inventoryLabels[3].SetBounding(new Rect(260,47,72,60));
		inventoryLabels[3].SetTextOffset(-37,0);
		inventoryPanel.Add(inventoryLabels[3]);
			
		inventoryLabels[4]=new GImageLabel(labelContainer, 
			personalInventory[4].ToString(), inventoryStyle);
		inventoryLabels[4].SetBounding(new Rect(330,47,72,60));
		inventoryLabels[4].SetTextOffset(-37,0);
		inventoryPanel.Add(inventoryLabels[4]);
		
		DialogManager.Instance.ShowStaticMessage("Merchant",NORMAL_TEXT, DialogManager.MERCHANT_NORMAL, false);
	}
	
	/// <summary>
	/// Re-reads the balance, because the crystal label was last set before the IAP shop opened.
	/// </summary>
	private void ResetIAPMode()
	{
		crystalsLabel.Text=GUIManager.FormatNumber(personalManager.Crystals);
		iapMode=false;
	}
	
	protected override void OnBack ()
	{
		// In IAP mode the IAP shop handles Back first. Only when OnBackPressed returns false does
		// this menu close the shop and leave IAP mode.
		if(iapMode)
		{
			if(!iapShop.OnBackPressed())
			{
				ResetIAPMode();
				iapShop.Hide();
			}
		}
		else
		{
			// Saves before leaving the screen. Disabling the component stops Update, so Escape
			// cannot trigger another transition.
			personalManager.SaveData();
			
			DialogManager.Instance.Hide();
			this.enabled=false;
			TransitionGate.Instance.Show("LevelSelection");
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnBack();
		}
		else if(iapMode && !iapShop.Showing)
		{
			// Covers the IAP shop closing on its own. Escape is checked first, so a frame with
			// Escape pressed leaves the reset to OnBack.
			ResetIAPMode();
		}
	}
	
	protected override void DrawGUI ()
	{
		GUI.depth=5;
		// Disables every widget drawn after this line while the IAP shop is open, including
		// whatever base.DrawGUI draws.
		GUI.enabled=!iapMode;
		itemPanel.Draw();
		inventoryPanel.Draw();
		base.DrawGUI ();
	}
	
	private void OnItemSelected(GButton b)
	{
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");

		// Buttons are matched by reference to find the item index. A button not in the array does
		// nothing beyond the sound.
		for(int i=0; i<itemButton.Length; i++)
		{
			if(b==itemButton[i])
			{
				TryBuy(i);
				break;
			}
		}
	}
	
	private void OnShop(GButton b)
	{
		iapShop.ShowDiamondShop();
		iapMode=true;
	}
	
	private void TryBuy(int idx)
	{
		GameEnum.ShopItem item=(GameEnum.ShopItem)idx;
		// The item is added and the labels refreshed only when UseCrystals returns true. Both
		// labels are then read back from PersonalManager rather than computed here.
		if(personalManager.UseCrystals(prices[idx]))
		{
			personalManager.AddItem(item);
			inventoryLabels[idx].Text=personalManager.GetItemCount(item).ToString();
			crystalsLabel.Text=GUIManager.FormatNumber(personalManager.Crystals);
			
			// If a thanks countdown is already running, this call only restarts its timer (see
			// ThanksCoroutine).
			StartCoroutine(ThanksCoroutine());
		}
		else
		{
			// Stops any running thanks countdown on this component and zeroes the timer, so the
			// next successful purchase shows the thanks message again instead of only extending a
			// stopped timer.
			StopAllCoroutines();
			thanksDuration=0;
			DialogManager.Instance.ShowStaticMessage("Merchant",NOMONEY_TEXT, DialogManager.MERCHANT_NORMAL, false);
		}
	}
	
	private IEnumerator ThanksCoroutine()
	{
		// A countdown loop is already running, so this call only resets its timer and exits.
		// Example: a purchase at 0 s and another at 1.5 s keep the thanks pose until about 3.5 s.
		if(thanksDuration>0)
		{
			thanksDuration=THANKS_TIME;
			yield break;
		}
		
		DialogManager.Instance.ShowStaticMessage("Merchant",THANKS_TEXT, DialogManager.MERCHANT_THANKS, false);
		thanksDuration=THANKS_TIME;
		while(thanksDuration>0)
		{
			yield return null;
			// Counts down by frame time after each yield, so the message lasts about THANKS_TIME
			// seconds whatever the frame rate.
			thanksDuration-=Time.deltaTime;
		}
		
		// Keeps the thanks text but switches the merchant back to the normal pose.
		DialogManager.Instance.ShowStaticMessage("Merchant",THANKS_TEXT, DialogManager.MERCHANT_NORMAL, false);
	}
}
