/*
 * Slides between a list of child objects by tweening this object with a TweenPosition, keeping
 * only the selected child active at rest. initialize jumps to one child without animation. move
 * places the target child one padding step beside the current one and tweens the container one
 * step the other way. endAnimation runs when the tween finishes; it hides the old child and
 * commits the new index, while isAnimation blocks further moves until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlideMoverObject : MonoBehaviour {

    public int SelectIndex {
        get { return selectIndex; }
    }

    public int MaxIndex {
        get { return objectList.Count; }
    }

    public bool IsAnimation {
        get { return isAnimation; }
    }

    [SerializeField]
    private int selectIndex;
    [SerializeField]
    private Vector3 padding;
    [SerializeField]
    private TweenPosition mover;
    [SerializeField]
    private List<GameObject> objectList;

    private bool isAnimation = false;

    public void initialize(int index) {

        foreach (GameObject obj in objectList) {
            obj.SetActive(false);
        }
        gameObject.transform.localPosition = Vector3.zero;

        // An index at or past the count leaves every child hidden and keeps the previous
        // selectIndex.
        if (MaxIndex <= index) {
            return;
        }

        selectIndex = index;
        objectList[selectIndex].transform.localPosition = Vector3.zero;
        objectList[selectIndex].gameObject.SetActive(true);

        isAnimation = false;
    }

    public void move(int index) {

        if (index >= MaxIndex || IsAnimation || selectIndex == index) {
            return;
        }

        isAnimation = true;

        // Example: padding (600,0,0), moving from 1 to 2. The offset is (-600,0,0), so child 2 is
        // placed at child 1's position +600 and the container tweens by -600, which brings child 2
        // into view.
        Vector3 paddingOffset = (index > selectIndex) ? -padding : padding;
        objectList[index].gameObject.SetActive(true);
        objectList[index].transform.localPosition = objectList[selectIndex].transform.localPosition + -paddingOffset;

        mover.from = mover.transform.localPosition;
        mover.to = mover.transform.localPosition + paddingOffset;

        mover.SetOnFinished(() => {endAnimation(index, objectList[selectIndex].transform.localPosition + -paddingOffset); });
        mover.ResetToBeginning();
        mover.PlayForward();
    }

    public void endAnimation(int nextIndex, Vector3 position) {
        objectList[selectIndex].gameObject.SetActive(false);
        objectList[nextIndex].gameObject.SetActive(true);
        objectList[nextIndex].gameObject.transform.localPosition = position;
         
        selectIndex = nextIndex;
        isAnimation = false;
    }
}
