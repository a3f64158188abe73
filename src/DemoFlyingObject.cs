using UnityEngine;
public class DemoFlyingObject : MonoBehaviour
{
  public uint Bounds = 10; // object's own minimum and maximum position
  private Vector3 eulerSpeed = Vector3.zero; // object rotation speed
  private Vector3 direction = Vector3.zero;  // object moving vector
  // Use this for initialization
  void Start()
  {
    eulerSpeed = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    direction = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    // Unit length gives a drift of one world unit per second; a near-zero vector normalizes to
    // zero and the object only spins.
    direction.Normalize();
  }
  // Update is called once per frame
  void Update()
  {
    // Rotates the object
    transform.Rotate(eulerSpeed * Time.deltaTime * 180.0f);
    // Moves the object on its Scene position.
    transform.position += direction * Time.deltaTime;
    // Loops the object is out of the bounds
    Vector3 r = transform.position;
    // Subtracting twice Bounds moves it to the opposite face, e.g. Bounds 10: x 10.02 becomes
    // -9.98.
    if (r.x > Bounds)
      r.x -= (2 * Bounds);
    if (r.x < -Bounds)
      r.x += (2 * Bounds);
    if (r.y > Bounds)
      r.y -= (2 * Bounds);
    if (r.y < -Bounds)
      r.y += (2 * Bounds);
    if (r.z > Bounds)
      r.z -= (2 * Bounds);
    if (r.z < -Bounds)
      r.z += (2 * Bounds);
    transform.position = r;
  }
}
