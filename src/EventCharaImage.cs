/*
 * Each frame after Update, fits every listed UI image to its current sprite, shrunk a hundredfold,
 * with its pivot matched to the sprite's own pivot.
 */
using UnityEngine.UI;

public class EventCharaImage : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField] Image[] m_image;

    private void LateUpdate()
    {
        for (int i = 0; i < m_image.Length; i++)
        {
            m_image[i].SetNativeSize();
            m_image[i].rectTransform.sizeDelta = new UnityEngine.Vector2(m_image[i].rectTransform.sizeDelta.x / 100f, m_image[i].rectTransform.sizeDelta.y / 100f);
            UnityEngine.Sprite _sprite = m_image[i].sprite;
            // The sprite pivot is in pixels, so dividing by the rect size gives the 0 to 1 pivot a
            // RectTransform expects; pivot (200, 0) on a 400 by 200 sprite becomes (0.5, 0).
            m_image[i].rectTransform.pivot = new UnityEngine.Vector2(_sprite.pivot.x / _sprite.rect.width, _sprite.pivot.y / _sprite.rect.height);
        }
    }
}
