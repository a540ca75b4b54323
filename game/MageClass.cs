/*
 * Implements the basic spell-casting tower unit and the casting logic that its fire and water
 * subclasses reuse. The constructor builds two pooled projectiles through the overridable
 * CreateMagicAttackParticle. It then adjusts the stat, cast-time and price tables, which must
 * already be filled when the base constructor returns, using static flags set through the
 * AttackMod, Meditation, WizardAcademy and SlowCurse setters. DoAttack chants for the level's cast
 * time and then launches whichever projectile is free. The two upgrade handlers replace this class
 * on the same unit and tower.
 */
using System;using System.IO;using System.Collections;using System.Collections.Generic;using UnityEngine;using Facebook;
public class MageClass:RangeClass{
internal const int PRICE=300;
protected const int SLOW_CHANCE=25;public MageClass(Army mage,Tower t):base(mage,t){
InitMagicAttack();
// Scales each level's attack by the static modifier; with an attackMod of 1.5, the level-0 attack
// of 30 becomes 45. Subclass constructors pass through here too, so their stats are scaled the
// same way.
for(int i=0;i<stat.Length;i++){
stat[i].attackPower=(int)(attackMod*stat[i].attackPower);
}
// Meditation cuts each cast time by one second, so 3 becomes 2.
if(meditation){
for(int i=0;i<castTime.Length;i++){
castTime[i]--;
}
}
// Wizard academy cuts every price by 10 percent, truncating; 225 becomes 202 and 550 becomes 495.
if(wizardAcademy){
for(int i=0;i<prices.Length;i++){
for(int j=0;j<prices[i].Length;j++){
prices[i][j]=(int)(prices[i][j]*0.9f);
}
}
}
}
protected static readonly int chantAnim=Animator.StringToHash("ChantAnimation");
private static RuntimeAnimatorController animatorController=((RuntimeAnimatorController)(Resources.Load("Sprites/Character/Mage/Mage")));
protected GameObject[] magicAttackObject;
protected Transform[] magicAttackTransform;
protected Rigidbody2D[] magicAttackBody;
protected MagicAttack[] magicAttack;
private static readonly Status[] STATUS;
static MageClass(){
STATUS=new Status[2];
STATUS[0].baseHP=100;
STATUS[0].attackPower=30;
STATUS[0].defense=5;
STATUS[0].attackDelay=1f;
STATUS[0].element=GameEnum.AttackType.DARK;
STATUS[1].baseHP=120;
STATUS[1].attackPower=40;
STATUS[1].defense=5;
STATUS[1].attackDelay=1f;
STATUS[1].element=GameEnum.AttackType.DARK;
}
private static readonly float[] CAST_TIME=new float[]{3.000000f,3.000000f};
/// <summary>
/// Holds a per-instance copy of the cast-time table, indexed by level, so the constructor's
/// meditation cut leaves the static table unchanged.
/// </summary>
protected float[] castTime;
protected static float attackMod=1.000000f;
protected static bool meditation;
protected static bool wizardAcademy;
protected static bool slowCurse;
protected string magicAttackSFX=string.Empty;
internal override int Price{get{
return MageClass.PRICE;
}
}
internal static Status BaseStatus{get{
Status s=STATUS[0];
s.attackPower=(int)(s.attackPower*attackMod);
return s;
}
}
/// <summary>
/// Negative values clamp to zero. The modifier is read only at construction and by BaseStatus, so
/// changing it does not rescale mages that already exist.
/// </summary>
internal static float AttackMod{set{
if(value<0f){
attackMod=0.000000f;
}else{
attackMod=value;
}
}
}
internal static bool Meditation{set{
meditation=value;
}
}
internal static bool WizardAcademy{set{
wizardAcademy=value;
}
}
internal static bool SlowCurse{set{
slowCurse=value;
}
}
private static bool spriteNameInit=false;
/// <summary>
/// This table is static and shared. Init rewrites the first two entries of row 1 depending on
/// MaxJob.
/// </summary>
private static readonly string[][] SPRITE_NAMES=new string[][]{new string[]{"btnUpgrade","btnSales"},new string[]{"btnFireMage","btnWaterMage","btnSales"}};
protected override string[][] SpriteNames{get{
return SPRITE_NAMES;
}
}
protected override void Init(Army mage){
magicAttackSFX=string.Empty;
Title="Mage";
level=0;
stat=new Status[MageClass.STATUS.Length];
for(int i=0;i<stat.Length;i++){
stat[i]=MageClass.STATUS[i];
}
castTime=(float[])MageClass.CAST_TIME.Clone();
unitAnimator.runtimeAnimatorController=MageClass.animatorController;
int upgradePrice=200,retirePrice=225;
// Level 0 offers upgrade 200 and retire 225. Level 1 offers the two class changes at 550 each,
// plus retire 225.
prices=new int[][]{new int[]{upgradePrice,retirePrice},new int[]{550,550,retirePrice}};
labelTexts=new string[][]{new string[]{"Upgrade","Retire"},new string[]{"Fire Mage","Water Mage","Retire"}};
handlers=new GameButton.OnActionEvent[][]{new GameButton.OnActionEvent[]{new GameButton.OnActionEvent(TryUpgradeClass),new GameButton.OnActionEvent(Retire)},new GameButton.OnActionEvent[]{new GameButton.OnActionEvent(TryUpgradeFireMage),new GameButton.OnActionEvent(TryUpgradeWaterMage),new GameButton.OnActionEvent(Retire)}};
// The confirm steps preview stats: the upgrade shows this class's level-1 stats, and each class
// change shows the level-0 stats of the chosen subclass.
confirmHandlers=new GameButton.OnActionEvent[][]{new GameButton.OnActionEvent[2]{new GameButton.OnActionEvent(delegate (){
Status s=stat[1];
boxClassInfo.SetInfo(s,BoxClassInfo.ClassInfo.OTHER);
boxClassInfo.ShowOnActionWindow();
}
),null},new GameButton.OnActionEvent[3]{new GameButton.OnActionEvent(delegate (){
Status s=FireMageClass.BaseStatus;
boxClassInfo.SetInfo(s,BoxClassInfo.ClassInfo.OTHER);
boxClassInfo.ShowOnActionWindow();
}
),new GameButton.OnActionEvent(delegate (){
Status s=WaterMageClass.BaseStatus;
boxClassInfo.SetInfo(s,BoxClassInfo.ClassInfo.OTHER);
boxClassInfo.ShowOnActionWindow();
}
),null}};
// When MaxJob equals 2, both class changes become locked buttons priced -1 that only hide the UI.
// The else branch restores them, because the sprite table is shared.
if(Singleton<GameManager>.Instance.MaxJob==2){
prices[1][0]=(-1);
prices[1][1]=(-1);
labelTexts[1][0]="Max";
labelTexts[1][1]="Max";
handlers[1][0]=new GameButton.OnActionEvent(HideAllPlayUI);
handlers[1][1]=new GameButton.OnActionEvent(HideAllPlayUI);
SPRITE_NAMES[1][0]="btnBuletLocked";
SPRITE_NAMES[1][1]="btnBuletLocked";
}else{
prices[1][0]=550;
prices[1][1]=550;
labelTexts[1][0]="Fire Mage";
labelTexts[1][1]="Water Mage";
handlers[1][0]=new GameButton.OnActionEvent(TryUpgradeFireMage);
handlers[1][1]=new GameButton.OnActionEvent(TryUpgradeWaterMage);
SPRITE_NAMES[1][0]="btnFireMage";
SPRITE_NAMES[1][1]="btnWaterMage";
}}
/// <summary>
/// Two projectile slots let a new cast begin while the previous shot is still active. Each slot
/// caches its transform, body and MagicAttack, so DoAttack needs no component lookups.
/// </summary>
protected void InitMagicAttack(){magicAttackObject=new GameObject[2];
magicAttackTransform=new Transform[2];
magicAttackBody=new Rigidbody2D[2];
magicAttack=new MagicAttack[2];
magicAttackObject[0]=CreateMagicAttackParticle();
magicAttackTransform[0]=magicAttackObject[0].GetComponent<Transform>();
magicAttackBody[0]=magicAttackObject[0].GetComponent<Rigidbody2D>();
magicAttack[0]=magicAttackObject[0].GetComponent<MagicAttack>();
magicAttackObject[0].SetActive(false);
magicAttackObject[1]=CreateMagicAttackParticle();
magicAttackTransform[1]=magicAttackObject[1].GetComponent<Transform>();
magicAttackBody[1]=magicAttackObject[1].GetComponent<Rigidbody2D>();
magicAttack[1]=magicAttackObject[1].GetComponent<MagicAttack>();
magicAttackObject[1].SetActive(false);
}
/// <summary>
/// Prefers an enemy from GetRowEnemy. Failing that, a boss is targeted when the unit's row lies
/// between boss.Row and boss.Row+1, or boss.Row+3 for an EvilKing. For example, with an EvilKing on
/// row 2, units on rows 2 through 5 target it.
/// </summary>
protected override Enemy GetTarget(){List<Enemy> enemies=GameManager.GetEnemies();Enemy target=GetRowEnemy(enemies);
if(target==null){Boss boss=GameManager.Boss;
if(boss!=null){int firstRow=boss.Row,lastRow=boss.Row;
if(boss is EvilKing){lastRow+=3;
}else{lastRow++;
}int row=unit.Row;
if(row==firstRow||(row>firstRow&&row<=lastRow)){target=boss;
}}}
return (target);
}
protected override IEnumerator DoAttack(Enemy e){GameObject magicObject=null;Transform magicTransform=null;Rigidbody2D magicBody=null;MagicAttack magic=null;
// Uses slot 1 only while slot 0 is still active; otherwise it uses slot 0.
if(magicAttackObject[0].activeSelf){magicObject=magicAttackObject[1];
magicTransform=magicAttackTransform[1];
magicBody=magicAttackBody[1];
magic=magicAttack[1];
}else{magicObject=magicAttackObject[0];
magicTransform=magicAttackTransform[0];
magicBody=magicAttackBody[0];
magic=magicAttack[0];
}
PlayChant();
yield return new WaitForSeconds(castTime[level]);
// If the target is gone after the chant, nothing is fired and the unit simply returns to idle.
if(e!=null){Vector2 magicPos=unitTransform.position;
magicPos.x+=0.500000f;
magicPos.y+=0.350000f;
magicTransform.position=magicPos;
Singleton<SoundManager>.Instance.PlaySFX(magicAttackSFX);
PlayAttack();
yield return new WaitForSeconds(0.2f);
magicObject.SetActive(true);
// The projectile starts 0.5 right and 0.35 up from the unit, appears 0.2 seconds into the attack
// animation and flies right at 6 units per second.
magicBody.velocity=(new Vector2(6f,0f));
int r;
int ailment=Enemy.NONE;
// The integer form of Random.Range excludes its upper bound, so r runs from 0 to 99. Values 0
// through 24 give exactly a 25 percent slow chance.
if(slowCurse){r=UnityEngine.Random.Range(0,100);
if(r<SLOW_CHANCE){ailment=Enemy.SLOW;
}}
magic.SetAttr(unit,stat[level].attackPower,stat[level].element,ailment);
yield return new WaitForSeconds(0.3f);
}
Idle();
}
protected virtual GameObject CreateMagicAttackParticle(){
return ((GameObject)(UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Particles/Character/MageAttack"))));
}
protected void PlayChant(){
unitAnimator.Play(chantAnim);
}
private void TryUpgradeFireMage(){
HideAllPlayUI();
// Class changes are offered only on the last level, so the price comes from the MaxLevel row. On
// success, the old class stops the unit's coroutines, hands the unit to the new class, destroys
// its own projectiles and records army 7 as hired if it is not already.
if(UseMoney(prices[MaxLevel][0])){
unit.StopAllCoroutines();FireMageClass fireMage=new FireMageClass(unit,assignedTower);
unit.NotifyClassChanged(fireMage);
Destroy();
PersonalManager p=PersonalManager.Instance;
if(!p.IsArmyHired(7)){
p.SetArmyHired(7);
}
}else{Singleton<SoundManager>.Instance.PlaySFX("Failed");NotificationBox.Instance.Show("Not enough gold",1f);
}}
private void TryUpgradeWaterMage(){
HideAllPlayUI();
if(UseMoney(prices[MaxLevel][1])){
unit.StopAllCoroutines();WaterMageClass waterMage=new WaterMageClass(unit,assignedTower);
unit.NotifyClassChanged(waterMage);
Destroy();
PersonalManager p=PersonalManager.Instance;
if(!p.IsArmyHired(6)){
p.SetArmyHired(6);
}
}else{Singleton<SoundManager>.Instance.PlaySFX("Failed");NotificationBox.Instance.Show("Not enough gold",1f);
}}
/// <summary>
/// Frees both pooled projectiles; this runs when the class is replaced.
/// </summary>
internal override void Destroy(){
for(int i=0;i<magicAttackObject.Length;i++){
UnityEngine.Object.Destroy(magicAttackObject[i]);
}
}
}
