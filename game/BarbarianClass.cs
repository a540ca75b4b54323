/*
 * Implements a melee unit with two stat levels and a special shockwave skill that has a 45-second
 * cooldown. Init copies the static stat table and builds per-level price, label, handler and
 * sprite rows, which the base class turns into action buttons; the fourth slot holds the skill.
 * Tapping the skill casts it through StartCastAxeBlast, which starts CountAxeBlastDelay. While
 * delayAxeBlast is set, the tap instead offers to skip the cooldown for diamonds.
 */
using System;using System.IO;using System.Collections;using System.Collections.Generic;using UnityEngine;using Facebook;
public class BarbarianClass:WarriorClass{
private const int DIAMOND_COST=1000;
internal const int PRICE=700;
public BarbarianClass(Army swordsman,Vector2 basePos,bool hasAttack):base(swordsman,basePos,hasAttack){
}
private static RuntimeAnimatorController animatorController=((RuntimeAnimatorController)(Resources.Load("Sprites/Character/Barbarian/Barbarian")));
private static readonly int specialAnim=Animator.StringToHash("SpecialAnimation");
private static readonly Vector2 COLLIDER_CENTER=new Vector2(1.050000f,0.450000f);
private static readonly Status[] STATUS;
static BarbarianClass(){
STATUS=new Status[2];
STATUS[0].baseHP=400;
STATUS[0].attackPower=70;
STATUS[0].defense=22;
STATUS[0].speed=2.8f;
STATUS[0].attackDelay=3f;
STATUS[1].baseHP=450;
STATUS[1].attackPower=80;
STATUS[1].defense=28;
STATUS[1].speed=2.8f;
STATUS[1].attackDelay=2f;
}
private static readonly int[] DELAY_SKILL=new int[]{45,45};
private bool delayAxeBlast;
private int axeBlastDelayLeft;
/// <summary>
/// Returns the level-0 stats scaled by the swordsman modifiers, for previews. HP rounds up, while
/// attack and defense truncate; with a healthMod of 1.5, 400 HP becomes 600.
/// </summary>
internal static Status BaseStatus{get{
Status s=STATUS[0];
s.baseHP=Mathf.CeilToInt(s.baseHP*SwordsmanClass.healthMod);
s.attackPower=(int)(s.attackPower*SwordsmanClass.attackMod);
s.defense=(int)(s.defense*SwordsmanClass.defenseMod);
return s;
}
}
internal override int Price{get{
return BarbarianClass.PRICE;
}
}
public override string Title{get{
// Level is zero-based, so level 0 shows "Barbarian - Lv. 1" and MaxLevel shows "MAX".
return title+" - "+((level==MaxLevel)?"MAX":("Lv. "+(level+1)));
}
protected set{base.Title=value;
}}
/// <summary>
/// This table is static and shared by every barbarian. Init rewrites the fourth entry of each row,
/// so the most recent Init sets the skill sprite for all of them.
/// </summary>
private static readonly string[][] SPRITE_NAMES=new string[][]{new string[]{"btnUpgrade","btnHealUnit","btnSales","btnSpecialBarbarian"},new string[]{"btnBuletLocked","btnHealUnit","btnSales","btnSpecialBarbarian"}};
protected override string[][] SpriteNames{get{
return SPRITE_NAMES;
}
}
protected override void Init(Army swordsman){
Title="Barbarian";
unitAnimator.runtimeAnimatorController=BarbarianClass.animatorController;
unit.GetComponent<BoxCollider2D>().center=BarbarianClass.COLLIDER_CENTER;
stat=new Status[STATUS.Length];
for(int i=0;i<stat.Length;i++){
stat[i]=STATUS[i];
}
int upgradePrice=DIAMOND_COST,retirePrice=525;
// Row 0 holds upgrade 1000, heal 500, retire 525 and skill 0. Row 1 holds -1 for the finished
// upgrade, heal 1000, retire 525 and skill 0. A negative price drops the confirm step, and a zero
// price shows no cost.
prices=new int[][]{new int[]{upgradePrice,(int)(0.5f*upgradePrice),retirePrice,0},new int[]{-1,upgradePrice,retirePrice,0}};
labelTexts=new string[][]{new string[]{"Upgrade","Heal","Retire","Shockwave"},new string[]{"Max","Heal","Retire","Shockwave"}};
handlers=new GameButton.OnActionEvent[][]{new GameButton.OnActionEvent[]{new GameButton.OnActionEvent(TryUpgradeClass),new GameButton.OnActionEvent(TryHeal),new GameButton.OnActionEvent(Retire),new GameButton.OnActionEvent(TryAxeBlast)},new GameButton.OnActionEvent[]{new GameButton.OnActionEvent(CloseActionWindow),new GameButton.OnActionEvent(TryHeal),new GameButton.OnActionEvent(Retire),new GameButton.OnActionEvent(TryAxeBlast)}};
confirmHandlers=new GameButton.OnActionEvent[][]{new GameButton.OnActionEvent[4]{new GameButton.OnActionEvent(delegate (){
Status s=stat[1];
boxClassInfo.SetInfo(s,BoxClassInfo.ClassInfo.WARRIOR);
boxClassInfo.ShowOnActionWindow();
}
),null,null,null},new GameButton.OnActionEvent[4]};
// When MaxJob equals 5, the skill slot becomes a locked button that only closes the window.
// Otherwise the slot is restored, because the shared sprite table may still hold the locked sprite
// from an earlier Init.
if(Singleton<GameManager>.Instance.MaxJob==5){
prices[0][3]=(-1);
prices[1][3]=(-1);
labelTexts[0][3]="Locked";
labelTexts[1][3]="Locked";
handlers[0][3]=new GameButton.OnActionEvent(CloseActionWindow);
handlers[1][3]=new GameButton.OnActionEvent(CloseActionWindow);
SPRITE_NAMES[0][3]="btnBuletLocked";
SPRITE_NAMES[1][3]="btnBuletLocked";
}else{
prices[0][3]=0;
prices[1][3]=0;
labelTexts[0][3]="Shockwave";
labelTexts[1][3]="Shockwave";
handlers[0][3]=new GameButton.OnActionEvent(TryAxeBlast);
handlers[1][3]=new GameButton.OnActionEvent(TryAxeBlast);
SPRITE_NAMES[0][3]="btnSpecialBarbarian";
SPRITE_NAMES[1][3]="btnSpecialBarbarian";
}}
internal override void OnTap(TouchEvent ev){
base.OnTap(ev);
// While the cooldown runs, slot 3 loses its confirm step and shows the seconds left. This keeps
// the countdown visible when the window is reopened mid-cooldown.
if(delayAxeBlast){
int index=3;
actionWindow.RemoveConfirm(4,index);
ShowDelay(index);
SetDelayText(index,axeBlastDelayLeft);
}}
private void TryAxeBlast(){
CloseActionWindow();
if(delayAxeBlast){
unit.StartCoroutine(TryBypassAxeBlastDelay());
}else{
// Stops anything the unit is running, such as an attack cycle, so it cannot overlap the cast.
unit.StopAllCoroutines();
unit.StartCoroutine(StartCastAxeBlast());
}}
private IEnumerator StartCastAxeBlast(){body.velocity=Vector2.zero;
idle=false;
attacking=false;
hasAttack=true;
// The cooldown starts as the cast begins and runs in its own coroutine, so it keeps counting after
// this one ends.
unit.StartCoroutine(CountAxeBlastDelay());
unitAnimator.Play(specialAnim);
yield return new WaitForSeconds(0.2f);
Singleton<GameManager>.Instance.OnAxeBlast();
AxeBlast axe=ParticlePoolManager.Instance.GetAxeBlast();
Vector2 pos=unit.Position;
pos.x+=1;
axe.Position=pos;
axe.gameObject.SetActive(true);
// The blast deals twice the current attack power: 140 at level 0 and 160 at level 1.
axe.SetAttr(unit,stat[level].attackPower*2,GameEnum.AttackType.SKILL_NEUTRAL,Enemy.NONE);
axe.Body.velocity=new Vector2(10f,0f);
yield return new WaitForSeconds(0.3f);
idle=true;
Idle();
// Resets the normal attack timer, so the unit waits a full attack delay after the cast.
attackDelayLeft=stat[level].attackDelay;
}
private IEnumerator CountAxeBlastDelay(){int i=3;
ShowDelay(i);
delayAxeBlast=true;
// Both levels use DELAY_SKILL[1], so the cooldown is 45 seconds either way. It ticks down one per
// second and refreshes the label on each tick.
axeBlastDelayLeft=DELAY_SKILL[1];
while(axeBlastDelayLeft>0){SetDelayText(i,axeBlastDelayLeft);
yield return new WaitForSeconds(1f);
axeBlastDelayLeft--;
}
axeBlastDelayLeft=0;
delayAxeBlast=false;
RemoveDelay(i);
}
private IEnumerator TryBypassAxeBlastDelay(){
// Outside the tutorial, the game pauses while the buy popup is open, and a successful purchase
// clears the cooldown and casts at once. Declining, and every tap during the tutorial, falls
// through to the failure sound and the delay notice.
if(!GameManager.Tutorial){
GameManager gameManager=Singleton<GameManager>.Instance;
gameManager.Pause(false);
PopupBuyMenu popupBuy=GameManager.PopupBuy;
popupBuy.OfferCast("Axe Blast",DIAMOND_COST);
while(popupBuy.Showing){
yield return null;
}
gameManager.Resume();
if(popupBuy.Success){
axeBlastDelayLeft=0;
delayAxeBlast=false;
RemoveDelay(3);
TryAxeBlast();
yield break;
}}
Singleton<SoundManager>.Instance.PlaySFX("Failed");NotificationBox.Instance.ShowSkillDelay("Axe Blast");
}
}
