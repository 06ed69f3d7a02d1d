/*
 * Drives keyboard and gamepad navigation over a grid of up to four columns of ButtonHandlers and
 * moves two highlight sprites onto whichever button has focus. Awake makes sure an
 * InControlManager exists and applies a stick threshold to every device; Start either hides all
 * child sprites and disables itself when controllers are off, or builds the grid and focuses the
 * preset button. Each Update reads InControl's active device plus Unity's named input axes, and
 * turns the result into a scroll, a focus move or a Press call on the focused button. Focus moves
 * use either wrap-around grid stepping or a nearest-by-distance search, and both end in SetFocus.
 * LateUpdate keeps the highlights on their targets while hasFocus is set.
 */
using UnityEngine;
using System;
using InControl;

public class ButtonManager : MonoBehaviour {
	/// <summary>
	/// A stick direction counts as pressed only past 0.7 deflection, so small drifts do not step
	/// the focus.
	/// </summary>
	private const float GAMEPAD_THRESHOLD = 0.7f;
	
	public ButtonHandler currentButton;
	
	public ButtonHandler[] buttonCol1;
	public ButtonHandler[] buttonCol2;
	public ButtonHandler[] buttonCol3;
	public ButtonHandler[] buttonCol4;
	
	public UISprite buttonHiLite;
	public UISlicedSprite frameHiLite;
	public bool cycleX;
	public bool cycleY;
	
	InControlManager inControl;
	ButtonHandler previousButton;
	/// <summary>
	/// Jagged grid: the first index is the column (x) and the second the row (y). Empty columns are
	/// skipped, so indexes are compacted; with buttonCol2 empty, buttonCol3 becomes column 1.
	/// </summary>
	ButtonHandler[][] buttonList;
	
	bool hasFocus;
	Transform targetTransform, hiliteTransform;
	Transform targetFrameTransform, frameTransform;
	
	public bool scollY;
	public UIDraggablePanel scrollPanel;
	
	void Awake() {
		hiliteTransform = buttonHiLite.transform;
		frameTransform = frameHiLite.transform;
		
		inControl = FindObjectOfType<InControlManager>();
		// Reuses an existing InControlManager, or creates one so InputManager has devices to
		// report.
		if(inControl == null) inControl = new GameObject("InControlManager").AddComponent<InControlManager>();
		
		// The event is static, so OnDestroy removes this handler again.
		InputManager.OnDeviceAttached += InputManager_OnDeviceAttached;
		
		var devices = InputManager.Devices;
		foreach(var device in devices) {
			if(device.LeftStick != null)
				device.LeftStick.StateThreshold = GAMEPAD_THRESHOLD;
		}
	}
	
	void OnDestroy(){
		InputManager.OnDeviceAttached -= InputManager_OnDeviceAttached;
	}
	
	// Use this for initialization
	void Start () {
		// Disabling the component also stops Update and LateUpdate, so no input is read.
		if(Options.UseController == false){
			//disable all sprites, no mouse detected
			UISprite[] sprites = GetComponentsInChildren<UISprite>();
			foreach(UISprite sprite in sprites)
				sprite.enabled = false;
			//set inactive
			this.enabled = false;
		}else{
			BuildButtonList();
			//focus first item of list
			if(currentButton != null)
				SetFocus();
		}
	}
	
	void Update(){
		InputDevice device = InputManager.ActiveDevice;
		
		//Movement
		if(scollY){
			if (device.Direction.Up.WasPressed) {
				scrollPanel.Scroll(1);
			} else if (device.Direction.Down.WasPressed) {
				scrollPanel.Scroll(-1);
			}
			else if (Input.GetButtonDown("VerticalKeys")) {
				// Keys scroll by twice the raw axis, so ±2 against ±1 from the pad.
				scrollPanel.Scroll(Input.GetAxisRaw ("VerticalKeys")*2);
			}
		}else{
			if (device.Direction.Up.WasPressed) {
				// Up steps toward lower row indexes, down toward higher ones.
				MoveFocus(new Vector2(0, -1));
			} else if (device.Direction.Down.WasPressed) {
				MoveFocus(new Vector2(0, 1));
			}
			else if (Input.GetButtonDown("VerticalKeys")) {
				// A negative raw axis (down) becomes +1, matching the pad mapping above.
				MoveFocus(new Vector2(0, Input.GetAxisRaw ("VerticalKeys") < 0 ? 1 : -1));
			}
		}
		if (device.Direction.Left.WasPressed) {
			MoveFocus(new Vector2(-1, 0));
		} else if (device.Direction.Right.WasPressed) {
			MoveFocus(new Vector2(1, 0));
		}
		else if (Input.GetButtonDown("HorizontalKeys")) {
			MoveFocus(new Vector2(Input.GetAxisRaw ("HorizontalKeys") < 0 ? -1 : 1, 0));
		}
		
		//Action
		if (device.Action1.WasPressed || Input.GetButtonDown("Submit")) {
			ActivateButton(0);
		} else if (device.Action2.WasPressed) {
			ActivateButton(1);
		} else if (device.Action3.WasPressed) {
			ActivateButton(2);
		} else if (device.Action4.WasPressed) {
			ActivateButton(3);
		}
	}
	
	void LateUpdate(){
		//Follow animated Hilite
		if(hasFocus){
			UpdatePosition();
		}
	}
	
	public void BuildButtonList(){
		//build buttonList
		int n = 0;
		if(buttonCol1.Length > 0) 
			n++;
		if(buttonCol2.Length > 0)
			n++;
		if(buttonCol3.Length > 0)
			n++;
		if(buttonCol4.Length > 0)
			n++;
		
		buttonList = new ButtonHandler[n][];
		
		n = 0;
		//set up columns
		if(buttonCol1.Length > 0){
			buttonList[n] = buttonCol1;
			n++;
		}
		if(buttonCol2.Length > 0){
			buttonList[n] = buttonCol2;
			n++;
		}
		if(buttonCol3.Length > 0){
			buttonList[n] = buttonCol3;
			n++;
		}
		if(buttonCol4.Length > 0){
			buttonList[n] = buttonCol4;
			n++;
		}
	}
	
	void MoveFocus(Vector2 dir){
		//on the Array the first dimension is teh x-Axis!
		if(cycleX || cycleY){
			MoveFocusCycle(dir);
		}else{
			MoveFocusNoCycle(dir);
		}
	}
	
	void MoveFocusNoCycle(Vector2 dir){
		Vector2 currentpos = FindCurrentPosition();
		
		ButtonControl bc = currentButton.GetComponent<ButtonControl>();
		//send input to Sidebar
		if (bc != null && bc.horizontalControl && dir.x != 0) {
			bc.Horizontal(dir.x);
		}else if (bc != null && bc.verticalControl && dir.y != 0) {
			bc.Vertical(dir.y);
		}else{
			int newX = (int)currentpos.x;
			int newY = (int)currentpos.y;
			// The column is clamped, so at an edge a horizontal move keeps the current column and
			// returns just below.
			newX = (int)Mathf.Clamp(newX + dir.x, 0, buttonList.Length-1);
			
			//if both are 0 do nothing
			if(dir.y == 0 && newX == (int)currentpos.x)
				return;
			
			ButtonHandler nextFocus = null;
			
			for(int yy = 0; yy < buttonList[newX].Length; yy++) {
				ButtonHandler targetButton = buttonList[newX][yy];
				
				//empty Fields
				if(targetButton == null)
					continue;
				
				// Points from target to current. For an up move (dir.y = -1) a target qualifies
				// only when direction.y < 0, meaning it lies higher in world space.
				var direction = (currentButton.transform.position-targetButton.transform.position).normalized;
				
				if(!targetButton.Equals(currentButton) && targetButton.IsSelectable){
					//check if inside range
					if(dir.x != 0 || ((direction.y < 0 && dir.y < 0) || (direction.y > 0 && dir.y > 0))){
						if(nextFocus == null || Vector3.Distance(targetButton.transform.position, currentButton.transform.position) < Vector3.Distance(nextFocus.transform.position,currentButton.transform.position)){
							nextFocus = targetButton;
						}
					}
				}
			}
			
			// When nothing qualifies, focus stays where it is.
			if(nextFocus != null){
				previousButton = currentButton;
				currentButton = nextFocus;
				if(previousButton != currentButton){
					SetFocus(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns (column, row) of currentButton. If it is not in the grid, it logs an error and
	/// returns (0, 0).
	/// </summary>
	Vector2 FindCurrentPosition(){
		Vector2 pos = Vector2.zero;
		bool found = false;
		
		for(int xx = 0; xx < buttonList.Length; xx++) {
			for(int yy = 0; yy < buttonList[xx].Length; yy++) {
				if(buttonList[xx][yy] != null && buttonList[xx][yy].Equals(currentButton)){
					pos = new Vector2(xx, yy);
					found = true;
					break;
				}
			}
		}
		if(!found){
			Debug.LogError("Cant find current Button in ButtonList!");
		}
		
		return pos;
	}
	
	void MoveFocusCycle(Vector2 dir){
		Vector2 currentpos = FindCurrentPosition();
		
		ButtonControl bc = currentButton.GetComponent<ButtonControl>();
		//send input to Sidebar
		if (bc != null && bc.horizontalControl && dir.x != 0) {
			bc.Horizontal(dir.x);
		}else if (bc != null && bc.verticalControl && dir.y != 0) {
			bc.Vertical(dir.y);
		}else{
			int targetXpos, targetYpos;
			int curXpos = (int)currentpos.x;
			int curYpos = (int)currentpos.y;
			
			int resetX = curXpos;
			int resetY = curYpos;
			
			// Counts wraps; the loop ends after the second one.
			int jumpCount = 0;
			
			do {
				//xMove
				if(!cycleX){
					// currentpos never changes inside the loop, but dir grows on each miss, so
					// later passes probe farther from the start.
					targetXpos = (int)Mathf.Clamp(currentpos.x + dir.x, 0, buttonList.Length-1);
				}else{
					if(currentpos.x + dir.x < 0){
						targetXpos = buttonList.Length-1;
						jumpCount++;
					}else if(currentpos.x + dir.x > buttonList.Length-1){
						targetXpos = 0;
						jumpCount++;
					}else{
						targetXpos = (int)(currentpos.x + dir.x);
					}
				}
				//yMove: uses the column of the new x position
				if(!cycleY){
					// Row bounds come from the target column, so columns of different lengths
					// clamp or wrap separately.
					targetYpos = (int)Mathf.Clamp(currentpos.y + dir.y, 0, buttonList[targetXpos].Length-1);
				}else{
					// Example: a 4-row column with cycleY, focus on row 3, press down: 3+1 > 3
					// wraps to row 0 and counts one jump. If row 0 is selectable it becomes the
					// new position and the check below ends the loop.
					if(currentpos.y + dir.y < 0){
						targetYpos = buttonList[targetXpos].Length-1;
						jumpCount++;
					}else if(currentpos.y + dir.y > buttonList[targetXpos].Length-1){
						targetYpos = 0;
						jumpCount++;
					}else{
						targetYpos = (int)(currentpos.y + dir.y);
					}
				}
				
				//reset to original position if it havent changed
				resetX = targetXpos != resetX ? targetXpos : curXpos;
				resetY = targetYpos != resetY ? targetYpos : curYpos;
				
				//check next target
				if(buttonList[targetXpos][targetYpos] != null && buttonList[targetXpos][targetYpos].IsSelectable){
					curXpos = targetXpos;
					curYpos = targetYpos;
				}
				else{
					//check next target by xTimes Increment values
					dir += dir.normalized;
				}
				//verhindert das zur Seite gegangen wird obwohl sich y ändert oder zur Seite gegangen wird um nach oben/unten zu kommen!
				if((targetXpos == curXpos || targetYpos == curYpos) && (resetX == curXpos || resetY == curYpos)){
					break;
				}
				
				//with higher dir values it may loop through entire buttonlist. to prevent this just cycle in row and column. no diagonal moves allowed
			} while (jumpCount < 2);
			
			// curXpos/curYpos change only on a selectable hit, so with no hit the same button is
			// reassigned and SetFocus is not called.
			previousButton = currentButton;
			currentButton = buttonList[curXpos][curYpos];
			if(previousButton != currentButton){
				SetFocus(true);
			}
		}
	}
	
	/// <summary>
	/// manual is passed through to Focus; movement passes true, while Start's initial call uses the
	/// default false.
	/// </summary>
	public void SetFocus(bool manual=false){
		if ( currentButton != null ) {
			if(currentButton.hasButtonHiLite){
				targetTransform = currentButton.Target.transform;
				// The highlight takes half of what GeneralHelper.Vec3Multiply returns for the
				// button's and its Target's local scales.
				Vector3 scale = (GeneralHelper.Vec3Multiply(currentButton.transform.localScale,currentButton.Target.transform.localScale)/2);
				buttonHiLite.transform.localScale = scale;
				buttonHiLite.transform.rotation = targetTransform.rotation;
				
				NGUITools.SetActive(buttonHiLite.gameObject, true);
			}else{
				NGUITools.SetActive(buttonHiLite.gameObject, false);
			}
			if(currentButton.hasFrameHiLite){
				targetFrameTransform = currentButton.FrameTarget.transform;
				Vector3 scale = (targetFrameTransform.localScale) / 2;
				// The frame copies its target's pivot and half its local scale.
				frameHiLite.pivot = currentButton.FrameTarget.pivot;
				frameHiLite.transform.localScale = scale;
				frameHiLite.transform.rotation = targetFrameTransform.rotation;
				
				NGUITools.SetActive(frameHiLite.gameObject, true);
			}else{
				targetFrameTransform = null;
				NGUITools.SetActive(frameHiLite.gameObject, false);
			}
			// The highlights are placed before the old button is defocused and the new one
			// focused.
			hasFocus = true;
			UpdatePosition();
			
			if(previousButton != null)
				previousButton.DeFocus();
			
			currentButton.Focus(manual);
		}else{
			Debug.LogError("Button Manager lost focus! No Button to HiLite!");
		}
	}
	
	public void ClearFocus(){
		// Only stops LateUpdate following; the highlight sprites stay active.
		hasFocus = false;
	}
	
	void UpdatePosition(){
		//set HiLite
		if(targetTransform != null){
			Vector3 pos = targetTransform.position;
			// The highlight sits 0.005 nearer in z than its target. The frame goes to the same
			// spot unless a frame target overrides it below.
			pos.z = pos.z-0.005f;
			hiliteTransform.position = pos;
			frameTransform.position = pos;
		}
		//set Frame
		if(targetFrameTransform != null){
			Vector3 pos = targetFrameTransform.position;
			// The frame target offset is a full unit in z.
			pos.z = pos.z-1f;
			frameTransform.position = pos;
		}
	}
	
	void ActivateButton(int buttonNum) {
		currentButton.Press(buttonNum);
	}
	
	void InputManager_OnDeviceAttached( InputDevice device ) {
		// Devices attached after Awake get the same threshold.
		if(device.LeftStick != null)
			device.LeftStick.StateThreshold = GAMEPAD_THRESHOLD;
	}
}
