/*
 * Base buff visual that only remembers its target; ending does nothing here.
 */
using UnityEngine;

public class BuffVisualisation : MonoBehaviour {
	protected GameObject target;

	public virtual void StartVisualisation(GameObject target){
		this.target = target;
	}
	public virtual void EndVisualisation(){}

}
