/*
 * Empty component that is handed to result runnables as their support object; it adds no behavior.
 */
using UnityEngine;

public class TutorialResultSuppotObject:MonoBehaviour {
}
