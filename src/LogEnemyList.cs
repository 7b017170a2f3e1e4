using UnityEngine;
using TMPro;

/// <summary>
/// One row of the enemy list in the Log screen. Log instantiates the rows and selects them
/// through ChangeEnemyList; the cursor object marks the selected row.
/// </summary>
public class LogEnemyList : MonoBehaviour
{
    /// <summary>
    /// EnemyDataBase id of the enemy on this row.
    /// </summary>
    public int m_id;
    public GameObject m_cursor;
    [SerializeField] private TextMeshProUGUI m_nameText;

    /// <summary>
    /// An enemy never defeated (_isMeet false) is listed without its name.
    /// </summary>
    public void Init(int _id, bool _isMeet)
    {
        m_id = _id;
        if (_isMeet)
        {
            m_nameText.text = LocalizationManager.I.GetLocalizedString(EnemyDataBase.data[_id].enemyName);
        }
        else
        {
            m_nameText.text = "？？？";
        }
    }
}
