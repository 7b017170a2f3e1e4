/*
 * Shows a darkness overlay centred on the player, but only in stages whose wall type is Water or
 * Well. Init must run first to set the flag and the light level; Update then drains the light and
 * GetLight refills it.
 */
using UnityEngine;

public class Dark : MonoBehaviour {
    public float lightNum;
    bool isDark;

    [SerializeField] GameObject m_null;

    public void Init() {
        lightNum = 0.5f;
        if(GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Water ||
            GameManager.I.StageNumToWallType(Maingame.I.stageNum) == Wall.TypeEnum.Well) isDark = true;
        else isDark = false;
        gameObject.SetActive(isDark);
    }

    public void SetPos() {
        if (!isDark) return;

        // The scale is linear in lightNum: 0 gives 0.4, 0.5 gives 0.7, and the cap of 2 gives 1.6.
        transform.localScale = Vector3.one * (lightNum * 0.6f + 0.4f);
        transform.position = new Vector3(Player.I.transform.position.x, Player.I.transform.position.y, -500f);
    }
    void Update() {
        if (!isDark) return;

        transform.localScale = Vector3.one * (lightNum * 0.6f + 0.4f);
        transform.position = new Vector3(Player.I.transform.position.x, Player.I.transform.position.y, -500f);

        // The overlay follows the player in every state, but light drains only during Game or
        // Inventory, by 0.05 per second, so a full 2 lasts 40 seconds.
        if (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory) return;

        lightNum -= Time.deltaTime / 20f;
        if (lightNum < 0) lightNum = 0f;
    }
    public void GetLight() {
        lightNum += 0.5f;
        if (lightNum > 2f) lightNum = 2f;
    }

}
