/*
 * Dresses the player model at start. It loads the current weapon model and attaches it to
 * weaponBone, and keeps the weapon's WeaponEffect child for WeaponFXTrans. Of playerMesh, only the
 * mesh named after the current set stays visible and gets that set's texture; every other mesh is
 * hidden. In the main menu the weapon's outline is cleared and the weapon is moved to its own
 * layer.
 */
using System;
using UnityEngine;

public class PlayerAppearance : MonoBehaviour
{
	public SkinnedMeshRenderer[] playerMesh;
	public Transform weaponBone;
	public bool isMainMenu;

	private Transform weaponFX;
	
	public Transform WeaponFXTrans
	{
		get { return weaponFX; } 
	}

	private void Start()
	{
		string path = "Models/Units/Player/Dwarf/" + Main.SetCollectionManager.CurrentSet.Id;
		string texturePath = "Models/Units/Player/Dwarf/Textures/texture_" + Main.SetCollectionManager.CurrentSet.Id;
		string weaponPath = "Models/Units/Player/Weapons/" + Main.WeaponManager.CurrentWeapon.Model;
		GameObject weapon = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(weaponPath));

		// The scale is copied before parenting. Zeroing the local position puts the weapon on the
		// bone, and the fixed 270 degree z roll orients it.
		weapon.transform.localScale = base.transform.localScale;
		weapon.transform.parent = this.weaponBone;
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localEulerAngles = new Vector3(0f, 0f, 270f);

		// WeaponFXTrans stays null if the weapon model has no child named WeaponEffect.
		weaponFX = weapon.transform.FindChild("WeaponEffect");

		if (this.isMainMenu)
		{
			weapon.GetComponent<MeshRenderer>().material.SetColor("_OutlineColor", new Color(0f, 0f, 0f, 0f));
			weapon.layer = LayerMask.NameToLayer("MainMenuCharacter");
		}
		for (int i = 0; i < this.playerMesh.Length; i++)
		{
			if (this.playerMesh[i].name == "model_" + Main.SetCollectionManager.CurrentSet.Id)
			{
				UnityEngine.Debug.Log("Loading texture: " + texturePath);
				Texture texture = (Texture)Resources.Load(texturePath, typeof(Texture2D));
				// Setting the texture on sharedMaterial changes the shared material asset, so
				// every renderer that uses it is affected.
				this.playerMesh[i].sharedMaterial.SetTexture("_MainTex", texture);
			}
			else
			{
				this.playerMesh[i].gameObject.SetActive(false);
			}
		}
	}

	private void Update()
	{
	}
}
