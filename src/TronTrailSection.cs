/*
 * Holds one trail point with its timestamp and up direction.
 */
using UnityEngine;

class TronTrailSection {
	public Vector3 point;
	public Vector3 upDir;
	public float time;
	
	public TronTrailSection()
	{
	
	}
	public TronTrailSection(Vector3 p,float t)
	{
		point = p;
		time = t;
	}
}
