/*
 * Stores an atlas and a sprite name, serialized with the component but hidden from the Inspector.
 */
using UnityEngine;


public class SpritePicker : MonoBehaviour
{

    [HideInInspector][SerializeField] public UIAtlas atlas = null;
    [HideInInspector][SerializeField] public string spriteName;
}
