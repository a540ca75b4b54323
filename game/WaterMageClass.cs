/*
 * Implements the water branch of the mage. It reuses MageClass casting but supplies its own stats,
 * projectile prefab, attack sound and button tables, and it adds healing and an upgrade to
 * IceWizardClass. Because the MageClass constructor still runs, attackMod scaling, the meditation
 * cut and the wizard academy discount apply to these tables too.
 */
using System;using System.IO;using System.Collections;using System.Collections.Generic;using UnityEngine;using Facebook;
public class WaterMageClass:MageClass{
/// <summary>
/// Hides MageClass.PRICE, so Price reports 550.
/// </summary>
internal new const int PRICE=550;public WaterMageClass(Army mage,Tower t):base(mage,t){
}
private static RuntimeAnimatorController animatorController=((RuntimeAnimatorController)(Resources.Load("Sprites/Character/WaterMage/WaterMage")));
private static readonly Status[] STATUS;
static WaterMageClass(){
STATUS=new Status[2];
STATUS[0].baseHP=175;
STATUS[0].attackPower=50;
STATUS[0].defense=6;
STATUS[0].attackDelay=1f;
STATUS[0].element=GameEnum.AttackType.WATER;
STATUS[1].baseHP=200;
STATUS[1].attackPower=60;
STATUS[1].defense=7;
STATUS[1].attackDelay=1f;
STATUS[1].element=GameEnum.AttackType.WATER;
}
/// <summary>
/// Both entries are zero, so the chant before each shot takes no time.
/// </summary>
private static readonly float[] CAST_TIME=new float[2];
internal static Status BaseStatus{get{
Status s=STATUS[0];
s.attackPower=(int)(s.attackPower*attackMod);
return s;
}}
internal override int Price{get{
return WaterMageClass.PRICE;
}
}
private static readonly string[][] SPRITE_NAMES=new string[][]{new string[]{"btnUpgrade","btnHealUnit","btnSales"},new string[]{"btnIceMage","btnHealUnit","btnSales"}};
protected override string[][] SpriteNames{get{
return SPRITE_NAMES;
}
}
protected override void Init(Army mage){
magicAttackSFX="WaterAttack";
Title="Water Mage";
level=0;
stat=new Status[STATUS.Length];
for(int i=0;i<stat.Length;i++){
stat[i]=STATUS[i];
}
castTime=(float[])CAST_TIME.Clone();
unitAnimator.runtimeAnimatorController=animatorController;
int upgradePrice=350,retirePrice=412;
// Level 0 offers upgrade 350, heal 175 and retire 412. Level 1 offers Ice Mage 1250, heal 350 and
// retire 412.
prices=new int[][]{new int[]{upgradePrice,(int)(0.5f*upgradePrice),retirePrice},new int[]{1250,upgradePrice,retirePrice}};
labelTexts=new string[][]{new string[]{"Upgrade","Heal","Retire"},new string[]{"Ice Mage","Heal","Retire"}};
handlers=new GameButton.OnActionEvent[][]{new GameButton.OnActionEvent[]{new GameButton.OnActionEvent(TryUpgradeClass),new GameButton.OnActionEvent(TryHeal),new GameButton.OnActionEvent(Retire)},new GameButton.OnActionEvent[]{new GameButton.OnActionEvent(TryUpgradeIceWizard),new GameButton.OnActionEvent(TryHeal),new GameButton.OnActionEvent(Retire)}};
confirmHandlers=new GameButton.OnActionEvent[][]{new GameButton.OnActionEvent[3]{new GameButton.OnActionEvent(delegate (){
Status s=stat[1];
boxClassInfo.SetInfo(s,BoxClassInfo.ClassInfo.OTHER);
boxClassInfo.ShowOnActionWindow();
}
),null,null},new GameButton.OnActionEvent[3]{new GameButton.OnActionEvent(delegate (){
Status s=IceWizardClass.BaseStatus;
boxClassInfo.SetInfo(s,BoxClassInfo.ClassInfo.OTHER);
boxClassInfo.ShowOnActionWindow();
}
),null,null}};
// When MaxJob equals 4, the Ice Mage change is locked. The else branch restores it in the shared
// sprite table.
if(Singleton<GameManager>.Instance.MaxJob==4){
prices[1][0]=(-1);
labelTexts[1][0]="Max";
handlers[1][0]=new GameButton.OnActionEvent(HideAllPlayUI);
SPRITE_NAMES[1][0]="btnBuletLocked";
}else{
prices[1][0]=1250;
labelTexts[1][0]="Ice Mage";
handlers[1][0]=new GameButton.OnActionEvent(TryUpgradeIceWizard);
SPRITE_NAMES[1][0]="btnIceMage";
}}
protected override GameObject CreateMagicAttackParticle(){
return (GameObject)(UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Particles/Character/WaterMageAttack")));
}
private void TryUpgradeIceWizard(){
HideAllPlayUI();
// Priced from the MaxLevel row like the other class changes; on success, it records army 8 as
// hired.
if(UseMoney(prices[MaxLevel][0])){
unit.StopAllCoroutines();IceWizardClass iceWizard=new IceWizardClass(unit,assignedTower);
unit.NotifyClassChanged(iceWizard);
Destroy();
PersonalManager p=PersonalManager.Instance;
if(!p.IsArmyHired(8)){
p.SetArmyHired(8);
}
}else{Singleton<SoundManager>.Instance.PlaySFX("Failed");NotificationBox.Instance.Show("Not enough gold",1f);
}}
protected void TryHeal(){
HideAllPlayUI();
// Heal costs column 1 of the current level row: 175 at level 0 and 350 at level 1.
if(UseMoney(prices[level][1])){
Heal();
}else{Singleton<SoundManager>.Instance.PlaySFX("Failed");NotificationBox.Instance.Show("Not enough gold",1f);
}}
}
