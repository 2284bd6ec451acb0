/*
 * Sets the popup's label to a fixed stamina recovery message at Start.
 */
using UnityEngine;

public class StaminaPopup : MonoBehaviour {

    [SerializeField]
    private UILabel message;
    
    void Start(){
        message.text = "家電石を○個使用して\n体力を全回復\nさせることができます";
    }
    
    void Update(){
        
    }
}
