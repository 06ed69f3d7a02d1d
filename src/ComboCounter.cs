/*
 * Counts consecutive hits and raises a rage state at 5, 10 and 15 hits. Each hit refreshes the
 * timeout, updates the highest-combo statistic and shows the GUI counter. Update ends the combo
 * once no hit arrives within the current window, converting the count into combo points.
 */
using UnityEngine;
using System.Collections;

public class ComboCounter : MonoBehaviour {

	const int combosRage = 5;
	const int combosBerserk = 10;
	const int combosRampage = 15;
	
	MonoHolder monoholder;
	
	int curCombo;
	float lastHitTime;
	/// <summary>
	/// The window changes only when the state changes. It stays at 3 seconds until the state first
	/// falls back to NONE, after which it is 4.
	/// </summary>
	float maxComboInterruptTime = 3; //max time between 2 hits in seconds
	bool isInCombo;
	
	bool triggerRageAni;
	
	public enum ComboState{
		NONE,
		AGGRESSIVE,
		RAGE, 
		BERSERK,
		RAMPAGE
	}
	
	ComboState currentComboState;
	
	void Start () {
		monoholder = GetComponent<MonoHolder>();
	}
	
	void SetCurrentComboState(){
		ComboState lastCombo = currentComboState;
		
		if(curCombo >= combosRampage){
			currentComboState = ComboState.RAMPAGE;
		}else if(curCombo >= combosBerserk){
			currentComboState = ComboState.BERSERK;
		}else if(curCombo >= combosRage){
			currentComboState = ComboState.RAGE;
		}else{
			currentComboState = ComboState.NONE;
		}
		
		if(lastCombo != currentComboState){
			//cooldown based on new combo state
			switch(currentComboState){
				case ComboState.RAGE:
					maxComboInterruptTime = 5;
					break;
				case ComboState.BERSERK:
					maxComboInterruptTime = 6;
					break;
				case ComboState.RAMPAGE:
					maxComboInterruptTime = 7;
					// The rage sound plays each time the state newly reaches RAMPAGE.
					StartCoroutine(PlayRampageFX());
					break;
				case ComboState.NONE:
					maxComboInterruptTime = 4;
					break;
			}
		}
	}
	
	IEnumerator PlayRampageFX(){
		SoundManager.Instance.PlayClip(SoundEffectClip.PLAYER_RAGE, 1);
		yield return new WaitForSeconds(0.1f);
	}
	
	public void IncreaseCombo(){
		IncreaseCombo(1);
	}
	
	public void IncreaseCombo(int amount){
		Main.AchievementManager.AddValue("comboCount", amount);
		
		curCombo += amount;
		lastHitTime = Time.time;
		isInCombo = true;
		if(curCombo > Game.Statistic.highestCombo){
			Game.Statistic.highestCombo = curCombo;
		}
		SetCurrentComboState();
		
		Game.IngameGui.ShowComboCounter(curCombo, currentComboState != ComboState.NONE, GetRageText(), maxComboInterruptTime);
	}
	
	public void interruptCombo(bool timeout=false){
		//should not be interrupted by getting a hit
		if(timeout == false && currentComboState != ComboState.NONE)
			return;
		
		Main.AchievementManager.Combo_Interrupted();
		
		// Example: 9 hits give 9^1.5 = 27 points; 10 hits give 31.62, truncated to 31.
		int addComboPoints = (int)Mathf.Pow(curCombo, 1.5f);
		Game.Statistic.comboPoints += addComboPoints;
		
		isInCombo = false;
		curCombo = 0;
		SetCurrentComboState();
		
		Game.IngameGui.HideComboCounter();
	}
	
	public float GetRageMultiplier(){
		return 1;
	}
	
	public float GetRageBloodChance(){
		float[] chanceList = {0f,0.1f,0.2f,0.4f,1f};
		// The enum ordinal indexes the table, so NONE gives 0 and RAMPAGE gives 1.
		return chanceList[(int)currentComboState];
	}
	
	public bool RampageActive{
		get{
			return currentComboState == ComboState.RAMPAGE;
		}
	}
	
	public string GetRageText(){
		if(currentComboState != ComboState.NONE){
			Main.XPath.Reset();
			Main.XPath.GoToNext("ingameGui", "ragemodes");
			// The language key is the lowercased state name, for example "rage", read under
			// ingameGui/ragemodes.
			return Main.XPath.GetLang(currentComboState.ToString().ToLower());
		}else{
			return string.Empty;
		}
	}
	
	void ShowComboStateNotification(){
		Main.XPath.Reset();
		Main.XPath.GoToNext("ingameGui", "ragemodes");
		string result = Main.XPath.GetLang(currentComboState.ToString().ToLower()+"Notification");
		Debug.Log("TODO combo Notification!");
	}
	
	void Update () {
		// Example: a last hit at 10s with a 5s window ends the combo on the first frame after 15s
		// of game time.
		if(isInCombo && (Time.time - maxComboInterruptTime > lastHitTime)){
			interruptCombo(true);
		}
	}
	
	public bool ShouldTriggerRampage{
		get{
			return triggerRageAni;
		}
	}
	
	public void TriggerRampage(){
		triggerRageAni = false;
	}
}
