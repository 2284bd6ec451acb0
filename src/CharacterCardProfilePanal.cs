/*
 * Copies four caller-supplied strings into four serialized labels. LeaderSelectController fills
 * them from the selected card's category, sub name, display name and explanation.
 */
using UnityEngine;
using libmwf;

public class CharacterCardProfilePanal : MonoBehaviour {

    [SerializeField]
    private UILabel categoryLabel;
    [SerializeField]
    private UILabel productLabel;
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel explanationLabel;

    public void setParameter(string category,string product, string name, string explanation){
        categoryLabel.text = category;
        productLabel.text = product;
        nameLabel.text = name;
        explanationLabel.text = explanation;
    }
}
