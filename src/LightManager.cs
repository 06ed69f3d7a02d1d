/*
 * Creates the level's two lights from prefabs named in the level definition. The global light sits
 * under the Game object and the player light follows the player. Each gets a LightTweener that
 * callers reach through GlobalLight and PlayerLight, and Reset destroys both instances before a
 * new set is made.
 */
using UnityEngine;

public class LightManager
{
    private GameObject globalLight;
    private GameObject playerLight;
    private LightTweener globalLightTweener;
    private LightTweener playerLightTweener;

    public LightManager()
    {

    }

    public void Reset()
    {
        if (globalLight != null)
        {
            GameObject.DestroyImmediate(globalLight);
        }
        if (playerLight != null)
        {
            GameObject.DestroyImmediate(playerLight);
        }
    }

    /// <summary>
    /// Needs the player to exist, since the player light is parented to it.
    /// </summary>
    public void InitLights(LevelAbstract level)
    {
        initGlobalLight(level.globalLight);
        initPlayerLight(level.playerLight);
    }

    public LightTweener GlobalLight
    {
        get
        {
            return globalLightTweener;
        }
    }

    public LightTweener PlayerLight
    {
        get
        {
            return playerLightTweener;
        }
    }

    private void initGlobalLight(string lightName)
    {
        // An empty name logs an error and skips creation, leaving that tweener unset.
        if (lightName == string.Empty)
        {
            Debug.LogError("No Globallight set in Leveldefinition");
            return;
        }

        GameObject prefab = Game.AssetLibrary.Get("Lights/" + lightName, "Models/");
        globalLight = GameObject.Instantiate(prefab);
        globalLight.transform.parent = Game.Instance.transform;
        // Copies the prefab name so the instance lacks the (Clone) suffix Instantiate adds.
        globalLight.name = prefab.name;
        globalLightTweener = globalLight.AddComponent<LightTweener>();
    }

    private void initPlayerLight(string lightName)
    {
        if (lightName == string.Empty)
        {
            Debug.LogError("No Playerlight set in Leveldefinition");
            return;
        }

        GameObject prefab = Game.AssetLibrary.Get("Lights/" + lightName, "Models/");
        playerLight = GameObject.Instantiate(prefab);
        playerLight.transform.parent = Game.UnitManager.Player.transform;
        playerLight.name = prefab.name;
        // The prefab's world position becomes the offset from the player once parented.
        playerLight.transform.localPosition = prefab.transform.position;
        playerLightTweener = playerLight.AddComponent<LightTweener>();
    }
}
