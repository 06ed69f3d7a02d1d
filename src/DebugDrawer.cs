/*
 * Inspector toggles for debug views. In play mode, each enabled draw flag asks its manager to draw
 * that overlay as gizmos. Update turns refreshCamera and onScreenControls into calls on the
 * gameplay camera and the in-game GUI. StartUnit shows the mobile on-screen buttons and joystick.
 */
using UnityEngine;

public class DebugDrawer : MonoBehaviour {

    public bool drawPathfinderGrid;
    public bool drawDoodadGrid;
    public bool drawDoodadTypes;
    public bool drawDoodadReachability;
    public bool drawMapTypes;
    public bool drawTerrainNodes;
    public bool drawSections;
    public bool drawGroundRects;
    public bool drawBaseRects;

    public bool refreshCamera;
    public bool onScreenControls;

    private bool lastOnScreenControls;

    private void Start() {
        bool enableDebugInfos = false;
        if (!enableDebugInfos) {
            Destroy(gameObject);
        }
    }
    public void StartUnit() {
        // All three checks must pass; off mobile, or without a Game instance or in-game GUI,
        // nothing is enabled.
        if (Options.IsMobilePlatform && Game.Instance != null && Game.IngameGui != null) {
            Game.IngameGui.actionButton1.GetComponentInChildren<UISprite>().enabled = true;
            Game.IngameGui.actionButton2.GetComponentInChildren<UISprite>().enabled = true;
            Game.IngameGui.OnScreenJoystick.SetEnabled(true);
        }
    }
    private void OnDrawGizmos() {
        // Gizmos are drawn in edit mode too, so the managers are only queried while playing.
        if (Application.isPlaying) {
            if (drawPathfinderGrid) {
                Game.GridManager.DrawGrid();
            }
            if (drawDoodadGrid) {
                DoodadManager.Instance.DrawDoodadGrid();
            }
            if (drawDoodadTypes) {
                DoodadManager.Instance.DrawDoodadTypes();
            }
            if (drawDoodadReachability) {
                DoodadManager.Instance.DrawDoodadReachability();
            }
            if (drawMapTypes) {
                TerrainManager.Instance.DrawMapTypes();
            }
            if (drawTerrainNodes) {
                TerrainManager.Instance.DrawTerrainNodes();
            }
            if (drawSections) {
                Game.SectionManager.DrawLevelSections();
            }
            if (drawGroundRects) {
                Game.SectionManager.DrawGroundRects();
            }
            if (drawBaseRects) {
                Game.SectionManager.DrawBaseRects();
            }
        }
    }
    private void Update() {
        if (refreshCamera) {
            // refreshCamera works as a one-shot button: the preset is applied once and the flag is
            // cleared.
            FindObjectOfType<GameplayCam>().ApplyCameraPreset();
            refreshCamera = false;
        }

        // Comparing with the last value sends a change only when the toggle flips. Because
        // lastOnScreenControls starts false, nothing is sent until the toggle is first set to
        // true.
        if (onScreenControls != lastOnScreenControls) {
            FindObjectOfType<IngameGui>().UpdateOnScreenControls(onScreenControls);
            lastOnScreenControls = onScreenControls;
        }
    }
}
