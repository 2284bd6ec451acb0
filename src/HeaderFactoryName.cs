/*
 * Copies the given name straight into a label, with no checks or formatting.
 */
using UnityEngine;

public class HeaderFactoryName : MonoBehaviour {
	public UILabel factoryName;

	public void setParamater(string name) {
		factoryName.text = name;
	}
}
