/*
 * Shows the current character's portrait on a button that opens the status view, first switching
 * the main menu to its character status state when pressed on the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

//ステータスボタンクラス

public class StatusButton : MonoBehaviour
{
    [SerializeField] private Image m_image = null;               //画像
    [SerializeField] private Sprite[] m_charaSprite = null;      //キャラの画像

    //シングルトン

    private static StatusButton m_I = null;		//唯一のインスタンスを保持

    private void Awake()
    {
        //シングルトン
        m_I = this;
    }

    //StatusButton.Iの省略

    public static StatusButton I
    {
        get
        {
            // Falls back to finding the scene object named "statusButton" when Awake has not yet
            // stored the instance.
            if (!m_I) { m_I = GameObject.Find("statusButton").GetComponent<StatusButton>(); }
            return m_I;
        }
    }

    private void OnEnable()
    {
        // Refreshes the portrait each time the button is enabled.
        ChangeCharactor(GameManager.I.useChara);
    }

    //初期化
    public void ChangeCharactor(Player.CharaEnum _chara)
    {
        // Sprites are indexed by the character enum value, so m_charaSprite needs one entry per
        // character in that order.
        m_image.sprite = m_charaSprite[(int)_chara];
    }

    public void PushButton()
    {
        SoundManager.I.PlaySE(SELabel.push, 1, 0);
        // The menu state changes only on the main menu; the status view opens from any screen.
        if (GameManager.I.screenState == GameManager.ScreenEnum.MainMenu)
        {
            MainMenu.I.state = MainMenu.StateEnum.CharaStatus;
        }
        CheckStatus.I.Status();
    }
}
