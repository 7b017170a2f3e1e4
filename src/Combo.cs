/*
 * Shows the on-screen combo counter and its countdown gauge, and records the best chain in the
 * battle log when a chain ends. StartCombo adds a hit and LoadCombo restores a saved count and
 * timer; each picks a single-digit or two-digit layout, jitters the pieces and restarts the Timer
 * coroutine. Timer drains the gauge only while the game is in play or in the inventory, then plays
 * the end animation and calls EndCombo. Damage zeroes the timer and count, so the running Timer
 * finishes on its next check. m_IEnumerator holds the one running countdown so that a new hit can
 * replace it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Combo : MonoBehaviour
{
	/// <summary>
	/// Found lazily by the scene object name "Combo" if Awake has not run yet; Awake assigns it
	/// directly.
	/// </summary>
	public static Combo I
	{
		get
		{
			if (!Combo.m_I)
			{
				Combo.m_I = GameObject.Find("Combo").GetComponent<Combo>();
			}
			return Combo.m_I;
		}
	}

	private void Awake()
	{
		Combo.m_I = this;
		this.m_sObj.SetActive(false);
		this.m_lObj.SetActive(false);
		this.m_animator = base.GetComponent<Animator>();
		// Both language arrays are walked with the large array's length, so the small array must
		// be at least as long; Japanese uses index 1 and every other language index 0.
		for (int i = 0; i < this.m_lzanLang.Length; i++)
		{
			this.m_lzanLang[i].SetActive(false);
			this.m_szanLang[i].SetActive(false);
		}
		switch (GameManager.I.language)
		{
		case GameManager.languageEnum.Japanese:
			this.m_lzanLang[1].SetActive(true);
			this.m_szanLang[1].SetActive(true);
			break;
		default:
			this.m_lzanLang[0].SetActive(true);
			this.m_szanLang[0].SetActive(true);
			break;
		}
	}

	public int StartCombo(float _endTime)
	{
		this.m_ComboNum++;
		// Caps the count at 99 so that the tens digit stays a single sprite index from 0 to 9.
		if (this.m_ComboNum >= 99)
		{
			this.m_ComboNum = 99;
		}
		// From 10 on, the large layout shows two digits, for example 23 gives the ones sprite 3 in
		// m_lNum[0] and the tens sprite 2 in m_lNum[1], 32 units to the left.
		if (this.m_ComboNum >= 10)
		{
			this.m_sObj.SetActive(false);
			this.m_lObj.SetActive(true);
			this.m_sEffect[0].SetActive(false);
			this.m_sEffect[1].SetActive(false);
			this.m_lEffect[0].SetActive(true);
			this.m_lEffect[1].SetActive(true);
			this.m_lEffect[0].transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
			this.m_lEffect[1].transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
			this.m_lNum[0].sprite = this.m_lNumSprite[this.m_ComboNum % 10];
			this.m_lNum[1].sprite = this.m_lNumSprite[this.m_ComboNum / 10];
			// Integer Random.Range excludes its upper bound, so each axis is jittered by -7 to 7.
			this.m_lNum[0].rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-7, 8), UnityEngine.Random.Range(-7, 8), 0f);
			this.m_lNum[1].rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-7, 8) - 32, UnityEngine.Random.Range(-7, 8), 0f);
			// The effects are centred on the midpoint between the two digits after those digits
			// are jittered, so they follow the digits.
			this.m_lEffect[0].transform.position = (this.m_lNum[0].transform.position + this.m_lNum[1].transform.position) / 2f;
			this.m_lEffect[1].transform.position = this.m_lEffect[0].transform.position;
			this.m_lzan.rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-7, 8) + 28, UnityEngine.Random.Range(-7, 8) - 12, 0f);
		}
		else
		{
			this.m_sObj.SetActive(true);
			this.m_lObj.SetActive(false);
			this.m_sEffect[0].SetActive(true);
			this.m_sEffect[1].SetActive(true);
			this.m_lEffect[0].SetActive(false);
			this.m_lEffect[1].SetActive(false);
			this.m_sEffect[0].transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
			this.m_sEffect[1].transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
			// Below 10, the count indexes the small sprite array directly.
			this.m_sNum.sprite = this.m_sNumSprite[this.m_ComboNum];
			this.m_sNum.rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-5, 6), UnityEngine.Random.Range(-5, 6), 0f);
			this.m_sEffect[0].transform.position = this.m_sNum.transform.position;
			this.m_sEffect[1].transform.position = this.m_sNum.transform.position;
			this.m_szan.rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-5, 6) + 18, UnityEngine.Random.Range(-5, 6) - 8, 0f);
		}
		// Stops the previous countdown so that only one Timer runs and the chain restarts at full
		// time.
		if (this.m_IEnumerator != null)
		{
			base.StopCoroutine(this.m_IEnumerator);
		}
		this.m_animator.Play("comboStart", 0, 0f);
		this.m_timer = _endTime;
		this.m_endTime = _endTime;
		this.m_IEnumerator = this.Timer();
		base.StartCoroutine(this.m_IEnumerator);
		return this.m_ComboNum;
	}

	public void LoadCombo(int _comboNum, float _endTime, float _timer)
	{
		// The count is not clamped here; the sprite lookups assume a value in StartCombo's range
		// of 0 to 99.
		this.m_ComboNum = _comboNum;
		this.m_endTime = _endTime;
		this.m_timer = _timer;
		if (this.m_ComboNum >= 10)
		{
			this.m_sObj.SetActive(false);
			this.m_lObj.SetActive(true);
			this.m_sEffect[0].SetActive(false);
			this.m_sEffect[1].SetActive(false);
			this.m_lEffect[0].SetActive(true);
			this.m_lEffect[1].SetActive(true);
			this.m_lEffect[0].transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
			this.m_lEffect[1].transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
			this.m_lNum[0].sprite = this.m_lNumSprite[this.m_ComboNum % 10];
			this.m_lNum[1].sprite = this.m_lNumSprite[this.m_ComboNum / 10];
			this.m_lNum[0].rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-7, 8), UnityEngine.Random.Range(-7, 8), 0f);
			this.m_lNum[1].rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-7, 8) - 32, UnityEngine.Random.Range(-7, 8), 0f);
			this.m_lEffect[0].transform.position = (this.m_lNum[0].transform.position + this.m_lNum[1].transform.position) / 2f;
			this.m_lEffect[1].transform.position = this.m_lEffect[0].transform.position;
			this.m_lzan.rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-7, 8) + 28, UnityEngine.Random.Range(-7, 8) - 12, 0f);
		}
		else
		{
			this.m_sObj.SetActive(true);
			this.m_lObj.SetActive(false);
			this.m_sEffect[0].SetActive(true);
			this.m_sEffect[1].SetActive(true);
			this.m_lEffect[0].SetActive(false);
			this.m_lEffect[1].SetActive(false);
			this.m_sEffect[0].transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
			this.m_sEffect[1].transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
			this.m_sNum.sprite = this.m_sNumSprite[this.m_ComboNum];
			this.m_sNum.rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-5, 6), UnityEngine.Random.Range(-5, 6), 0f);
			this.m_sEffect[0].transform.position = this.m_sNum.transform.position;
			this.m_sEffect[1].transform.position = this.m_sNum.transform.position;
			this.m_szan.rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-5, 6) + 18, UnityEngine.Random.Range(-5, 6) - 8, 0f);
		}
		if (this.m_IEnumerator != null)
		{
			base.StopCoroutine(this.m_IEnumerator);
		}
		this.m_animator.Play("comboStart", 0, 0f);
		// Fills the gauges at once because Timer leaves them unchanged while the game is outside
		// its play states.
		this.m_sGauge.fillAmount = this.m_timer / this.m_endTime;
		this.m_lGauge.fillAmount = this.m_timer / this.m_endTime;
		this.m_IEnumerator = this.Timer();
		base.StartCoroutine(this.m_IEnumerator);
	}

	private IEnumerator Timer()
	{
		// While the state is neither Game nor Inventory, the loop only yields a frame, which
		// freezes the timer and gauge; the countdown uses scaled deltaTime.
		while (this.m_timer > 0f)
		{
			if (Maingame.I.state == Maingame.StateEnum.Game || Maingame.I.state == Maingame.StateEnum.Inventory)
			{
				this.m_sGauge.fillAmount = this.m_timer / this.m_endTime;
				this.m_lGauge.fillAmount = this.m_timer / this.m_endTime;
				this.m_timer -= Time.deltaTime;
				yield return null;
			}
			else
			{
				yield return null;
			}
		}
		this.m_sGauge.fillAmount = 0f;
		this.m_lGauge.fillAmount = 0f;
		this.m_animator.Play("comboEnd", 0, 0f);
		// Waits 0.2 scaled seconds for the end animation to play before the display is hidden.
		yield return new WaitForSeconds(0.2f);
		this.EndCombo();
		yield break;
	}

	public void Damage()
	{
		// A zero timer makes the running Timer loop exit on its next frame in play, which plays
		// the end animation and hides the display.
		this.m_timer = 0f;
		this.m_ComboNum = 0;
	}

	private void EndCombo()
	{
		// Keeps the battle log's best chain before the count is reset.
		if (this.m_ComboNum > Maingame.I.battleLog.maxCombo)
		{
			Maingame.I.battleLog.maxCombo = this.m_ComboNum;
		}
		this.m_ComboNum = 0;
		this.m_sEffect[0].SetActive(false);
		this.m_sEffect[1].SetActive(false);
		this.m_lEffect[0].SetActive(false);
		this.m_lEffect[1].SetActive(false);
		this.m_sObj.SetActive(false);
		this.m_lObj.SetActive(false);
	}

	private static Combo m_I;

	/// <summary>
	/// Single-digit sprites, indexed by the count itself.
	/// </summary>
	[SerializeField]
	private Sprite[] m_sNumSprite;

	/// <summary>
	/// Digit sprites 0 to 9 used for both places of a two-digit count.
	/// </summary>
	[SerializeField]
	private Sprite[] m_lNumSprite;

	[SerializeField]
	private Image m_sNum;

	/// <summary>
	/// Index 0 is the ones digit and index 1 the tens digit.
	/// </summary>
	[SerializeField]
	private Image[] m_lNum;

	[SerializeField]
	private Image m_sGauge;

	[SerializeField]
	private Image m_lGauge;

	[SerializeField]
	private GameObject m_sObj;

	[SerializeField]
	private GameObject m_lObj;

	[SerializeField]
	private Image m_szan;

	[SerializeField]
	private Image m_lzan;

	[SerializeField]
	private GameObject[] m_sEffect;

	[SerializeField]
	private GameObject[] m_lEffect;

	public int m_ComboNum;

	/// <summary>
	/// Seconds left in the chain; the gauge fill is m_timer divided by m_endTime.
	/// </summary>
	public float m_timer;

	public float m_endTime;

	private IEnumerator m_IEnumerator;

	private Animator m_animator;

	[SerializeField]
	private GameObject[] m_lzanLang;

	[SerializeField]
	private GameObject[] m_szanLang;
}
