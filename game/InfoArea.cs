/*
 * Shows the level, wave and gold text on a HUD area. Each text is cleared in Awake and drawn one
 * sorting step above the area's background sprite.
 */
using UnityEngine;

public class InfoArea : MonoBehaviour
{
	private TextMesh levelText;
    private TextMesh waveText;
    private TextMesh goldText;

    private void Awake()
    {
		// One above the background sprite, so the texts draw on top of it.
		int n = GetComponent<SpriteRenderer>().sortingOrder + 1; 
        
        Transform trans = GetComponent<Transform>();
        Transform levelTextTrans = trans.Find("LevelText");
        Transform waveTextTrans = trans.Find("WaveText");
        Transform goldTextTrans = trans.Find("GoldText");

        levelText = levelTextTrans.GetComponent<TextMesh>();
        waveText = waveTextTrans.GetComponent<TextMesh>();
        goldText = goldTextTrans.GetComponent<TextMesh>();

        levelText.text = string.Empty;
        waveText.text = string.Empty;
        goldText.text = string.Empty;
		
		levelTextTrans.GetComponent<MeshRenderer>().sortingOrder = n;
		waveTextTrans.GetComponent<MeshRenderer>().sortingOrder = n;
		goldTextTrans.GetComponent<MeshRenderer>().sortingOrder = n;
    }

    internal void SetLevelText(string str)
    {
        levelText.text = str;
    }

    /// <summary>
    /// For example, val 3 and max 10 display "3 / 10".
    /// </summary>
    internal void SetWaveText(int val, int max)
    {
        waveText.text = val + " / " + max;
    }

    internal void SetGoldText(int gold)
    {
        // The number is formatted by GUIManager.FormatNumber, with "$ " in front.
        goldText.text = "$ " + GUIManager.FormatNumber(gold);
    }
}
