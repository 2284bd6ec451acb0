/*
 * Loads the event icon texture and resizes the BoxCollider to its width and height, so a 200 by 80
 * texture gives a 200×80×1 tap area. A tap opens EventLanding unless input is blocked.
 */
using UnityEngine;
using System.Collections;

public class PointEventIcon : MonoBehaviour
{
    [SerializeField]
    private BoxCollider myBox;
    [SerializeField]
    private TextureLoader txLoader;


    public IEnumerator loadIcon(string path)
    {
        yield return StartCoroutine(txLoader.Load(path, true));
        myBox.size = new Vector3(txLoader.getTextureWidth(), txLoader.getTextureHeight(), 1);
    }

    public void onTouchIcon()
    {
        if (Scene.fButtonEnable == false || HomeScene.s_IsDontAction) {
            return;
        }
        SceneManager.Instance.SetNextSceneAdditive("EventLanding", true);
    }
}
