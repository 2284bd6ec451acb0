/*
 * Runs a serial code entry screen. Initialize looks up four tweeners by name and starts the submit
 * button disabled. LoadCoroutine shows the title and input panels. Typing enables the button once
 * there is text, and pushInputButton hides the input and runs connectToServer. That coroutine
 * sends the code, waits for the reply, and shows either the error panel, with a message picked
 * from the result flags, or the completion panel with the reward text. isInputSuccess tells the
 * back button whether to return to the input form or leave the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PRcodeScene : Scene {
    public const string PRCODE_ERROR_TEXT_LIMIT = "入力が制限されています。\n一定期間の時間を置いて再度入力をしてください。";
    public const string PRCODE_ERROR_TEXT_TIME = "入力されたシリアルコードは無効です。\n受け取り期間が過ぎています。";
    public const string PRCODE_ERROR_TEXT_MISS = "無効なシリアルコードです。";
    public const string PRCODE_COMP_TEXT_MESSAGE = "を獲得しました。\n特典はメールから受け取れます。";

    /// <summary>
    /// Set true when the completion panel is shown. pushBackButton and pushSubmitButton clear it
    /// after starting returnInput.
    /// </summary>
    public bool isInputSuccess;
    
	public MultiTweenerController tween;
	public MultiTweenerController tweenInput;
	public MultiTweenerController tweenComp;
	public MultiTweenerController tweenError;

	[SerializeField]
	private UILabel errorLabel;
	[SerializeField]
	private UILabel compLabel;
	
	[SerializeField]
	private UIInput serialCode;
	[SerializeField]
	private UISprite setSerialCodeButton;
	[SerializeField]
	private UISprite setSerialCodeButtonText;
	
	/// <summary>
	/// True only while the serial code field has at least one character. It drives the submit
	/// button's collider and color.
	/// </summary>
	private bool isValid;


    protected override void Initialize() {
        tween = MultiTweenerController.GetTweener(this.gameObject, "title");
        tweenInput = MultiTweenerController.GetTweener(this.gameObject, "input");
        tweenComp = MultiTweenerController.GetTweener(this.gameObject, "comp");
        tweenError = MultiTweenerController.GetTweener(this.gameObject, "error");
        // isValid is still false here, so the button starts gray and untappable until text is
        // entered.
        checkButtonEnable ();
        errorLabel.text = string.Empty;
    }

    protected override IEnumerator LoadCoroutine() {
        // The header has to be loaded before its navigate message can be set below.
        yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter(5.0f));
        
        // nablaも一緒に流れるのでヘッダー文言は直接いれる
        HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
        string[] tmpMessages = {"シリアルコードを入力してください。"};
        if (hfScene) {
            hfScene.setNavigateMessage(tmpMessages);
        }
        
		if (tween != null) {
			tween.Play(true);
		}
		if (tweenInput != null) {
			tweenInput.Play(true);
		}
        // Only the title tween is awaited. The input tween plays alongside it.
        if (tween != null) {
            yield return StartCoroutine(tween.WaitTween());
        }
    }

    protected override IEnumerator EndCoroutine() {

		if (tween != null) {
			tween.Play(false);
		}
		if (tweenComp != null) {
			tweenComp.Play(false);
		}
		if (tweenInput != null) {
			tweenInput.Play(false);
		}
        if (tween != null) {
            yield return StartCoroutine(tween.WaitTween());
        }
    }
	
	// OtherMenuに戻る
    public void pushBackButton() {
        // From the completion panel, back returns to the input form instead of leaving for
        // OtherMenu.
        if (isInputSuccess) {
            StartCoroutine(returnInput());
			isInputSuccess = false;
		} else {
            SceneManager.Instance.SetNextSceneAdditive("OtherMenu");
        }
    }
	
	// メール一覧に移動する
	public void pushMailButton() {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2", 0.5f);
        SceneManager.Instance.multiLoad(24713, 0, null, false, true, string.Empty, true);
        MailScene.SetReturnScene(MailScene.ReturnScene.Friend);
        SceneManager.Instance.SetNextSceneAdditive("mail");
    }
	
	// 確定ボタンを押した
	public void pushSubmitButton() {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2", 0.5f);
		// Submit from the completion panel takes the same path as back, returning to the input
		// form.
		StartCoroutine(returnInput());

		isInputSuccess = false;
	}
	
	// errorダイアログの送りボタンを押した
	public void pushErrorButton() {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2", 0.5f);
		if (tweenError != null) {
			tweenError.Play(false);
		}
		if (tweenInput != null) {
			tweenInput.Play(true);
		}
		if (tween != null) {
			tween.Play(true);
		}
	}

	// inputダイアログの送りボタンを押した
	public void pushInputButton() {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2", 0.5f);
		if (tweenInput != null) {
			tweenInput.Play(false);
		}
		if (tween != null) {
			tween.Play(false);
		}
		// サーバー通信
		StartCoroutine(connectToServer());
	}
	
	// シリアルコードが入力された
	public void changeSerialCode() {
		validate();
	}
	
	private void validate() {
		isValid = false;
		// Only length is checked, so any non-empty text, including spaces, enables the button.
		if (serialCode.text.Length != 0) {
			isValid = true;
		}
		checkButtonEnable();
	}
	
	private void checkButtonEnable() {
		// Turning off the collider stops taps, and the gray tint shows the disabled state on both
		// the button and its text.
		setSerialCodeButton.collider.enabled = isValid;
		Color color = isValid ? Color.white : Color.gray;
		
		setSerialCodeButton.color = color;
		setSerialCodeButtonText.color = color;		
	}

	// サーバーにおくる
	private IEnumerator connectToServer(){
        ConnectorManager cm = ConnectorManager.getInstance;
		int priority = 129;
		string url = "OnetimeCode/input";
		List<P_GET> reqGets = new List<P_GET>();
		reqGets.Add(new P_GET(0, "code", serialCode.text));
		// The value 129 also serves as the key for waitConnectionByType and getFinishedConnection
		// below, so all three must match.
		cm.createConnectInstance<inputSerialCodeResult>(priority, url, reqGets, true);
		
		yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(129));
		
		List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(129);
        inputSerialCodeResult res = null;
		// If several connections have finished, res keeps the last one's result. Each connection
		// is deleted after it is read.
		if ( clist.Count > 0 ){
			foreach( CONNECTION_DATA c in clist ){
                res = c.c.getResult<inputSerialCodeResult>();
                ConnectorManager.getInstance.deleteConnection(c);
			}
		}
		// 成功したか
        if (res == null || !res.result) {
            if (res != null && res.isLimit) {
                errorLabel.text = PRCODE_ERROR_TEXT_LIMIT;
            } else if (res != null && res.isTime) {
                errorLabel.text = PRCODE_ERROR_TEXT_TIME;
            } else {
                errorLabel.text = PRCODE_ERROR_TEXT_MISS;
            }
            
            // ResizeHeight plus MakePixelPerfect let the label grow to fit messages with more than
            // one line.
            errorLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
            errorLabel.MakePixelPerfect();
            //エラー
            if (tweenError != null) {
                tweenError.Play();
            }
		} else {
            // 完了表示
			setCompLabel(res.eventName, res.rewardItemList);
			isInputSuccess = true;
	        // The title tween was hidden by pushInputButton. Waiting for it to finish keeps the
	        // completion panel from appearing before the hide ends.
	        if (tween != null) {
	            yield return StartCoroutine(tween.WaitTween());
	        }
            if (tweenComp != null) {
                tweenComp.Play();
            }
            if (tween != null) {
                tween.Play();
            }
		}
    }
	/// <summary>
	/// Builds the reward text as the event name, "で", then "name×count" items joined by commas,
	/// then the completion message. For example, event "E" with items A×2 and B×1 gives
	/// "EでA×2,B×1を獲得しました。…". An empty list gives "Eで" followed by the message.
	/// </summary>
	public void setCompLabel(string eventName, SerialCodeItem[] ItemList ) {
            
		string descLabel = string.Empty;
		descLabel += eventName + "で";
		// isFirst becomes true after the first item, so a comma goes before every item except the
		// first.
		bool isFirst = false;
		foreach (SerialCodeItem item in ItemList) {
			if (isFirst) {
				descLabel += ",";
			} else {
				isFirst = true;
			}
			
			descLabel += item.name;
			descLabel += "×";
			descLabel += item.count;
		}
		descLabel += PRCODE_COMP_TEXT_MESSAGE;
		
		if (compLabel != null) {
			compLabel.text = descLabel;
			compLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
			compLabel.MakePixelPerfect();
		}
		
	}


	// 戻るボタンを押した
	private IEnumerator returnInput() {
		// Hides the completion and title panels, waits for the title tween, then shows the input
		// and title again.
		if (tweenComp != null) {
			tweenComp.Play(false);
		}
		if (tween != null) {
			tween.Play(false);
		}
		if (tween != null) {
			yield return StartCoroutine(tween.WaitTween());
		}
		if (tweenInput != null) {
			tweenInput.Play(true);
		}
		if (tween != null) {
			tween.Play(true);
		}
	}
	
	
}
