/*
 * Defines the Knight tier: a Swordsman with slower, harder-hitting stats, a paid heal button, and
 * at level 1 a button that replaces the unit's class with a Holy Knight. Init fills the per-level
 * price, label, handler and confirm tables consumed by the inherited OnTap, and locks the Holy
 * Knight button when MaxJob is 4. TryUpgradeHolyKnight hands the same unit, base position and
 * hasAttack flag to the new class, and HolyKnightClass reuses TryHeal.
 */
using UnityEngine;

public class KnightClass : SwordsmanClass {
    internal const int PRICE = 350;
    private static RuntimeAnimatorController animatorController;
    private static readonly Vector2 COLLIDER_CENTER;

    private static readonly Status[] STATUS;
    /// <summary>
    /// Static and shared; on each call Init rewrites column 0 of the level 1 row.
    /// </summary>
    private static readonly string[][] SPRITE_NAMES;

    public KnightClass(Army swordsman, Vector2 basePos, bool hasAttack) : base(swordsman, basePos, hasAttack) { }

    static KnightClass() {
        animatorController = (RuntimeAnimatorController)Resources.Load("Sprites/Character/Knight/Knight");
        COLLIDER_CENTER = new Vector2(0.75f, 0.45f);
        SPRITE_NAMES = new string[][] {
            new string[] { "btnUpgrade", "btnHealUnit", "btnSales" },
            new string[] { "btnHolyKnight", "btnHealUnit", "btnSales" }
        };

        STATUS = new Status[2];
        // Level 0 HP is tied to PRICE, so changing the price also changes the HP.
        STATUS[0].baseHP        = PRICE;
        STATUS[0].attackPower   = 40;
        STATUS[0].defense       = 10;
        STATUS[0].speed         = 0.8f;
        STATUS[0].attackDelay   = 3.0f;

        STATUS[1].baseHP        = 400;
        STATUS[1].attackPower   = 45;
        STATUS[1].defense       = 13;
        STATUS[1].speed         = 1.2f;
        STATUS[1].attackDelay   = 2.5f;
    }
    
    /// <summary>
    /// Same scaling as the SwordsmanClass constructor; SwordsmanClass shows this as the Knight
    /// preview before buying.
    /// </summary>
    internal static Status BaseStatus {
        get {
            Status s = STATUS[0];
            s.baseHP       = Mathf.CeilToInt(s.baseHP * SwordsmanClass.healthMod);
            s.attackPower  = (int)(s.attackPower      * SwordsmanClass.attackMod);
            s.defense      = (int)(s.defense          * SwordsmanClass.defenseMod);
            return s;
        }
    }

    internal override int Price { get { return PRICE; } }

    protected override string[][] SpriteNames { get { return SPRITE_NAMES; } }

    protected override void Init(Army swordsman) {
        Title = "Knight";
        stat = new Status[STATUS.Length];
        for (int i = 0; i < stat.Length; ++i) {
            stat[i] = STATUS[i];
        }
        unitAnimator.runtimeAnimatorController = animatorController;
        unit.GetComponent<BoxCollider2D>().center = COLLIDER_CENTER;

        // Level 0 heal costs (int)(0.5f * 200) = 100 and level 1 heal costs 200; the retire label
        // shows 262.
        int upgradePrice = 200;
        int price = 262;
        prices = new int[][] {
            new int[] { upgradePrice, (int)(0.5f * upgradePrice), price },
            new int[] { 700, upgradePrice, price }
        };

        labelTexts = new string[][] {
            new string[] { "Upgrade", "Heal", "Retire" },
            new string[] { "Holy Knight", "Heal", "Retire" }
        };

        handlers = new GameButton.OnActionEvent[][] {
            new GameButton.OnActionEvent[] {
                TryUpgradeClass,
                TryHeal,
                Retire
            },
            new GameButton.OnActionEvent[] {
                TryUpgradeHolyKnight,
                TryHeal,
                Retire
            }
        };

        confirmHandlers = new GameButton.OnActionEvent[][] {
            new GameButton.OnActionEvent[] {
                () => {
                    Status s = stat[1];
                    boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.OTHER);
                    boxClassInfo.ShowOnActionWindow();
                },
                null,
                null
            },
            new GameButton.OnActionEvent[] {
                () => {
                    // Previews the Holy Knight's scaled level 0 stats before the upgrade is
                    // bought.
                    Status s = HolyKnightClass.BaseStatus;
                    boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.HOLYKNIGHT);
                    boxClassInfo.ShowOnActionWindow();
                },
                null,
                null
            }
        };

        // A price of -1 makes OnTap drop the price text and the confirm step, so the button only
        // closes the window.
        if (GameManager.Instance.MaxJob == 4) {
            prices[1][0]    = -1;
            labelTexts[1][0]    = "Max";
            handlers[1][0]      = CloseActionWindow;
            SPRITE_NAMES[1][0]  = "btnBuletLocked";
        } else {
            prices[1][0]        = 700;
            labelTexts[1][0]    = "Holy Knight";
            handlers[1][0]      = TryUpgradeHolyKnight;
            SPRITE_NAMES[1][0]  = "btnHolyKnight";
        }
    }

    private void TryUpgradeHolyKnight() {
        CloseActionWindow();
        // Charges column 0 of the MaxLevel row rather than the current level's row. On success the
        // new HolyKnightClass takes over the same unit, and army 13 is marked hired only once.
        if (UseMoney(prices[MaxLevel][0])) {
            HolyKnightClass holyKnight = new HolyKnightClass(unit, basePos, hasAttack);
            unit.NotifyClassChanged(holyKnight);

            PersonalManager pm = PersonalManager.Instance;
            if (!pm.IsArmyHired(13))
                pm.SetArmyHired(13);
        }
        else {
            SoundManager.Instance.PlaySFX("Failed");
            NotificationBox.Instance.Show("Not enough gold", 1.0f);
        }
    }
    
    /// <summary>
    /// Charges column 1 of the current level's row, then heals; the failure path plays a sound and
    /// shows a notice instead.
    /// </summary>
    protected void TryHeal() {
        CloseActionWindow();
        if (UseMoney(prices[level][1])) {
            Heal();
        }
        else {
            SoundManager.Instance.PlaySFX("Failed");
            NotificationBox.Instance.Show("Not enough gold", 1.0f);
        }
    }
}
