// Stand-in for the engine's UnityEngine.Transform (SKELETON: the object-model helper implements it).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		public Vector3 position { get; set; }
		public Vector3 localPosition { get; set; }
		public Quaternion rotation { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 eulerAngles { get; set; }
		public Vector3 localEulerAngles { get; set; }
		public Vector3 localScale { get; set; }
		public Vector3 lossyScale { get { throw new NotImplementedException(); } }
		public Vector3 forward { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Vector3 right { get { throw new NotImplementedException(); } }
		public Vector3 up { get { throw new NotImplementedException(); } }
		public Transform parent { get; set; }
		public Transform root { get { throw new NotImplementedException(); } }
		public int childCount { get { throw new NotImplementedException(); } }

		public void SetParent(Transform parent) { throw new NotImplementedException(); }
		public void SetParent(Transform parent, bool worldPositionStays) { throw new NotImplementedException(); }
		public Transform GetChild(int index) { throw new NotImplementedException(); }
		public Transform Find(string name) { throw new NotImplementedException(); }
		public Transform FindChild(string name) { throw new NotImplementedException(); }
		public Vector3 TransformPoint(Vector3 position) { throw new NotImplementedException(); }
		public Vector3 InverseTransformPoint(Vector3 position) { throw new NotImplementedException(); }
		public Vector3 TransformDirection(Vector3 direction) { throw new NotImplementedException(); }
		public void LookAt(Vector3 worldPosition) { throw new NotImplementedException(); }
		public void LookAt(Transform target) { throw new NotImplementedException(); }
		public void Rotate(Vector3 eulerAngles) { throw new NotImplementedException(); }
		public void Rotate(Vector3 axis, float angle) { throw new NotImplementedException(); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { throw new NotImplementedException(); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle) { throw new NotImplementedException(); }
		public void RotateAround(Vector3 axis, float angle) { throw new NotImplementedException(); }
		public void Translate(Vector3 translation) { throw new NotImplementedException(); }
		public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
	}
}
