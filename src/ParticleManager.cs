/*
 * Keeps a pool of 30 particle effects that are reused. Awake creates and hides them. StartEffect
 * takes the next inactive one, searching in order from just after the last one used and wrapping
 * round.
 */
using System;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
	public static ParticleManager I
	{
		get
		{
			if (!ParticleManager.m_I)
			{
				ParticleManager.m_I = GameObject.Find("ParticleManager").GetComponent<ParticleManager>();
			}
			return ParticleManager.m_I;
		}
	}

	private void Awake()
	{
		if (!ParticleManager.m_I)
		{
			ParticleManager.m_I = this;
		}
		for (int i = 0; i < this.m_effect.Length; i++)
		{
			this.m_effect[i] = UnityEngine.Object.Instantiate<ParticleEffect>(this.m_particleEffectOriginal);
			this.m_effect[i].transform.parent = base.transform;
			this.m_effect[i].gameObject.SetActive(false);
		}
	}

	public void StartEffect(ParticleManager.TypeEnum _type, Vector3 _pos, Vector2 _scale, float _angle = 0, float _endTime = 2, Transform _traceTranceform = null)
	{
		for (int i = 0; i < this.m_effect.Length; i++)
		{
			// Wraps the index, for example with m_count 28, the search goes 28, 29, then 0;
			// m_count may reach 30, which wraps to 0 the same way.
			int num = i + this.m_count;
			if (num >= this.m_effect.Length)
			{
				num -= this.m_effect.Length;
			}
			// If all 30 effects are active, the request is dropped without an effect.
			if (!this.m_effect[num].gameObject.activeSelf)
			{
				// The effect is set up and placed before SetActive, so it becomes visible already
				// in place.
				this.m_effect[num].StartEffect(_type, _endTime, _traceTranceform);
				this.m_effect[num].transform.position = _pos;
				this.m_effect[num].transform.localScale = _scale;
				this.m_effect[num].transform.rotation = Quaternion.Euler(0f, 0f, _angle);
				this.m_effect[num].gameObject.SetActive(true);
				this.m_count = num + 1;
				break;
			}
		}
	}

	private static ParticleManager m_I;

	private ParticleEffect[] m_effect = new ParticleEffect[30];

	[SerializeField]
	private ParticleEffect m_particleEffectOriginal;

	private int m_count;

	public enum TypeEnum
	{
		EnemyKill,
		JumpFume,
		Poison,
		Paralysis,
		BulletFume,
		FallingFloor,
		EnemyKill2,
		Splash,
		Bubble,
		Fire
	}
}
