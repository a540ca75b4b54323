/*
 * Shows a six-row upgrade tree of image buttons, lets the player pick one upgrade, preview its
 * star cost and description, and then unlock it or wipe every unlock. Start builds the GUIStyles
 * on each open and keeps them in static arrays, then InitUI builds the widgets, their layout
 * and the text table, and DrawGUI paints them each frame. Tree presses go to OnPressed, which
 * records the chosen row and column. The Upgrade and Reset buttons both go to OnUpgrade, which
 * asks PersonalManager to unlock or reset and recolours the affected styles through EnableButton.
 * Leaving saves data before the scene switch.
 */
using UnityEngine;
using System;
public class UpgradeMenu : GameGUIBack
{
    private Texture2D lineTex;
    private Rect lineRect;
    private float[] linePosY;
    /// <summary>
    /// Row order of the tree; each entry is both a texture folder name and a file-name prefix, so
    /// row 3, column 1 loads from "swordsman/PNG/swordsman1".
    /// </summary>
    private static string[] folderPath = { "princess","tower","barrack","swordsman","mage","archer"};
    /// <summary>
    /// Static so the built styles outlive this component; indexed [row][col], with column 0 holding
    /// the row's logo and columns 1–4 the upgrade icons. Buttons hold these same objects, so
    /// EnableButton changing a background here changes the matching button too.
    /// </summary>
    private static GUIStyle[][] upgradeStyles;
    /// <summary>
    /// Unlock flags from PersonalManager, indexed like upgradeStyles; assigned only on the Start
    /// that builds the styles.
    /// </summary>
    private static bool[][] upgradeStates;
    private GImageButton[][] upgradeTreeButtons;
    private GBox upgradeBox;
    private GImageLabel costLabel;
    private GImageLabel upgradeLabel;
    private GButton upgradeButton;
    private GImageLabel starsLabel;
    private GButton resetButton;
    /// <summary>
    /// Text per upgrade, indexed [row][col - 1] because column 0 has no entry.
    /// </summary>
    private UpgradeInfo[][] upgradeInfos;
    /// <summary>
    /// Current selection; (0,0) means none, since column 0 never handles presses.
    /// </summary>
    private int selectedRow;
    private int selectedCol;
    private PersonalManager personalManager;
    private void Start()
    {
        GUISkin skin = GameGUI.Skin;
        personalManager = PersonalManager.Instance;
        // Built on each open from the slot in use, so a slot continued after another one shows
        // its own unlocks; EnableButton keeps them in step with unlocks and resets while open.
        {
            GUIStyle buttonStyle = skin.GetStyle("buttonfb");
            upgradeStyles = new GUIStyle[6][];
            for (int i = 0; i < upgradeStyles.Length;i++ )
            {
                upgradeStyles[i] = new GUIStyle[5];
                // Column 0 always shows the coloured logo, whatever the unlock state.
                Texture2D texture = LoadTexture("logo/PNG/" + folderPath[i]);
                upgradeStyles[i][0] = new GUIStyle(buttonStyle);
                upgradeStyles[i][0].normal.background = texture;
                upgradeStyles[i][0].hover.background = texture;
                upgradeStyles[i][0].active.background = texture;
                upgradeStyles[i][0].focused.background = texture;
                // Only the normal, hover, active and focused states carry the icon; the on-states
                // are cleared, so a button drawn as toggled-on shows no background instead of the
                // skin's.
                upgradeStyles[i][0].onNormal.background = null;
                upgradeStyles[i][0].onHover.background = null;
                upgradeStyles[i][0].onActive.background = null;
                upgradeStyles[i][0].onFocused.background = null;
            }

            upgradeStates = personalManager.GetUpgradeStates();
            
            for (int i = 0; i < upgradeStyles.Length; i++)
            {
                for (int j = 1; j < upgradeStyles[i].Length; j++)
                {
                    Texture2D texture;
                    // Unlocked upgrades load the coloured icon from "PNG" and locked ones the grey
                    // variant from "bw"; for example, row 1, column 2 while locked gives
                    // "tower/bw/tower2".
                    if (upgradeStates[i][j])
                    {
                        texture = LoadTexture(folderPath[i] + "/PNG/" + folderPath[i] + j);
                    }
                    else
                    {
                        texture = LoadTexture(folderPath[i] + "/bw/" + folderPath[i] + j);
                    }
                    upgradeStyles[i][j] = new GUIStyle(buttonStyle);
                    upgradeStyles[i][j].normal.background = texture;
                    upgradeStyles[i][j].hover.background = texture;
                    upgradeStyles[i][j].active.background = texture;
                    upgradeStyles[i][j].focused.background = texture;
                    upgradeStyles[i][j].onNormal.background = null;
                    upgradeStyles[i][j].onHover.background = null;
                    upgradeStyles[i][j].onActive.background = null;
                    upgradeStyles[i][j].onFocused.background = null;
                }
            }
        }
        // Needs upgradeStyles filled first, because the tree buttons take their styles from it.
        InitUI(skin);
    }
    //create UI element
    private void InitUI(GUISkin skin)
    {
        Texture starText = Resources.Load<Texture2D>("UI/bintang-text");
        starsLabel = new GImageLabel(starText, personalManager.StarUsed + " / " + personalManager.TotalStar);
        starsLabel.SetBounding(new Rect(475, 31, 110, 30));
        starsLabel.SetTextOffset(10, -2);

        resetButton = new GButton("Reset", skin.GetStyle("buttonred"));
        resetButton.SetBounding(new Rect(564, 389, 130, 45));
        // Reset shares OnUpgrade, which tells the two buttons apart by reference.
        resetButton.SetOnPressed(OnUpgrade);

        upgradeBox = new GBox(string.Empty, skin.GetStyle("boxupgrade"));
        upgradeBox.SetBounding(new Rect(475, 90, 307, 199));
        // Hidden until a tree button is pressed.
        upgradeBox.Visible = false;

        costLabel = new GImageLabel(starText, string.Empty);
        costLabel.SetBounding(new Rect(35, 135, 60, 25));
        costLabel.SetTextOffset(7, -2);
        upgradeBox.Add(costLabel);

        var upgradeStyle = new GUIStyle(skin.label);
        upgradeStyle.fontSize = 18;

        upgradeLabel = new GImageLabel(null, string.Empty, upgradeStyle);
        upgradeLabel.SetBounding(new Rect(35, 70, 247, 100));
        upgradeLabel.SetTextOffset(15, 0);
        upgradeBox.Add(upgradeLabel);

        upgradeButton = new GButton("Upgrade");
        upgradeButton.SetBounding(new Rect(546, 254, 165, 52));
        upgradeButton.SetOnPressed(OnUpgrade);
        upgradeButton.Visible = false;

        lineTex = LoadTexture("assetupgrade/garis");
        // Only y changes per draw; x stays 125 and the size is the texture's own.
        lineRect = new Rect(125, 0, lineTex.width, lineTex.height);
        // One line per tree row, drawn at these y positions every frame.
        linePosY = new float[] { 56, 127, 195, 266, 337, 408 };

        upgradeTreeButtons = new GImageButton[upgradeStyles.Length][];
        // Rows start at y 27 and step 71, and columns start at x 89 and step 73; for example, row
        // 2, column 3 sits at (308, 169).
        int y = 27;
        for (int i = 0; i < upgradeTreeButtons.Length;i++)
        {
            int x = 89;
            upgradeTreeButtons[i] = new GImageButton[upgradeStyles[i].Length];
            for (int j = 0; j < upgradeTreeButtons[i].Length;j++)
            {
                upgradeTreeButtons[i][j]=new GImageButton(string.Empty, upgradeStyles[i][j]);
                upgradeTreeButtons[i][j].SetBounding(new Rect(x, y, 60, 60));
                // Column 0 gets no handler, so presses reach OnPressed only for columns 1–4.
                if (j>0)
                {
                    upgradeTreeButtons[i][j].SetOnPressed(OnPressed);
                }
                x += 73;
            }
            y += 71;
        }

        // Six rows of four entries in folderPath order; the optional action argument is left unset
        // for every entry.
        upgradeInfos = new UpgradeInfo[][]{
             new UpgradeInfo[]{
                    new UpgradeInfo("Meteor","Unlock 2nd princess skill, Meteor"),
                    new UpgradeInfo("Heal Wind","Unlock 3rd\nprincess skill, Heal Wind"),
                    new UpgradeInfo("Mjolnir","Unlock 4th princess skill, Mjolnir"),
                    new UpgradeInfo("Calmness","Decrease skill cooldown by 20%")
                },
            new UpgradeInfo[]{
                    new UpgradeInfo("Tower Level 2","Upgrade tower\nto level 2"),
                    new UpgradeInfo("Tower Level 3","Upgrade tower\nto level 3"),
                    new UpgradeInfo("Tower Level 4","Upgrade tower\nto level 4"),
                    new UpgradeInfo("Strong Bricks","Increase defense\nby 25%")
                },
            new UpgradeInfo[]{
                    new UpgradeInfo("Barrack Level 2","Upgrade all barracks\nto level 2"),
                    new UpgradeInfo("Barrack Level 3","Upgrade all barracks\nto level 3"),
                    new UpgradeInfo("Barrack Level 4","Upgrade all barracks\nto level 4"),
                    new UpgradeInfo("Recycle","Decrease barrack cost by 20%")
                },
            new UpgradeInfo[]{
                    new UpgradeInfo("Vitamin C","Increase maximum health by 10%"),
                    new UpgradeInfo("Silver Armor","Increase defense\nby 20%"),
                    new UpgradeInfo("Premium Meat","Increase maximum health by 30%"),
                    new UpgradeInfo("Sharp Edge","Increase attack\nby 20%")
                },
            new UpgradeInfo[]{
                    new UpgradeInfo("Ancient Scroll","Increase attack\nby 10%"),
                    new UpgradeInfo("Meditation","Decrease casting time by 1s"),
                    new UpgradeInfo("Wizard Academy","Decrease cost from upgrade and heal by 10%"),
                    new UpgradeInfo("Cripple","Each attack has 25% chance to slow down enemy")
                },
            new UpgradeInfo[]{
                    new UpgradeInfo("Chain Cloth","Increase defense\nby 20%"),
                    new UpgradeInfo("Eagle Eye","Each attack has 30% chance to double damage"),
                    new UpgradeInfo("Focus","Increase attack\nby 20%"),
                    new UpgradeInfo("Poison Arrow","Each attack has 25% chance to poison enemy")
                }
            };
    }

    //enable/disable button
    private void EnableButton(int row, int col, bool enable)
    {
        // Picks the coloured or grey texture path for one cell and writes it into the shared
        // style's four drawn states. Enabling column 0 gives the bare logo path "row/PNG/row".
        // Disabling column 0 returns at once, because no grey logo is used.
        string texPath;
        if (enable)
        {
            texPath = folderPath[row] + "/PNG/" + folderPath[row];
            if (col > 0)
            {
                texPath += col;
            }
        }
        else
        {
            if (col == 0)
            {
                return;
            }
            texPath = folderPath[row] + "/bw/" + folderPath[row] + col;
        }
        Texture2D texture = LoadTexture(texPath);
        // Changing the shared style is enough: the button that holds it draws the new texture on
        // the next frame without being rebuilt.
        GUIStyle style = upgradeStyles[row][col];
        style.normal.background = texture;
        style.hover.background = texture;
        style.active.background = texture;
        style.focused.background = texture;
    }

    //reset all upgrade
    private void ResetUpgrade()
    {
        // Local flags and grey textures are reset only for columns 1–4; column 0 is left as is.
        personalManager.ResetUpgrade();
        for (int i = 0; i < upgradeStates.Length;i++ )
        {
            for (int j = 1; j < upgradeStates[i].Length; j++)
            {
                upgradeStates[i][j] = false;
                EnableButton(i, j, false);
            }
        }
        starsLabel.Text = personalManager.StarUsed + " / " + personalManager.TotalStar;
        // Clearing the selection to (0,0) means the next press on any tree button, even the one
        // last shown, refills the box.
        selectedRow = selectedCol = 0;
        upgradeBox.Visible = false;
        upgradeButton.Visible = false;
    }

    protected override void DrawGUI()
    {
        // GUI.depth orders this menu against other OnGUI scripts; lower values draw on top.
        GUI.depth = 5;
        //draw line
        for (int i = 0; i < linePosY.Length;i++ )
        {
            lineRect.y = linePosY[i];
            GUI.DrawTexture(lineRect, lineTex);
        }
        //draw button
        for (int i = 0; i < upgradeTreeButtons.Length; i++)
        {
            for (int j = 0; j < upgradeTreeButtons[i].Length; j++)
            {
                upgradeTreeButtons[i][j].Draw();
            }
        }
        // Drawn after the tree so the box covers any buttons it overlaps.
        upgradeBox.Draw();
        upgradeButton.Draw();
        starsLabel.Draw();
        resetButton.Draw();
        base.DrawGUI();
    }
    private static Texture2D LoadTexture(string texPath)
    {
        // All textures live under Resources/UI/upgrade; Resources.Load returns null when no asset
        // matches the path.
        return Resources.Load<Texture2D>("UI/upgrade/" + texPath);
    }
    private void OnPressed(GButton b)
    {
        Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");
        for (int i = 0; i < upgradeTreeButtons.Length; i++)
        {
            // Finds the pressed button by reference, scanning columns 1–4 only.
            for (int j = 1; j < upgradeTreeButtons[i].Length; j++)
            {
                if (b == upgradeTreeButtons[i][j])
                {
                    // Pressing the already selected button changes nothing.
                    if (selectedRow != i || selectedCol != j)
                    {
                        selectedRow = i;
                        selectedCol = j;
                        UpgradeInfo info = upgradeInfos[i][j - 1];
                        upgradeBox.Text = info.title;
                        // The shown star cost is 2 × column, plus 1 for columns 1–3 and plus 2 for
                        // column 4, giving 3, 5, 7 and 10; the two-digit value for column 4 sits 5
                        // px further left.
                        int cost = j * 2;
                        if (j == PersonalManager.UPGRADE_FINAL)
                        {
                            cost += 2;
                            costLabel.SetBounding(new Rect(35, 135, 60, 25));
                        }
                        else
                        {
                            cost += 1;
                            costLabel.SetBounding(new Rect(40, 135, 60, 25));
                        }
                        costLabel.Text = cost + string.Empty;
                        // Reuses the button's current texture, so the preview is coloured or grey
                        // to match the unlock state.
                        upgradeLabel.Image = upgradeTreeButtons[i][j].GetTexture();
                        upgradeLabel.Text = info.desc;

                        // The Upgrade button shows only when this cell is still locked and the one
                        // to its left is unlocked, so each row unlocks left to right; column 1
                        // depends on the flag at column 0.
                        if (!upgradeStates[i][j] && upgradeStates[i][j - 1]){
                            upgradeButton.Visible=true;
                        }
                        else
                        {
                            upgradeButton.Visible = false;
                        }
                        if (!upgradeBox.Visible)
                        {
                            upgradeBox.Visible=true;
                        }
                    }
                    // Returns after the first match, since each button object sits in exactly one
                    // cell.
                    return;
                }
            }
        }
    }
    private void OnUpgrade(GButton b)
    {
        Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
        if (b == upgradeButton)
        {
            int row = selectedRow;
            int col = selectedCol;
            // UnlockUpgrade decides whether the upgrade can be bought; on false nothing local
            // changes and only the failure sound plays.
            if (personalManager.UnlockUpgrade(row, col))
            {
                upgradeStates[row][col] = true;
                starsLabel.Text = personalManager.StarUsed + " / " + personalManager.TotalStar;
                selectedRow =selectedCol= 0;
                // Switches the icon from grey to coloured in the shared style.
                EnableButton(row, col, true);
                upgradeBox.Visible = false;
                upgradeButton.Visible = false;
            }
            else
            {
                Singleton<SoundManager>.Instance.PlaySFX("Failed");
            }
        }
        else if (b == resetButton){
            ResetUpgrade();
        }
    }
    private void ToLevelSelection()
    {
        // Saves before the transition so unlocks and resets are kept; disabling this component
        // stops its Update, so a second Escape cannot start the transition again.
        personalManager.SaveData();
        base.enabled = false;
        TransitionGate.Instance.Show("LevelSelection");
    }
    protected override void OnBack()
    {
        ToLevelSelection();
    }
    private void Update()
    {
        // Escape, which Unity also reports for the Android back button, leads back the same way as
        // the base class's back action.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBack();
        }
    }
    /// <summary>
    /// Read-only title and description for one upgrade cell.
    /// </summary>
    private class UpgradeInfo
    {
        internal readonly string title;
        internal readonly string desc;
        internal readonly Action upgradeAction;
        internal UpgradeInfo(string title, string desc = "", Action act = null)
        {
            this.title = title;
            this.desc = desc;
            this.upgradeAction = act;
        }
    }
}
