/*
 * Lets UI rendered into a render texture receive clicks where that texture is displayed on screen,
 * by remapping the pointer into texture pixels before the standard raycast.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CustomGraphicRaycaster : GraphicRaycaster
{

    private RectTransform m_renderImage;
    private void Awake()
    {
        m_renderImage = GameManager.I.screenImage;
    }

    public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
    {
        // RectTexture取得
        if (eventCamera == null || eventCamera.targetTexture == null)
        {
            // 元だと処理飛ばしてるから飛ばす
            base.Raycast(eventData, resultAppendList);
            return;
        }
        var rect = new Rect(0, 0, eventCamera.targetTexture.width, eventCamera.targetTexture.height);

        // 画面上の座標にrender Textureの左が0、右が1とした比率をかける
        Vector3[] corners = new Vector3[4];
        m_renderImage.GetWorldCorners(corners);
        // Corners 0, 1 and 2 are the image's bottom-left, top-left and top-right. A pointer at the
        // image's center normalizes to (0.5, 0.5), which maps to half the texture's width and
        // height.
        Vector2 screenPos = Rect.PointToNormalized(new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[1].y - corners[0].y), eventData.position);

        // This overwrites eventData.position in place, so anything that later reads the same event
        // sees texture coordinates.
        eventData.position = Rect.NormalizedToPoint(rect, screenPos);

        base.Raycast(eventData, resultAppendList);
    }
}
