/*
 * An item panel with five item buttons and a back button. Each item button asks GameManager to use
 * its item; only on success is the local count reduced and its text updated, and the panel closes
 * either way. Closing re-enables the parent PlayBox, so Parent must be set before any button is
 * tapped. Counts come from PersonalManager's inventory array, which is read each time the box is
 * enabled.
 */
using UnityEngine;

public class InventoryBox : MonoBehaviour
{
	private PlayBox parent;
	
	private GameObject boxObject;
	private Transform boxTransform;
	
	private PanelButton[] buttons;
    private TextMesh[] countText;
    
	private int[] inventory;

    private GameManager gameManager;

    private void Awake()
    {
        boxObject = gameObject;
		boxTransform = GetComponent<Transform>();
	}

    /// <summary>
    /// Start runs after OnEnable, so inventory is already set when Init reads the counts.
    /// </summary>
    private void Start()
    {
        gameManager = Singleton<GameManager>.Instance;
		Init();
    }
	
	private void Init()
    {
        // path and ae are parallel: index i gives a button's sprite name and action, and index 5
        // is the back button, which runs Hide.
        string[] path = {"btnItemPotOfGold", "btnItemDynamite", "btnItemTakoPendant", "btnItemSnowBall", "btnItemSnowRabbit", "buttonBack"};
        GameButton.OnActionEvent[] ae = { TryUseGoldBag, TryUseDynamite, TryUsePendant, TryUseSnowman, TryUseRabbit, Hide };

		buttons = new PanelButton[6];
		countText = new TextMesh[5];
		for (int i = 0; i < 5; i++)
        {
            Transform buttonTrans = boxTransform.Find("Button" + i);
            // Item sprites load from UI/Buttons, with a "Selected" variant for the pressed state.
            buttons[i] = new PanelButton(buttonTrans.gameObject, Resources.Load<Sprite>("UI/Buttons/" + path[i]), Resources.Load<Sprite>("UI/Buttons/" + path[i] + "Selected"));
			
            Transform textTrans = buttonTrans.Find("Text");
			// Sorting order -1 for the count text.
			textTrans.GetComponent<MeshRenderer>().sortingOrder = -1;
			countText[i] = textTrans.GetComponent<TextMesh>();
			countText[i].text = inventory[i].ToString();
            buttons[i].SetActionListener(ae[i]);
        }

        Transform backTrans = boxTransform.Find("BackButton");
        // The back button's sprites load from Sprites/PlayUI instead.
        buttons[5] = new PanelButton(backTrans.gameObject, Resources.Load<Sprite>("Sprites/PlayUI/" + path[5]), Resources.Load<Sprite>("Sprites/PlayUI/" + path[5] + "Selected"));
        buttons[5].SetActionListener(ae[5]);
	}

	internal PlayBox Parent
	{
		set
		{
			parent = value;
		}
	}
	
	private void OnEnable()
    {
		// Read again on every enable, so the box uses the array PersonalManager holds at that
		// time.
		inventory = PersonalManager.Instance.Inventory;
	}
	
	internal void SetActive(bool active)
    {
		boxObject.SetActive(active);
	}
	
	internal bool IsActive
	{
		get
		{
			return boxObject.activeSelf;
		}
	}
	
	/// <summary>
	/// Same pattern for all five items: ask GameManager, reduce the count only if use succeeded,
	/// then close.
	/// </summary>
	private void TryUseGoldBag()
    {
		if (gameManager.UseGoldBag())
		{
			UseItem(0);
		}
		Hide();
	}
	
	private void TryUseDynamite()
    {
		if (gameManager.UseDynamite())
		{
			UseItem(1);
		}
		Hide();
	}
	
	private void TryUsePendant()
    {
		if (gameManager.UsePendant())
		{
			UseItem(2);
		}
		Hide();
	}
    
	private void TryUseSnowman()
    {
		if (gameManager.UseSnowman())
		{
			UseItem(3);
		}
		Hide();
	}
	
	private void TryUseRabbit()
    {
		if (gameManager.UseRabbit())
		{
			UseItem(4);
		}
		Hide();
	}
	
	/// <summary>
	/// i matches the button index, 0 to 4, in both inventory and countText.
	/// </summary>
	private void UseItem(int i)
    {
		inventory[i]--;
		countText[i].text = inventory[i].ToString();
	}

    /// <summary>
    /// Hides the box and turns the parent PlayBox back on.
    /// </summary>
    internal void Hide()
    {
		boxObject.SetActive(false);
		parent.SetEnabled(true);
    }
}
