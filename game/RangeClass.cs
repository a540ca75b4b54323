/*
 * Provides the base behavior for units that fight from a tower. Hit and Die do nothing here, and
 * the HP bar and window show the assigned tower's health. OnTap builds the action window and a
 * linked button ring from the subclass's per-level sprite, price, label and handler tables. It
 * locks some buttons when WaveNumber is not positive and in the special tutorial. The delay
 * helpers mirror each cooldown shown in the window onto the ring.
 */
using System;using System.IO;using System.Collections;using System.Collections.Generic;using UnityEngine;using Facebook;
public abstract class RangeClass:ArmyClass{
protected static readonly int panicAnim=Animator.StringToHash("PanicAnimation");public RangeClass(Army range,Tower t):base(range){
assignedTower=t;
}
protected abstract IEnumerator DoAttack(Enemy e);
protected ButtonRing ring;
protected Tower assignedTower;
protected override IEnumerator DoAttackCycle(Enemy e){
// attacking stays true for the whole of DoAttack, including the chant and the follow-through
// waits.
attacking=true;yield return unit.StartCoroutine(DoAttack(e));attacking=false;
}
internal override IEnumerator Hit(Unit u){yield break;
}
protected void TryUpgradeClass(){
HideAllPlayUI();
// Column 0 of the current level row is the upgrade price. The level-up text is drawn 0.2 to the
// left of the unit.
if(UseMoney(prices[level][0])){
UpgradeClass();
Vector2 textPos=unit.Position;
textPos.x-=0.2f;
ParticlePoolManager.Instance.ShowLevelUp(textPos);
}else{Singleton<SoundManager>.Instance.PlaySFX("Failed");NotificationBox.Instance.Show("Not enough gold",1f);
}}
protected void Retire(){
HideAllPlayUI();unit.Retire();
}
protected void HideButtonRing(){
if(ring!=null){ring.gameObject.SetActive(false);
}}
protected void HideAllPlayUI(){
HideButtonRing();
CloseActionWindow();
}
internal override void OnTap(TouchEvent ev){string[][] spriteNames=SpriteNames;
// The button count equals the number of sprite names for the level, so each price, label and
// handler row must be at least that long.
int n=spriteNames[level].Length;PlayUIManager pui=Singleton<PlayUIManager>.Instance;
actionWindow=pui.GetActionWindow(unit);
actionWindow.SetInfo(Title,unit.UnitName,assignedTower.Health,assignedTower.BaseHealth);
boxClassInfo=pui.GetBoxClassInfo();
GameLabelButton[] buttons=actionWindow.Show(n);
ring=pui.ShowButtonRing(n,unitTransform);
GameButton[] ringButtons=ring.GetButtons();
if(GameManager.WaveNumber>0){
for(int i=0;i<buttons.Length;i++){
string spriteStr=spriteNames[level][i];
Sprite[] sps=new Sprite[2]{pui.GetSprite(spriteStr),pui.GetSprite(spriteStr+"Selected")};
GameButton.OnActionEvent click=handlers[level][i];
GameButton.OnActionEvent confirm=confirmHandlers[level][i];
string label=labelTexts[level][i];
// A positive price is appended to the label on a second line. A zero price shows no cost, and a
// negative price removes the confirm step below.
if(prices[level][i]>0){
label=label+"\n$"+GUIManager.FormatNumber(prices[level][i]);
}
buttons[i].SetSprite(sps[0],sps[1]);
buttons[i].SetText(label);
buttons[i].SetActionListener(click,confirm);
ringButtons[i].SetSprite(sps[0],sps[1]);
ringButtons[i].SetActionListener(click);
buttons[i].SetLink(ringButtons[i]);
ringButtons[i].SetLink(buttons[i].GetButton());
if(prices[level][i]<0){
buttons[i].RemoveConfirm();
ringButtons[i].RemoveConfirm();
}}
// In the special tutorial at max level, every button except the last is locked so that it only
// hides the UI.
if(GameManager.Tutorial&&Singleton<TutorialScene>.Instance.IsTutorialSpecial){
Sprite spMaxButton=pui.GetSprite("btnBuletLocked");
Sprite spMaxSelected=pui.GetSprite("btnBuletLockedSelected");
if(level==MaxLevel){
for(int i=0,T=buttons.Length-1;i<T;i++){
string label="Locked";
buttons[i].SetSprite(spMaxButton,spMaxSelected);
buttons[i].SetText(label);
buttons[i].SetActionListener(new GameButton.OnActionEvent(HideAllPlayUI),null);
ringButtons[i].SetSprite(spMaxButton,spMaxSelected);
ringButtons[i].SetActionListener(new GameButton.OnActionEvent(HideAllPlayUI));
buttons[i].SetLink(null);
ringButtons[i].SetLink(null);
buttons[i].RemoveConfirm();
ringButtons[i].RemoveConfirm();
}}}
}else{Sprite spMaxButton=pui.GetSprite("btnBuletLocked");
Sprite spMaxSelected=pui.GetSprite("btnBuletLockedSelected");
for(int i=0;i<buttons.Length;i++){
string label=labelTexts[level][i];
if(label.Equals("Heal")||prices[level][i]==0){
string lockedLabel="Locked";
buttons[i].SetText(lockedLabel);
buttons[i].SetSprite(spMaxButton,spMaxSelected);
ringButtons[i].SetSprite(spMaxButton,spMaxSelected);
buttons[i].SetActionListener(new GameButton.OnActionEvent(HideAllPlayUI),null);
ringButtons[i].SetActionListener(new GameButton.OnActionEvent(HideAllPlayUI));
buttons[i].SetLink(null);
ringButtons[i].SetLink(null);
buttons[i].RemoveConfirm();
ringButtons[i].RemoveConfirm();
}else{string spriteStr=spriteNames[level][i];
Sprite[] sps=new Sprite[2]{pui.GetSprite(spriteStr),pui.GetSprite(spriteStr+"Selected")};
GameButton.OnActionEvent click=handlers[level][i];
GameButton.OnActionEvent confirm=confirmHandlers[level][i];
if(prices[level][i]>0){
label=label+"\n$"+GUIManager.FormatNumber(prices[level][i]);
}
buttons[i].SetText(label);
buttons[i].SetSprite(sps[0],sps[1]);
ringButtons[i].SetSprite(sps[0],sps[1]);
buttons[i].SetActionListener(click,confirm);
ringButtons[i].SetActionListener(click);
buttons[i].SetLink(ringButtons[i]);
ringButtons[i].SetLink(buttons[i].GetButton());
if(prices[level][i]<0){
buttons[i].RemoveConfirm();
ringButtons[i].RemoveConfirm();
}}
}}
// With tap-to-confirm off, every button acts on the first tap, overriding the confirm handlers set
// above.
if(!GameSettings.TapToConfirm){
for(int p=0;p<buttons.Length;p++){
buttons[p].RemoveConfirm();ringButtons[p].RemoveConfirm();
}}
}
protected override IEnumerator Die(){yield break;
}
/// <summary>
/// When the base reports that UI was removed, the ring's delay buttons are cleared and the
/// reference is dropped, so HideButtonRing skips it afterwards.
/// </summary>
internal override bool RemoveUIControl(){bool has=base.RemoveUIControl();
if(has){
ring.RemoveDelayButtons();
ring=null;
}
return (has);
}
/// <summary>
/// Each delay helper forwards to the ring only when the base call returns true.
/// </summary>
protected override bool ShowDelay(int i){bool has=base.ShowDelay(i);
if(has){
ring.SetDelayButton(i);
}
return (has);
}
protected override bool RemoveDelay(int i){bool has=base.RemoveDelay(i);
if(has){
ring.RemoveDelayButton(i);
// Puts the confirm step back on the ring button once its cooldown display is gone, if taps confirm.
if(GameSettings.TapToConfirm) ring.SetConfirm(i);
}
return (has);
}
protected override bool SetDelayText(int i,int d){bool has=base.SetDelayText(i,d);
if(has){
ring.SetDelayText(i,d);
}
return (has);
}
/// <summary>
/// Range units show the tower's HP bar rather than their own.
/// </summary>
internal override void ShowHPBar(bool show){
if(assignedTower!=null){
assignedTower.ShowHPBar(show);
}}
internal override void UpdateWindow(){
if(ActionWindowShown){
actionWindow.SetInfoHP(assignedTower.Health,assignedTower.BaseHealth);
}}
}
