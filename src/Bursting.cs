using UnityEngine;
using System.Collections;

/// <summary>
/// Gives a burst effect a random rotation and removes it after a short time.
/// </summary>
public class Bursting : MonoBehaviour {

    /// <summary>
    /// In seconds. The effect's own lifetime has to fit inside this, or it is cut off when the
    /// object is destroyed.
    /// </summary>
    private const float removeTime = 3.5f;

    void Start() {
        // Random.Range with ints excludes the upper bound, so the yaw is a whole degree from 0 to
        // 359.
        transform.rotation = Quaternion.Euler(0f, Random.Range(0, 360), 0f);
        StartCoroutine(Remove());
    }

    private IEnumerator Remove() {
        yield return new WaitForSeconds(removeTime);
        Destroy(gameObject);
    }
}
