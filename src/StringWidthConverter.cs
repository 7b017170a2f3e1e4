/*
 * Converts strings between half-width and full-width forms by shifting every character code by
 * 0xFEE0, the offset between ASCII 0x21–0x7E and the Unicode full-width block.
 */
using UnityEngine;

public class StringWidthConverter : MonoBehaviour {
    /// <summary>
    /// 半角全角の文字のUnicode番号ずれ
    /// </summary>
    private const int ConvertionConstant = 0xFEE0; // 65248

    /// <summary>
    /// 半角数字を全角文字に変換
    /// </summary>
    /// <param name="halfWidthStr">全角数字に変換する半角数字</param>
    /// <returns>返還後の全角数字</returns>
    public static string ConvertToFullWidth(string halfWidthStr) {
        // Starts as null, so an empty input returns null rather than an empty string. For example,
        // '1' (0x31) becomes 0xFF11, and '.' becomes the full-width full stop.
        string fullWidthStr = null;
        for (int i = 0; i < halfWidthStr.Length; i++) {
            fullWidthStr += ((char)(halfWidthStr[i] + ConvertionConstant)).ToString();
        }
        return fullWidthStr;
    }

    /// <summary>全角文字を半角に変換</summary>
    public static string ConvertToHalfWidth(string fullWidthStr) {
        string halfWidthStr = null;
        for (int i = 0; i < fullWidthStr.Length; i++) {
            // Subtracts the same offset from every character, including any that are not
            // full-width.
            halfWidthStr += ((char)(fullWidthStr[i] - ConvertionConstant)).ToString();
        }
        return halfWidthStr;
    }
}
