/*
 * Holds a character's name, cv and profile text and writes them into three labels, wrapping the
 * cv. For example, cv "X" shows as "(CV:X)".
 */
using UnityEngine;

public struct ProfileData {
    public string name;
    public string cv;
    public string profile;

    public ProfileData(string name, string cv, string profile) {
        this.name = name;
        this.cv = cv;
        this.profile = profile;
    }
}

public class PreLoadProfile : MonoBehaviour {
    [SerializeField]
    private UILabel name;
    [SerializeField]
    private UILabel cv;
    [SerializeField]
    private UILabel profile;

    public void setProfile(ProfileData data) {
        name.text = data.name;
        cv.text = "(CV:" + data.cv + ")";
        profile.text = data.profile;
    }
}
