/*
 * Draws a dotted preview of a jump arc from a pool of 60 sprite copies parented to this object.
 * Awake builds the pool. Init sets how close to the origin dots stay hidden. UpdateTrack places
 * each dot on the arc every call and sets its colour, and VisibleTrack shows or hides all dots at
 * once by scale.
 */
using System;
using UnityEngine;

public class JumpTrack : MonoBehaviour
{
	private void Awake()
	{
		this.m_track = new GameObject[60];
		this.m_trackSpriteRenderer = new SpriteRenderer[60];
		for (int i = 0; i < 60; i++)
		{
			this.m_track[i] = UnityEngine.Object.Instantiate<GameObject>(this.m_trackOriginal);
			this.m_track[i].transform.parent = base.transform;
			this.m_trackSpriteRenderer[i] = this.m_track[i].GetComponent<SpriteRenderer>();
		}
		// A fixed local z of -950 places the dots in depth.
		base.transform.localPosition = new Vector3(0f, 0f, -950f);
	}

	public void Init(Player.CharaEnum _chara)
	{
		// Musya hides dots within 40 units of the origin; all other characters within 20.
		if (_chara == Player.CharaEnum.Musya)
		{
			this.m_visibleDistance = 40;
			return;
		}
		this.m_visibleDistance = 20;
	}

	public void UpdateTrack(float _speed, Vector2 _vector, float _gravity, int _type = 0)
	{
		this.vector = _vector;
		if (this.m_track.Length == 0)
		{
			return;
		}
		// The phase wraps every 0.125 real seconds, since 0.025 divided by 0.2 is 0.125, so the
		// dots slide along the arc by one spacing and jump back.
		float phase = Mathf.Repeat(Time.realtimeSinceStartup * 0.2f, 0.025f);
		for (int i = 0; i < 60; i++)
		{
			// Dot times run from the phase up to just under 1.5, because 59 times 0.025 is 1.475.
			float t = i * 0.025f + phase;
			float x = t * _vector.x * _speed;
			// Projectile motion: y = vy*speed*t - g*t^2/2, for example vy*speed 10 and g 20 at t
			// 0.5 give 5 - 2.5 = 2.5.
			float y = _vector.y * _speed * t - 0.5f * _gravity * Mathf.Pow(t, 2f);
			// Each dot gets a slightly different z, 0.05 apart.
			float z = i * 0.05f;
			this.m_track[i].transform.localPosition = new Vector3(x, y, z);
			switch (_type)
			{
			case 0:
				// Dots within the visible distance in the xy plane get alpha 0; type 0 is grey,
				// type 1 is dark red, and any other type keeps its previous colour.
				if (((Vector2)this.m_track[i].transform.localPosition).magnitude < m_visibleDistance)
				{
					this.m_trackSpriteRenderer[i].color = new Color(0.5f, 0.5f, 0.5f, 0f);
				}
				else
				{
					this.m_trackSpriteRenderer[i].color = new Color(0.5f, 0.5f, 0.5f, 1f);
				}
				break;
			case 1:
				if (((Vector2)this.m_track[i].transform.localPosition).magnitude < m_visibleDistance)
				{
					this.m_trackSpriteRenderer[i].color = new Color(0.5f, 0f, 0.1f, 0f);
				}
				else
				{
					this.m_trackSpriteRenderer[i].color = new Color(0.5f, 0f, 0.1f, 1f);
				}
				break;
			}
		}
	}

	public void VisibleTrack(bool _isVisible)
	{
		float num = 0f;
		if (_isVisible)
		{
			num = 1f;
		}
		for (int i = 0; i < this.m_track.Length; i++)
		{
			// Scale 0 hides a dot while keeping its position and colour.
			this.m_track[i].transform.localScale = Vector3.one * num;
		}
	}

	[SerializeField]
	private GameObject m_trackOriginal;

	private GameObject[] m_track;

	private SpriteRenderer[] m_trackSpriteRenderer;

	private const int m_trackNum = 60;

	private const float m_trackOffset = 0.025f;

	private const float offsetSpeed = 0.2f;

	private int m_visibleDistance;

	public Vector2 vector;
}
