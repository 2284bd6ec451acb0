/*
 * Holds the in-battle menu header: the quest and stage names, the current and maximum wave
 * sprites, and a collider panel shown between openMenu and closeMenu. SetWaveCountSprite hides
 * effect particles and closeMenu shows them again, so the two calls pair up.
 */
using UnityEngine;

public class MenuWindow : MonoBehaviour {

	public GameObject	onCloseTarget;
	public string		onCloseMessage;
	public UILabel		areaName;
	public UILabel		stageName;

	public UISprite		waveValue;
	public UISprite		waveValueMax;
	public GameObject	colliderPanel;
	private int			waveCount;
	private int			waveCountMax;

#region メソッド

	public int WaveCount
	{
		set{ waveCount = value; }
	}

	public int WaveCountMax
	{
		set{ waveCountMax = value; }
	}

#endregion

	// Use this for initialization
	void Start ()
	{
		colliderPanel.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable(){

	}

	public void pushCloseButton()
	{
	}

	public void SetParameter(string questName, string stageName){

		// 発見したエリア名
		if( areaName != null ) {
			this.areaName.text = questName;
		}
		// 戦場名
		if( this.stageName != null ) {
			this.stageName.text = stageName;
		}
	}
#region 非同期処理
	public void openMenu()
	{
		colliderPanel.gameObject.SetActive(true);
	}
	public void closeMenu()
	{
		SingletonMonoBehaviour<EffectManager>.Instance.DispParticle(true);
		colliderPanel.gameObject.SetActive(false);
	}
#endregion

	public void SetWaveCountSprite(int _wave, int _waveMax )
	{
		waveCount		= _wave;
		waveCountMax	= _waveMax;

		SingletonMonoBehaviour<EffectManager>.Instance.DispParticle(false);

		// Single digits are zero-padded, so wave 3 gives "wave03"; values of 10 and above are used
		// as they are, so wave 12 gives "wave12".
		if (waveCount <= 9) {
			waveValue.spriteName = "wave0" + waveCount;
		}
		else {
			waveValue.spriteName = "wave" + waveCount;
		}

		if (waveCountMax <= 9) {
			waveValueMax.spriteName = "wave0" + waveCountMax;
		}
		else {
			waveValueMax.spriteName = "wave" + waveCountMax;
		}
	}
}
