/*
 * Flies a bird sprite sideways across the background and returns it to its layer's pool once it is
 * both old and far from the camera.
 */
using UnityEngine;

public class FarObj : MonoBehaviour
{
	private float m_timer = 0f;
	private Vector2 m_speed;
	public FarObjManager.TypeEnum type;

	public void Init()
	{
		m_timer = 0f;
		float abs = Mathf.Abs(transform.localScale.x);
		// A bird left of the camera faces right and flies right at 30 to 60 units per second;
		// otherwise x is mirrored and it flies left.
		if (Camera.main.transform.position.x > transform.position.x)
		{
			transform.localScale = Vector3.one * abs;
			m_speed = new Vector2(Random.Range(30f, 60f), Random.Range(-5f, 5f));
		}
		else
		{
			transform.localScale = ((Vector3.one) - (Vector3.right * 2)) * abs;
			m_speed = new Vector2(Random.Range(-30f, -60f), Random.Range(-5f, 5f));
		}
	}


	// Update is called once per frame
	private void Update()
	{
		m_timer += Time.deltaTime;
		// The bird is deactivated only when it is over 5 seconds old and also beyond 800 units.
		if (m_timer > 5 && Vector2.Distance(Camera.main.transform.position, transform.position) > 800)
		{
			gameObject.SetActive(false);
		}
		transform.localPosition += (Vector3)m_speed * Time.deltaTime;
	}
}
