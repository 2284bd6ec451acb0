/*
 * Once the first child's UITexture exists, moves its pivot to the top and raises this object by
 * half the texture height, so the child swings around its top edge.
 */
using UnityEngine;

public class ADVPendulumHelper : MonoBehaviour {
    private bool isInitialized;

    private void Update()
    {
        if (!isInitialized && transform.childCount > 0)
        {
            var child = transform.GetChild(0);
            var uiTex = child.GetComponent<UITexture>();

            // NGUIの初回生成時にだけ値がセットされるのでピボット位置判定で初期化するかどうかを判定
            if (uiTex.pivot != UIWidget.Pivot.Top)
            {
                uiTex.pivot = UIWidget.Pivot.Top;
                // Sets rather than offsets the position: for a 200-pixel-high texture this object
                // is placed at (0, 100).
                transform.localPosition = new Vector3(0, uiTex.height/2f);
                uiTex.transform.localPosition = Vector3.zero;

                isInitialized = true;
            }

        }
    }
}
