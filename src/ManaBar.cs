/*
 * Shows the player's mana as a fill amount and divides the bar into equal sections, one for each
 * cast of the equipped skill that a full bar allows. AwakeUnit subscribes to mana events and to
 * skill equipping, then draws the markers and the fill once; OnDestroy removes the skill
 * subscription.
 */
using UnityEngine;

public class ManaBar : MonoBehaviour
{
    public UIFilledSprite bar;
    public Transform markerParent;
    public GameObject marker;

    private Energy mana;
    private PlayerSpells playerSpells;

    public void AwakeUnit()
    {
        playerSpells = Game.UnitManager.Player.GetComponent<PlayerSpells>();
        playerSpells.Mana.onValueChanged += OnManaValueChanged;
        playerSpells.Mana.onGotFull += OnManaGotFull;

        if (Main.SkillManager != null)
        {
            Main.SkillManager.skillEquipped += SetMarkersForSkill;
        }

        SetMarkersForSkill(playerSpells.Skill);
        UpdateElement();
    }

    void OnDestroy()
    {
        if (Main.SkillManager != null)
        {
            Main.SkillManager.skillEquipped -= SetMarkersForSkill;
        }
    }

    void OnManaGotFull()
    {
        UpdateElement();
    }

    void OnManaValueChanged()
    {
        UpdateElement();
    }

    void SetMarkersForSkill(Skill skill)
    {
        // The template marker stays hidden, and the visible markers are cloned from it below.
        marker.SetActive(false);

        int childCount = markerParent.childCount;
        // Every child except the one at index 0 is destroyed before new markers are placed.
        for (int i = childCount - 1; i >= 1; i--)
        {
            Destroy(markerParent.GetChild(i).gameObject);
        }

        // Skills that drain mana over time get no markers.
        if (skill.DoesCostManaOverTime)
        {
            return;
        }

        int numMarkers = skill.CastTimesPerFullMana;
        
        // Rightmost pixel where bar is stretching to
        float rightMostPoint = 215; 

        for (int i = 0; i < numMarkers; i++)
        {
            // The last division would fall at the bar's right end, so it is skipped: 4 casts give
            // markers at 53.75, 107.5 and 161.25.
            if (i == numMarkers - 1)
            {
                continue;
            }

            float p = (rightMostPoint / (float) numMarkers) * ((float)i + 1);

            GameObject m = Instantiate(marker) as GameObject;
            m.transform.SetParent(markerParent);
            m.transform.localPosition = new Vector3(p, 0, 0);
            m.transform.localScale = marker.transform.localScale;
            m.SetActive(true);
        }
    }

    void UpdateElement()
    {
        // Both mana events end here, setting the fill from Mana.Proportion.
        bar.fillAmount = playerSpells.Mana.Proportion;
    }
}
