/*
 * UI compass needle. Each frame it reads the level goal, flattens it and the player to the XZ
 * plane and eases its Z rotation toward the bearing between them, offset by the camera holder's
 * yaw. A decaying sine wobble plays whenever startTime resets. Outside boss levels it also asks
 * the tutorial to show a compass hint while the player backtracks, at most once per 30 s of real
 * time. Until StartUnit runs, playerTransform is null and the needle does not turn.
 */
using UnityEngine;

public class Compass : MonoBehaviour {
	
	/// <summary>
	/// speed is the easing rate, duration is the wobble length in seconds and softness is the
	/// wobble amplitude in degrees.
	/// </summary>
	const float speed = 6.0f;
	const float duration = 4.0f;
	const float softness = 60.0f;
	const float notificationInterval = 30.0f;
	const float blinkDurationHalved = 0.8f;
	Transform playerTransform;
	LevelSection curLeadingSection;
	MapBlock curLeadingBlock;
	Vector2 nextTarget;
	float cameraOffset;
	float startTime = 0.0f;
	float virtualDeg;
	float lastNotification;
	bool doBlink = false;
	float blinkTime = 0.0f;

	UISprite needleImage;

	public void StartUnit() {
		playerTransform = Game.UnitManager.Player.transform;
		cameraOffset = Game.Instance.transform.FindChild("CameraHolder").transform.eulerAngles.y;
		needleImage = GetComponent<UISprite>();
	}
	
	void Update() {

		UpdateTargetPos ();

		startTime += Time.deltaTime;

		calculateNewRotation();

		if (!Game.IsBossLevel) {
			CheckProgress();
		}
	}

	void UpdateTargetPos() {
		// With no goal position, the previous target is kept.
		Vector3? pos = Game.LevelProgress.GetGoalPosition();
		if (pos.HasValue) {
			Vector3 p = pos.Value;
			nextTarget = new Vector2 (p.x, p.z);
		}
	}

	void calculateNewRotation() {
		
		if (playerTransform == null)
			return;

		Vector2 playerPositionFlat = new Vector2 (playerTransform.position.x, playerTransform.position.z);

		Vector2 dir = (nextTarget - playerPositionFlat).normalized;
		// The camera yaw is captured once in StartUnit, so later camera turns are not reflected.
		float targetDeg = - GeneralHelper.Vec2Deg (dir) + cameraOffset;

		// Wraps to the shorter turn. A target of 170 and a current angle of -170 give a diff of
		// 340, which becomes -20.
		float diff = targetDeg - virtualDeg;
		if (diff < -180.0f) {
			diff += 360.0f;
		}
		if (diff > 180.0f) {
			diff -= 360.0f;
		}

		// The wobble weight falls linearly from 1 to 0 over the 4 s after startTime was reset.
		float animOffset = Mathf.Sin(startTime)* Mathf.Clamp01(1.0f-startTime/duration);
	
		// Each frame closes diff * 6 * dt of the gap, about 10% per frame at 60 fps.
		virtualDeg += diff * speed * Time.deltaTime;
		// The wobble is added only to the displayed angle, so it never feeds back into virtualDeg.
		float rotation = virtualDeg + animOffset * softness;

		transform.eulerAngles = new Vector3 (0, 0, rotation);
	}

	void showInDirection(LevelSection section) {
		if (section != curLeadingSection) {
			curLeadingSection = section;
			Rect bounds = curLeadingSection.findBounds();
			nextTarget = bounds.center;
			// A change of leading section restarts the wobble.
			startTime = 0.0f;
		}
	}
	void OnDrawGizmos() {
		if (Application.isPlaying) {
			Gizmos.color = new Color(0.7f, 0.7f, 0.7f, 0.65f);
			
			if (curLeadingSection != null) {
				Rect bounds = curLeadingSection.findBounds();
				Gizmos.DrawCube(new Vector3(bounds.center.x, 10, bounds.center.y), new Vector3(bounds.width, 1, bounds.height));
			}
		}
	}

	void CheckProgress() {
		if ( Game.LevelProgress.IsBacktracking ) {
			if ( (UnityEngine.Time.realtimeSinceStartup - lastNotification) > notificationInterval) {
				if ( Game.IngameGui.tutorialController.TutorialCompass() ) { 
					// The timestamp moves only when the tutorial reports it showed, so a refused
					// hint is retried on the next frame.
					lastNotification = UnityEngine.Time.realtimeSinceStartup;
				}
			}
		}
	}

	private void SetBlinking(bool doBlink) {
		// Restores the normal needle sprite only on the change from blinking to not blinking.
		if ( this.doBlink != doBlink && !doBlink) {	// end
			needleImage.spriteName = "kompassNeedle";
			needleImage.enabled = true;
		}
		this.doBlink = doBlink;
	}
}
