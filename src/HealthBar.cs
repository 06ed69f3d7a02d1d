/*
 * Displays the current target's life fill, portrait and buff icons, and flashes hit outlines on
 * demand. Assigning CurTarget redraws all three parts, Update keeps the fill current every frame,
 * and buffChanged rebuilds the icons when the target's buffs change.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealthBar : MonoBehaviour {
	
	public UIFilledSprite bar;
	public UISprite portraitSprite;
	public HitOutline hitOutline;
	public HitOutline hitBox;
	public Transform buffDisplay;
	
	private ButtonHandler buttonHandler;
	private Attackable curTarget = null;
	
	private List<UISprite> buffIcons;
	private float buffIconDistance = 30;
	
	void Awake(){
		buffIcons = new List<UISprite>();
		// The buff display object stays inactive and serves only as the position anchor for the
		// icons created beside it.
		NGUITools.SetActive(buffDisplay.gameObject, false);
	}	

	void Update(){
		actHealthBar();
	}
	
	public HealthBarManager Manager{
		get {return GetComponent<HealthBarManager>();}
	}
	
	/// <summary>
	/// Setting the target reaches actPortrait and actBuffs, which read it without a null check, so
	/// assignments need a non-null target.
	/// </summary>
	public Attackable CurTarget{
		get {return curTarget;}
		set {
			curTarget = value;
			actHealthBar(); 
			actPortrait();
			actBuffs();
		}
	}
	
	public void actHealthBar(){
		if(curTarget != null){
			bar.fillAmount = curTarget.CurLife / curTarget.MaxLife;
		}
	}
	
	public void actPortrait(){
		SpritePicker pick = curTarget.icon;
		if(pick == null){
			Debug.LogWarning("no SpritePicker on " + curTarget);
			return;
		}
		
		changePortrait(pick.spriteName);
	}
	
	public void changePortrait(string name){
		portraitSprite.spriteName = name;	
	}
	
	public UISprite AddBuffIcon(UIAtlas atlas, string name){
		// Icons are created under buffDisplay's parent so they sit beside the inactive anchor.
		UISprite sprite = NGUITools.AddSprite(buffDisplay.transform.parent.gameObject, atlas, name);
		buffIcons.Add(sprite);
		
		actBuffIconPositions();
		return sprite;
	}
	
	public void RemoveBuffIcon(UISprite sprite){
		
		buffIcons.Remove(sprite);
		
		actBuffIconPositions();	
	}
	
	private void KillAllBuffIcons(){
		foreach(UISprite sprite in buffIcons){
			Destroy(sprite.gameObject);
		}
		buffIcons.Clear();
	}
	

	/// <summary>
	/// Lays icons out in a row from the anchor's position, 30 units apart: the third icon sits 60
	/// units to the right.
	/// </summary>
	private void actBuffIconPositions(){
		for(int i=0; i<buffIcons.Count; i++){
			Vector3 pos = buffDisplay.transform.localPosition;
			pos.x += i * buffIconDistance;
			buffIcons[i].transform.localPosition = pos;
			buffIcons[i].MakePixelPerfect();
		}
	}

	/// <summary>
	/// Rebuilds from scratch: all old icons are destroyed, then one is added for each active buff
	/// with a non-empty icon name.
	/// </summary>
	public void actBuffs(){
		KillAllBuffIcons();
		
		BuffableObject buffable = curTarget.GetComponent<BuffableObject>();
		
		if(buffable != null){
			foreach(Buff buff in buffable.ActiveBuffs){
				if(buff.IconName != string.Empty){
					AddBuffIcon(buff.IconAtlas, buff.IconName);
				}
			}
		}
	}
	
	/// <summary>
	/// Buff changes on other objects are ignored; only the displayed target's own changes trigger a
	/// rebuild.
	/// </summary>
	public void buffChanged(BuffableObject buffable){
		if(curTarget != null && buffable.gameObject == curTarget.gameObject){
			actBuffs();	
		}
	}

	public void glowHitOutline (){
		NGUITools.SetActive(hitOutline.gameObject, true);
		hitOutline.hit();
		NGUITools.SetActive(hitBox.gameObject, true);
		hitBox.hit();
	}

}
