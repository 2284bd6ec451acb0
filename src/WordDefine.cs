/*
 * Supplies the fixed Japanese wording for the game's dialogs and screens: mail and gift windows,
 * friend requests, selling, enhancing and modifying characters, the shop, login bonuses, invite
 * codes, support mail, sharing, startup notices, credits and ranking and event labels. It also
 * holds static tables for character profiles, loading tips, the intro story, tutorial battle lines
 * and help entries. Nothing here computes a value. Callers read the members directly, and some
 * strings are fragments joined around a runtime value (FRONT/BACK and numbered pairs) or templates
 * with {0}/{1} slots for string.Format. Const members are compiled into every caller, so changing
 * one only takes effect once the callers are rebuilt; the array fields are created once, the first
 * time the class is used.
 */
using UnityEngine;

/// <summary>
/// 各Windowで使用する共通の文言
/// </summary>

public class WordDefine{
	///////////////////////////////////////////////
	// Title【MessageConfirmWindow】
	///////////////////////////////////////////////
	public const string MESSAGE_CONFIRM_WINDOW_TITLE_DELETE   = "一括削除";
	///////////////////////////////////////////////
	// Explanation【MessageConfirmWindow】
	///////////////////////////////////////////////
	public const string MESSAGE_CONFIRM_WINDOW_MESSAGE_DELETE = "メールの一括削除を行います。\n未読状態の手紙は削除されません。\n\n削除したメールはなくなります。\n本当によろしいですか";

	///////////////////////////////////////////////
	// Title【ItemWindow】
	///////////////////////////////////////////////
	public const string MESSAGE_ITEM_WINDOW_TITLE_SUCCESS  = "受け取り完了";
	/// <summary>
	/// Failure title for the item window; it is meant to be shown with
	/// MESSAGE_ITEM_WINDOW_MESSAGE_FAILED so that the heading and the body describe the same
	/// outcome.
	/// </summary>
	public const string MESSAGE_ITEM_WINDOW_TITLE_FAILED   = "これ以上受けとれません";
	///////////////////////////////////////////////
	// Explanation【ItemWindow】
	///////////////////////////////////////////////
	public const string MESSAGE_ITEM_WINDOW_MESSAGE_SUCCESS = "以下の贈り物を受け取りました";
	/// <summary>
	/// The embedded \n is a hard line break inside the window body, so rewording this text may also
	/// mean moving the break to keep both lines balanced.
	/// </summary>
	public const string MESSAGE_ITEM_WINDOW_MESSAGE_FAILED  = "上限を超えているため\n受け取れない贈り物があります。";

	///////////////////////////////////////////////
	// Title【ResultWindow】
	///////////////////////////////////////////////
	public const string MESSAGE_RESULT_DELETE_TITLE           = "一括削除";
	///////////////////////////////////////////////
	// Explanation【ResultWindow】
	///////////////////////////////////////////////
	public const string MESSAGE_RESULT_DELETE_MESSAGE_SUCCESS = "一括削除を行いました。";
	/// <summary>
	/// Result body for a bulk delete that found nothing it could remove; it pairs with
	/// MESSAGE_RESULT_DELETE_TITLE in the same way as the success text above.
	/// </summary>
	public const string MESSAGE_RESULT_DELETE_MESSAGE_FAILED = "削除できるメールがありません。";

	///////////////////////////////////////////////
	// Title【IbjectConfirmWindow】
	///////////////////////////////////////////////
	public const string MESSAGE_NON_MESSAGE_TITLE    = "一括受け取り";
	///////////////////////////////////////////////
	// Explanation【IbjectConfirmWindow】
	///////////////////////////////////////////////
	public const string MESSAGE_NON_MESSAGE_SUCCESS  = "すでに受け取り済みです";
	///////////////////////////////////////////////
	// Title【ConfirmAcceptWindow】
	///////////////////////////////////////////////
	public const string PERMIT_WINDOW_TITLE = "フレンド承認失敗";
	///////////////////////////////////////////////
	// Explanation【ConfirmAcceptWindow】
	///////////////////////////////////////////////
	public const string PERMIT_ERROR          = "承認処理に失敗しました";
	/// <summary>
	/// The OVERFROW spelling is part of the identifier that callers reference; renaming it means
	/// updating every reference. This one ends with a full stop, unlike the target-side message
	/// below.
	/// </summary>
	public const string PERMIT_OVERFROW_SELF  = "自分のフレンドがいっぱいです。";
	/// <summary>
	/// Same meaning as FRIEND_REQUEST_RESULT_OVERFLOWTARGET but without the trailing full stop; the
	/// two are separate constants, so editing one leaves the other unchanged.
	/// </summary>
	public const string PERMIT_OVERFROW_TARGET= "相手のフレンドがいっぱいです";
	/// <summary>
	/// Shown when approval is attempted for someone who is already a friend;
	/// FRIEND_REQUEST_RESULT_ISFRIEND says the same thing in different words for the request flow.
	/// </summary>
	public const string PERMIT_PERMITTED      = "既にフレンドになっています。";
	///////////////////////////////////////////////
	// Title【ConfirmRejectWindow】
	///////////////////////////////////////////////
	public const string FRIEND_REJECT_WINDOW_TITLE           = "フレンド拒否失敗";
	///////////////////////////////////////////////
	// Explanation【ConfirmRejectWindow】
	///////////////////////////////////////////////
	public const string FRIEND_REJECT_ERROR = "拒否処理に失敗しました";

	///////////////////////////////////////////////
	// Title【Friend_Request】
	///////////////////////////////////////////////
	public const string FRIEND_SERCH_RESULT_NOTFOUND = "存在しないIDです。";
	/// <summary>
	/// Identical text to FRIEND_REQUEST_RESULT_MYSELF further down, but held in its own constant,
	/// so wording changes have to be made in both places to stay consistent.
	/// </summary>
	public const string FRIEND_SERCH_RESULT_MYSELF = "自分には申請できません。";
	/// <summary>
	/// Generic request failure, for cases not covered by the more specific FRIEND_REQUEST_RESULT_*
	/// texts below.
	/// </summary>
	public const string FRIEND_REQUEST_RESULT_ERROR = "フレンド申請に失敗しました。";
	/// <summary>
	/// Success text for the request flow; it sits under the Title heading but reads as a message
	/// body.
	/// </summary>
	public const string FRIEND_REQUEST_RESULT_SUCCESS = "フレンド申請を行いました。";
	///////////////////////////////////////////////
	// Explanation【Friend_Request】
	///////////////////////////////////////////////
	public const string FRIEND_REQUEST_RESULT_OVERFLOWSELF = "自分のフレンドがいっぱいです。";
	/// <summary>
	/// Ends with a full stop, whereas PERMIT_OVERFROW_TARGET does not; the two are independent
	/// constants.
	/// </summary>
	public const string FRIEND_REQUEST_RESULT_OVERFLOWTARGET = "相手のフレンドがいっぱいです。";
	/// <summary>
	/// Used for a target who already has a pending request, as distinct from
	/// FRIEND_REQUEST_RESULT_ISFRIEND for an existing friend.
	/// </summary>
	public const string FRIEND_REQUEST_RESULT_ISREQUEST = "フレンド申請済みです。";
	/// <summary>
	/// Request-side counterpart of PERMIT_PERMITTED, with different wording.
	/// </summary>
	public const string FRIEND_REQUEST_RESULT_ISFRIEND = "すでにフレンドです。";
	/// <summary>
	/// Duplicates FRIEND_SERCH_RESULT_MYSELF character for character.
	/// </summary>
	public const string FRIEND_REQUEST_RESULT_MYSELF = "自分には申請できません。";

	///////////////////////////////////////////////
	//売却
	///////////////////////////////////////////////
	//Title
	public const string SALE_RARE_WARNING_TITLE              = "レア以上の\n家電少女が含まれています。";
	/// <summary>
	/// The same text appears again in COMPOSITION_AUTO_MISSION_WARNING_TITLE and
	/// EVOLUTION_AUTO_MISSION_WARNING_TITLE; each is its own constant, so they can drift apart if
	/// only one is edited.
	/// </summary>
	public const string SALE_AUTO_MISSION_WARNING_TITLE      = "出張中の家電少女が選択されています。";
	/// <summary>
	/// Heading for the normal confirmation step, as opposed to the two warning titles above.
	/// </summary>
	public const string SALE_CONFIRMATION_TITLE              = "出荷確認";
	/// <summary>
	/// Title paired with SALE_NOT_CARD_EXPLANATION when there is nothing to select.
	/// </summary>
	public const string SALE_NOT_CARD_TITLE                  = "出荷";

	//Explanation
	public const string SALE_RARE_WARNING_EXPLANATION        = "出荷後、選択された\n家電少女はなくなります。\n本当によろしいですか？";
	/// <summary>
	/// Same wording as the composition and evolution mission warnings at the other
	/// *_AUTO_MISSION_WARNING_EXPLANATION constants.
	/// </summary>
	public const string SALE_AUTO_MISSION_WARNING_EXPLANATION= "出張が無効になりますがよろしいですか？";
	/// <summary>
	/// Ends with \n, so whatever text is appended after it starts on a new line;
	/// SALE_CONFIRMATION_EXPLANATION_BOTTOM supplies the closing question.
	/// </summary>
	public const string SALE_CONFIRMATION_EXPLANATION_TOP    = "選択した家電少女をまとめてゴールドにします。\n";
	/// <summary>
	/// Closing line of the confirmation body, kept separate from TOP so that other text can be
	/// placed between the two parts.
	/// </summary>
	public const string SALE_CONFIRMATION_EXPLANATION_BOTTOM = "本当によろしいですか？";
	/// <summary>
	/// Same wording as EVOLUTION_NOT_CARD_WARNING_EXPLANATION, held separately.
	/// </summary>
	public const string SALE_NOT_CARD_EXPLANATION            = "選択できる家電少女がいません。";

	///////////////////////////////////////////////
	//合成
	///////////////////////////////////////////////
	//Title
	public const string COMPOSITION_RARE_WARNING_TITLE         = "素材にR以上が含まれています";
	/// <summary>
	/// Warning title used when a material matches the base character.
	/// </summary>
	public const string COMPOSITION_SAME_WARNING_TITLE         = "同じ家電少女が素材に含まれています。";
	/// <summary>
	/// Third copy of the "character is on a business trip" title, alongside the sale and evolution
	/// versions.
	/// </summary>
	public const string COMPOSITION_AUTO_MISSION_WARNING_TITLE = "出張中の家電少女が選択されています。";
	/// <summary>
	/// Short label for the case where the level cap can be raised; its counterpart below carries
	/// the spelling BREAKE as part of its identifier.
	/// </summary>
	public const string COMPOSITION_STANDBY_LIMIT_BREAK        = "拡張性UP";
	/// <summary>
	/// Negative counterpart of COMPOSITION_STANDBY_LIMIT_BREAK; the identifier keeps the spelling
	/// NON_LIMIT_BREAKE.
	/// </summary>
	public const string COMPOSITION_STANDBY_NON_LIMIT_BREAKE   = "拡張性UPできません";
	
	//Explanation
	public const string COMPOSITION_RARE_WARNING_EXPLANATION         = "強化後、選択された家電少女は\nいなくなります。\n本当によろしいですか？";
	/// <summary>
	/// Matches SALE_AUTO_MISSION_WARNING_EXPLANATION and EVOLUTION_AUTO_MISSION_WARNING_EXPLANATION
	/// word for word.
	/// </summary>
	public const string COMPOSITION_AUTO_MISSION_WARNING_EXPLANATION = "出張が無効になりますがよろしいですか？";

	/// <summary>
	/// Close to COMPOSITION_RARE_WARNING_EXPLANATION but names the materials specifically; the two
	/// strings are not interchangeable if exact wording matters.
	/// </summary>
	public const string POPUP_TEXT_RARE_DESCRIPTION            = "強化後、素材に選択された家電少女は\nいなくなります。\n本当によろしいですか？";
	/// <summary>
	/// Three-line popup body; each \n marks where a line ends in the dialog.
	/// </summary>
	public const string POPUP_TEXT_LIMIT_BREAK_DESCRIPTION     = "ベースの家電少女のレベル上限が\nアップします。\n強化してもよろしいですか？";
	/// <summary>
	/// Covers the case where a duplicate material is chosen but the cap is already at its maximum,
	/// which is the situation COMPOSITION_STANDBY_NON_LIMIT_BREAKE labels.
	/// </summary>
	public const string POPUP_TEXT_NOT_LIMIT_BREAK_DESCRIPTION = "同じ家電少女が素材に選択されています。\n拡張性が最大のため拡張性UPできませんが、\n強化してもよろしいですか？";
	
	/// <summary>
	/// Fragments of a multi-part result message. The single particle "は" follows a character name
	/// that is supplied at runtime.
	/// </summary>
	public const string COMPOSITION_PRODUCTION_MESSAGE_TEXT_1_1 = "は";
	/// <summary>
	/// TEXT_2_1 and TEXT_2_2 are split so that a value can sit between them; for example "EXPを" +
	/// 250 + "獲得した！".
	/// </summary>
	public const string COMPOSITION_PRODUCTION_MESSAGE_TEXT_2_1 = "EXPを";
	/// <summary>
	/// Closing half of the EXP line begun by TEXT_2_1.
	/// </summary>
	public const string COMPOSITION_PRODUCTION_MESSAGE_TEXT_2_2 = "獲得した！";
	/// <summary>
	/// Opening half of the level line; the value goes between this and TEXT_3_2, for example "LVが"
	/// + 3 + "上昇した！".
	/// </summary>
	public const string COMPOSITION_PRODUCTION_MESSAGE_TEXT_3_1 = "LVが";
	/// <summary>
	/// Same ending text as LIMIT_BREAK_PRODUCTION_BACK, held as a separate constant.
	/// </summary>
	public const string COMPOSITION_PRODUCTION_MESSAGE_TEXT_3_2 = "上昇した！";

	//改造
	//Title
	public const string EVOLUTION_NOT_CARD_WARNING_TITLE         = "改造";
	/// <summary>
	/// Identical to the sale and composition mission warning titles.
	/// </summary>
	public const string EVOLUTION_AUTO_MISSION_WARNING_TITLE     = "出張中の家電少女が選択されています。";

	//Explanation
	public const string EVOLUTION_NOT_CARD_WARNING_EXPLANATION         = "選択できる家電少女がいません。";
	/// <summary>
	/// FRONT ends with "Lvを" and BACK begins with "にする", so the required level goes between them;
	/// for example FRONT + 30 + BACK gives a sentence asking for Lv 30.
	/// </summary>
	public const string EVOLUTION_LV_WARNING_EXPLANATION_FRONT         = "この家電少女を改造するには、\nLvを";
	/// <summary>
	/// Second half of the level requirement sentence started by
	/// EVOLUTION_LV_WARNING_EXPLANATION_FRONT.
	/// </summary>
	public const string EVOLUTION_LV_WARNING_EXPLANATION_BACK          = "にする必要があります。";
	/// <summary>
	/// Three-line body shown when a saved team exceeds its cost limit.
	/// </summary>
	public const string EVOLUTION_DECK_COST_OVER_WARNING_EXPLANATION   = "コストの上限を超えている\n編成があります。\n再度編成をしてください。";
	/// <summary>
	/// Third copy of the mission warning body, matching the sale and composition versions.
	/// </summary>
	public const string EVOLUTION_AUTO_MISSION_WARNING_EXPLANATION     = "出張が無効になりますがよろしいですか？";

	//クエスト受注画面
	public const string QUEST_FRIEND_SHORTAGE_TITLE      = "体力が不足しています";

	///////////////////////////////////////////////
	//編成・応援編成
	///////////////////////////////////////////////
	//Explanation
	public const string LIMIT_BREAK_PRODUCTION_FRONT         = "は\n拡張性UPして\n最大Lvが";
	/// <summary>
	/// Closes the message that LIMIT_BREAK_PRODUCTION_FRONT begins: FRONT starts with "は", so a
	/// character name comes before it, and the amount the max level rose goes between FRONT and
	/// this text.
	/// </summary>
	public const string LIMIT_BREAK_PRODUCTION_BACK          = "上昇した！";
	/// <summary>
	/// Shown when leaving team editing would discard unsaved changes.
	/// </summary>
	public const string DECK_EDIT_WARNING_EXPLANATION        = "編成への変更は反映されません。\nよろしいですか？";
	/// <summary>
	/// The identifier starts with DECL rather than DECK; callers reference it by that exact name.
	/// </summary>
	public const string DECL_EDIT_SAME_EDIT_WARNING_EXPLANATION = "同じ家電少女が編成されています。\n再度編成をしてください。";

	///////////////////////////////////////////////
	//所持金が足りない
	///////////////////////////////////////////////
	//Title
	public const string WARNING_MONEY_SHORTAGE_TITLE = "ゴールド不足";
	//Explanation
	public const string WARNING_MONEY_SHORTAGE_EXPLANATION = "ゴールドが不足しています。";

	///////////////////////////////////////////////
	//家電石研究所
	///////////////////////////////////////////////
	//Explanation
	public const string LABO_SHOP_LIST_EMPTY_BODY = "研究可能な施設がありません。";
	/// <summary>
	/// Two-line confirmation without a closing question mark, unlike most confirmation texts above.
	/// </summary>
	public const string LABO_TRADE_CONFIRMATION = "上記家電少女と交換します\n本当によろしいですか";
	/// <summary>
	/// Starts with \n, so the item or character name placed in front of it ends up on its own line
	/// above the rest of the message.
	/// </summary>
	public const string LABO_TRADE_COMPLETE = "\nを獲得しました。\nメールから受け取る事ができます。";

	///////////////////////////////////////////////
	//家電石購入
	///////////////////////////////////////////////
	//Title
	public const string SHOP_DO_NOT_SELL_TITLE = "お知らせ";
	//Explanation
	public const string SHOP_DO_NOT_SELL_BODY = "現在、家電石は販売しておりません。";
	/// <summary>
	/// One long line with no explicit breaks, so its layout depends entirely on the wrapping of the
	/// text component that shows it.
	/// </summary>
	public const string SHOP_PAYMENT_INFO_MAIN = "・フォントはロダンローズB。サイズは24 pt。行間は31.5pt。左寄せ。1行28文字入ります。あああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああ";
	/// <summary>
	/// Sub text under SHOP_PAYMENT_INFO_MAIN; like the main text, it has no line breaks.
	/// </summary>
	public const string SHOP_PAYMENT_INFO_SUB = "・ご相談窓口所在地：ああああああああああああ連絡先：http//ああああああああああああああ・phpああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああ";
	/// <summary>
	/// Holds exactly the same text as SHOP_PAYMENT_INFO_MAIN, but as a separate constant.
	/// </summary>
	public const string SHOP_SALE_INFO_MAIN = "・フォントはロダンローズB。サイズは24 pt。行間は31.5pt。左寄せ。1行28文字入ります。あああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああ";
	/// <summary>
	/// Holds exactly the same text as SHOP_PAYMENT_INFO_SUB.
	/// </summary>
	public const string SHOP_SALE_INFO_SUB = "・ご相談窓口所在地：ああああああああああああ連絡先：http//ああああああああああああああ・phpああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああ";
	/// <summary>
	/// The + joins constant literals, so the compiler folds them into one const string. The pieces
	/// are split only for readability and each ends with its own \n.
	/// </summary>
	public const string SHOP_SALE_CAUTIONS_MESSAGE_IOS = "AppStoreにおけるアイテム販売価格は、\nAppStore側が決定した独自の為替レートに\nより決定されます。\n" +
												"AppStore側の価格設定の変更により\n「家電石」の販売価格に変更が生じた場合、\n当社では、お知らせやサポートへの対応を\n致しかねる場合がございます。\n" +
												"あらかじめご了承ください。";
	/// <summary>
	/// Mirrors SHOP_SALE_CAUTIONS_MESSAGE_IOS, with the store name in both places as the only
	/// change; keep the two in step when editing either one.
	/// </summary>
	public const string SHOP_SALE_CAUTIONS_MESSAGE_ANDROID = "GooglePlayにおけるアイテム販売価格は、\nGooglePlay側が決定した独自の為替レートに\nより決定されます。\n" +
												"GooglePlay側の価格設定の変更により\n「家電石」の販売価格に変更が生じた場合、\n当社では、お知らせやサポートへの対応を\n致しかねる場合がございます。\n" +
												"あらかじめご了承ください。";

	///////////////////////////////////////////////
	//ログインボーナス
	///////////////////////////////////////////////
	public const string LOGIN_BONUS_ITEM_TEXT_TEMPLATE        = "{0}  {1}個";
	/// <summary>
	/// Format template: {0} takes a name and {1} a count, separated by two spaces. For example,
	/// string.Format of this with "チケット" and 3 gives "チケット  3枚". It differs from the template above
	/// only in its counter word.
	/// </summary>
	public const string LOGIN_BONUS_ITEM_TICKET_TEXT_TEMPLATE = "{0}  {1}枚";
	/// <summary>
	/// Name text for gold, suitable for the {0} slot of the item templates above.
	/// </summary>
	public const string LOGIN_BONUS_GOLD                      = "ゴールド";
	/// <summary>
	/// Name text for development points, in the same role as LOGIN_BONUS_GOLD.
	/// </summary>
	public const string LOGIN_BONUS_GACHAPT                   = "開発pt";
	/// <summary>
	/// Standalone greeting line with no slots.
	/// </summary>
	public const string LOGIN_BONUS_THANKS                    = "いつも遊んでくれてありがとう！";
	/// <summary>
	/// Begins with the particle "を", so it must be appended directly after the item text built from
	/// a template above.
	/// </summary>
	public const string LOGIN_BONUS_ACQUIRED                  = "を獲得しました。";
	/// <summary>
	/// {0} takes the day number; for example, string.Format with 7 gives "次回は7日目に", and the item
	/// text and LOGIN_BONUS_NOTICE follow it.
	/// </summary>
	public const string LOGIN_BONUS_NEXT_TEMPLATE             = "次回は{0}日目に";
	/// <summary>
	/// Begins with "を" and ends the sentence started by LOGIN_BONUS_NEXT_TEMPLATE and the item text
	/// that follows it.
	/// </summary>
	public const string LOGIN_BONUS_NOTICE                    = "を貰えますよ。";
		
	///////////////////////////////////////////////
	//名前入力
	///////////////////////////////////////////////
	public const string TUTORIAL_NAME_INPUT_WINDOW_TITLE = "名前入力";

	//使用できない文字へＮＧメッセージ
	public const string WORD_NG_WORD_WORNING = "使用できない文字列が含まれています。";
	//数が不適切な場合のメッセージ
	public const string WORD_OUT_OF_RANGE_WORNING = "名前は１文字以上、\n１０文字以内で入力してください。";

	///////////////////////////////////////////////
	//プレゼントコード
	///////////////////////////////////////////////
	//招待された場合のメッセージ
	public const string MESSAGE_INVITE_OK = "招待コードが認証されました";
	//招待コードの形式が不適切な場合のメッセージ
	public const string WORNING_CODE_NG = "招待コードが正しくありません。\nもう一度入力してください";
	//自分の招待コードを入力でエラー
	public const string WORNING_CODE_MYSELF = "自分の招待コードは登録できません";
	//すでに存在する場合のメッセージ
	public const string WORNING_CODE_EXISTS = "その招待コードすでに登録されています";
	//招待最大数ですの表示
	public const string WORNING_INVITE_MAX = "入力できる招待コードは、1人までです";
	//自分が招いた数を超えている場合
	public const string WORNING_INVITED_MAX = "入力した招待コードは、\n報酬を受け取る事ができる最大人数に\n達しています";
	/// <summary>
	/// Ends with \n followed by a full-width space, so the reward text inserted before
	/// MESSAGE_INVITE_REWARD_2 starts indented on the next line.
	/// </summary>
	public const string MESSAGE_INVITE_REWARD_1 = "招待した友だちがRANK5に到達すると\n　";
	/// <summary>
	/// Closes the sentence opened by MESSAGE_INVITE_REWARD_1 and the reward text between them.
	/// </summary>
	public const string MESSAGE_INVITE_REWARD_2 = "プレゼント！";
	
	///////////////////////////////////////////////
	//愛着度達成ボーナス
	///////////////////////////////////////////////
	public const string OPENSTORY_TEMPLATE = "愛着度達成ボーナス\n{0}\nのミニストーリーがオープンしました！\n給湯室に行ってみましょう。";

	///////////////////////////////////////////////
	//サポート
	///////////////////////////////////////////////
	//メールタイトル
	public const string SUPPORT_MAIL_TITLE = "【家電少女】お問い合わせ";
	//メールメッセージ
	public const string SUPPORT_MAIL_MESSAGE = "こちらにお問い合わせ内容をご記入ください" +
												"\n\n----\n" +
												"※以下はお客様のお問い合わせの対応に必要な情報です。\n" +
												"削除せずにそのまま送信してください。\n" +
												"工場名:{0}" +
												"\nフレンドコード:{1}\n";

	///////////////////////////////////////////////
	//SNSでの共有
	///////////////////////////////////////////////
	public const string SNS_COOP_DEBUG_TEXT = "テスト";
	//タイトル
	public const string SNS_COOP_TITLE_TEXT = "【家電少女】を一緒に遊んでくれる人募集中！\n";
	//フレンド登録
	public const string SNS_COOP_FRIEND_FRONT_TEXT = "ゲーム中に招待ID：";
	/// <summary>
	/// SNS_COOP_FRIEND_FRONT_TEXT and this text surround the player's invite ID, and the reward
	/// name then goes before SNS_COOP_REWARD_TEXT.
	/// </summary>
	public const string SNS_COOP_FRIEND_BACK_TEXT = "を入力すると、";
	/// <summary>
	/// Ends with \n, so the next piece of the shared post starts on a new line.
	/// </summary>
	public const string SNS_COOP_REWARD_TEXT = "がもらえるよ！\n";
	/// <summary>
	/// Fixed site address added to shared text; changing it changes every post built from these
	/// pieces.
	/// </summary>
	public const string SNS_COOP_OFFICIAL_WEB_SITE = "http://www.official-game-site.example/";
	//ツイートに表示されるハッシュタグ
	public const string TWITTER_HASHTAG = "#家電少女";

	///////////////////////////////////////////////
	//スタート認証後ダイアログ表示文言
	///////////////////////////////////////////////
	//警告や今後の見通しを知らせるダイアログ（特に何も無い時）
	public const string START_TITLE_TEXT_FUTURE_POLICY = "今後の方針";
	/// <summary>
	/// Same wording as START_MESSAGE_TEXT_NEW_INFO_NON, but a separate constant.
	/// </summary>
	public const string START_MESSAGE_TEXT_FUTURE_POLICY_NON = "新着情報はありません";

	//任意表示お知らせのダイアログ（特に何も無い時）
	public const string START_TITLE_TEXT_NEW_INFO = "サポート情報";
	/// <summary>
	/// Same wording as START_MESSAGE_TEXT_FUTURE_POLICY_NON.
	/// </summary>
	public const string START_MESSAGE_TEXT_NEW_INFO_NON = "新着情報はありません";

	//メンテナンス命令表示ダイアログ
	public const string START_TITLE_TEXT_MAINTENANCE = "メンテナンス中";

	//アップデート命令表示ダイアログ
	public const string START_TITLE_TEXT_UPDATE = "アップデート情報";
	/// <summary>
	/// The startup strings break lines with \r\n rather than the \n used above; keep that form when
	/// editing this group so line breaks look the same.
	/// </summary>
	public const string START_MESSAGE_TEXT_UPDATE = "新しいアップデートがあります。\r\nアップデートをしなくても遊べます。";
	/// <summary>
	/// Message for a required update, as opposed to START_MESSAGE_TEXT_UPDATE, which says play can
	/// continue without updating.
	/// </summary>
	public const string START_MESSAGE_TEXT_UPDATE_NEED = "プレイするにはアップデートが必要です。";
	//バトル終了後に電源を切ってしまった際の報酬不正対策ダイアログ
	public const string START_MESSAGE_TEXT_BATTLE = "進行中のクエストデータがあります。\r\n再開しますか？";
	/// <summary>
	/// Second-step confirmation after declining to resume, stating that the saved quest progress
	/// will be lost.
	/// </summary>
	public const string START_MESSAGE_TEXT_BATTLE_CONFIRM = "進行中のクエストデータは\r\n消えてしまいます。\r\n本当によろしいですか？";
	//キャッシュ保存場所をクリアを促すダイアログ
	public const string START_MESSAGE_TEXT_CACHECLEAR_TIELE = "キャッシュクリア";
	/// <summary>
	/// The TIELE spelling in the title constant names is part of the identifiers. This body has
	/// four lines, each ending in \r\n except the last.
	/// </summary>
	public const string START_MESSAGE_TEXT_CACHECLEAR_CONFIRM = "データの再ダウンロードを開始します。\r\nこの作業には3～5分程かかる場合があります。\r\n※家電石や家電少女等のプレイデータには影響ありません。\r\nよろしいですか？";
	//データ削除中
	public const string START_MESSAGE_TEXT_DELETEFILE_TIELE = "データ削除中";
	/// <summary>
	/// Ends with a trailing \r\n, which leaves an empty last line under the text.
	/// </summary>
	public const string START_MESSAGE_TEXT_DELETEFILE = "データ削除中\r\nしばらくおまちください。\r\n";
	/// <summary>
	/// Title shown after deletion finishes, paired with START_MESSAGE_TEXT_DELETED.
	/// </summary>
	public const string START_MESSAGE_TEXT_DELETED_TIELE = "削除完了";
	/// <summary>
	/// Tells the player that the data download screen opens next.
	/// </summary>
	public const string START_MESSAGE_TEXT_DELETED = "キャッシュをクリアしました。\r\nデータダウンロード画面に\r\n移動します。";

	///////////////////////////////////////////////
	//クレジット表記
	///////////////////////////////////////////////
	public const string COPYRIGHT_TEXT = "©Example Studio All Rights Reserved.\n\nPowered by　MONOBIT Engine";

	///////////////////////////////////////////////
	//ランキング＆イベントダイアログ
	///////////////////////////////////////////////
	// ポイントのプレフィックス
	public const string PE_LABEL_POINT_PREFIX                       = "";
	// ポイントのサフィックス
	public const string PE_LABEL_POINT_SUFFIX                       = " pt";

	// ランクのプレフィックス
	public const string PE_LABEL_RANK_PREFIX                       = "";
	// ランクのサフィックス
	public const string PE_LABEL_RANK_SUFFIX                       = " 位";

	// ※領地ランクのプレフィックス
	public const string PE_LABEL_SPOT_RANK_PREFIX                   = "";
	// ※領地ランクのサフィックス
	public const string PE_LABEL_SPOT_RANK_SUFFIX                   = " 位";

	// ランキング自身タイトル
	public const string PE_LABEL_RANKING_SELF_TITLE                 = "ランキング";
	// ランキング自身メッセージ
	public const string PE_LABEL_RANKING_SELF_MESSAGE               = "ランキング対象外の為、取得できません。";

	// ランキングトップタイトル
	public const string PE_LABEL_RANKING_TOP_TITLE                 = "ランキング上位";
	// ランキングトップメッセージ
	public const string PE_LABEL_RANKING_TOP_MESSAGE               = "ランキング対象外の為、取得できません。";

	// フレンドランキングタイトル
	public const string PE_LABEL_RANKING_FRIEND_TITLE               = "フレンドランキング";
	// フレンドランキングタイトルメッセージ
	public const string PE_LABEL_RANKING_FRIEND_MESSAGE             = "ランキング対象外の為、取得できません。";

	// ランキング集計中のタイトル
	public const string PE_LABEL_RANKING_IN_PREPARATION_TITLE       = "ランキング結果";
	// ランキング集計中のメッセージ
	public const string PE_LABEL_RANKING_IN_PREPARATION_MESSAGE     = "ランキング集計中の為、取得できません。";

	// イベント未取得/未開催のタイトル
	public const string PE_LABEL_EVENT_NONE_TITLE                   = "イベント";
	// イベント未取得/未開催のメッセージ
	public const string PE_LABEL_EVENT_NONE_MESSAGE                 = "現在開催されているイベントはありません";

	// ランキング集計中のタイトル
	public const string PE_LABEL_RANKING_AGGREGATE_TITLE            = "ランキング";
	// ランキング集計中のメッセージ
	public const string PE_LABEL_RANKING_AGGREGATE_MESSAGE          = "ランキング結果の集計中です...";

	//プロフィールデータの配列
	public static ProfileData[] PRELOAD_PROFILES = new ProfileData[]{
		new ProfileData("こたこ","青木 春香","こたつの家電少女。とにかく一年中温まったまま引きこもっており、自分のことを「こたニート」と称している。食べて寝て、テレビを観ての生活で、正月が永遠に続けばいいと思っている。みかん以外のものは食べない。こたニート仲間の猫がたくさん寄ってきて、その数は５００匹ほど。保温効果は高く、意外に節電効果も高い。"),
		new ProfileData("あいる","石井 夏美","アルコールセンサーの家電少女。酒が大っ嫌いな子。酒気を帯びた息を顔に吹きかけると、大きなセンサーを鳴らしてプリプリ怒る。しかし、酒に弱く、酔った息を数回吹きかけられると、酔っぱらってスヤスヤと子供の様に寝てしまう。アルコール検知機能は高く、酔い度も計れる。ニンニクの臭いでも誤魔化すことはできない。"),
		new ProfileData("ロッピー","上田 秋子","フロッピーディスクの家電少女。我が道を行く、天然で前向きな子。基本的に不器用で頭も悪いので、いつも馬鹿にされたりして嫌な目に遭ってしまう。そんな時はフォーマット（初期化）してすっきり忘れ、また気分一新して頑張る。しかし、いい事も全部忘れてしまう上に、同じ失敗を何度も繰り返す。ノッチを動かすと書き込み防止状態となる。"),
		new ProfileData("きぬよ","江藤 冬実","リアプロジェクションテレビの家電少女。雪駄を履いて京風の雰囲気をまとっている。物静かだが古文の言葉使いを織り交ぜた話し方をする、一風変わった性格。光源ランプでスクリーンに映像を投影する映し方をする。今までは宴会場や結婚式場などでしか活躍の場がなかったが、小型化によって家庭でも喜ばれるようになった。"),
		new ProfileData("みちる","岡本 晴菜","カーナビの家電少女。とにかく石橋を叩いて渡る慎重派タイプ。慎重になり過ぎて、いつも少しビクビクしている。安全運転を要求してくる。自身も超セーフティドライバーだが、制限速度の半分の速度で走って逆に事故りそうになり、迷惑になる。しかし、あらゆる道を完璧に知り尽くしており、交通状況も常に把握し、間違えることはない。"),
		new ProfileData("りりあ","川村 真央","ハンディカメラの家電少女。とても面食いで、イケメン大好きな肉食系の女の子。いつもイケメンを探して徘徊しており、見つけると撮影してリストに載せる。これを本人は「イケメンレコード」と呼んでいる。リストのイケメン達を眺めては色々妄想を膨らませて楽しんでいる。手ブレ補正機能が高く、高画質で撮ることが出来る。"),
		new ProfileData("ほかげ","木下 優衣","ワインセラーの家電少女。大人しい性格で、地下室で引きこもってワインを飲むのが好き。見た目の割にはかなりの酒豪で、ワインならいくらでも飲むことが出来る。しかし他のお酒は苦手。人と会ったり会話したりするのが嫌いなのだが、一旦好きになると静かに積極的にアタックするが、不気味に感じ嫌がられてしまう事が多い。"),
		new ProfileData("なぎさ","工藤 紗季","かき氷器の家電少女。クールでボーイッシュな子。いつも淡々としてそっけないが、時折見せる笑みは可愛く、どこか謎めいた不思議な雰囲気を纏っている。体に氷が付いており、すぐにかき氷を作ってくれる。粉雪のようにサラサラに削ることも出来る。夏はよく見かけるが、冬はどこかへ出かけてしまい連絡が取れなくなることが多い。"),
		new ProfileData("みずほ","小松 彩花","ウォーターサーバーの家電少女。いつも眠そうで、何を考えているのか分からない不思議な感じの子。コップを常備しており、喉が渇いている人がいると、さりげなく水を差し出してあげる。しかし、ほとんど単語を発しない囁くような喋りかたなので、困惑してしまう人も多い。語尾は大体「よね？」と疑問形。タンクの水はミネラルが豊富。"),
	};

	/// <summary>
	/// Loading tip lines, each one sentence without line breaks. Unlike the arrays below it, this
	/// field is not readonly, so the reference itself can be reassigned. For every array here,
	/// element contents can be changed by any caller.
	/// </summary>
	public static string[] TIPS_WORDS = new string[] {
		"リアプロジェクションテレビ構造はプロジェクターと同じ",
		"ハイレゾはハイレゾリューションの略",
		"汚れ落ちにこだわる人は縦型の洗濯機がオススメ",
		"節電・節水したい人はドラム式がオススメ",
		"エアコンの設定温度を1℃上げると約10％の節電になるみたい",
		"掃除機で絨毯は十字に、畳は一方向にかけるのが効果的",
		"ロボット型掃除機の先祖はNASAの地球外探査ロボット",
		"電子レンジの内側に付いた頑固な汚れは酢を使うと落ちやすい",
		"泡だったミルクがカプチーノ、泡だってないのがカフェラテ",
		"髪とドライヤーは30ｃｍほど離すのが理想的",
		"午前6時～10までが一番髭が伸びる時間帯実は10時ころに剃るのが一番いい？",
		"世界で初めて体温計が作られたのは400年前",
		"同じ体重計で体重を測った場合、北海道で測るより沖縄で測る方が軽くなる",
		"ブタの体脂肪率は14％ぐらい",
		"キーボードの上段部のキーだけで「typewriter」という単語が打てる",
		"アマチュア無線家のことを「ハム」と言う日本は世界一のハム大国",
		"アルカリ電池自己放電を弱めるために、高温多湿を避けて冷暗所に保管するのが良い",
		"CDが今の大きさになったのは、ベートーベンの第九を全部収録するため",
        "AMラジオの周波数は全て9の倍数",
        "ファックスが発明されたのは電話よりも早い",
		"シーリングファンライトのファンの回転の向きは夏と冬で違う",
		"トースターを開発したのはエジソン",
		"シャンデリアとキャンドルは語源が一緒",
		"シュレッダー開発のヒントは製麺機だった",
		"自転車が発明されたのはドイツだが、電動自転車を発明したのは日本",
		"餅つき機がなくても、ホームベーカリーでも餅つきが出来る",
		"サウナを常日頃利用して新陳代謝がよくなると髪の毛や爪の伸びも早くなる",
		"サッカーボールが白と黒で色分けされていたのは、白黒テレビで見やすくするため",
		"新聞紙をしわしわにして置いておくと、除湿器を使わなくてもそこそこ湿気が取れる",
		"機能を発動したい家電少女と同色のチップを消そうMAXになると機能チップが出現する",
		"パズルでチップ4つを消すと、1列消しが発生する",
		"パズルで連結するチップ5つを消すと十字消しが発生する(直線、L字、T字、十字)",
		"赤は緑に強く、緑は青に強く、青は赤に強い3すくみの関係がある",
		"黄・紫は互いに弱点の関係である",
		"家電少女の愛着度が上がると、サイドストーリーが開放される給湯室に行ってみよう",
		"編成でリーダーに設定した家電少女は、愛着度が倍にもらえる",
		"愛着度があがるとパラメータが増えるクエストでどんどん勝利していこう",
		"クエストでMVPになった家電少女は、EXPが倍にもらえる",
		"クエストの右上「イベント」ボタンから、開催中のイベントを確認できる",
		"EXPが大量に手に入る強化資材を集めるには、強化資材クエストに参加しよう",
		"改造に必要な素材を集めるには、日替わりの曜日クエストに参加しよう",
		"コンボ数が多いほど与えるダメージが増えるよ",
		"サイドストーリーを見ると1話につき1度だけ家電石がもらえるよ",
		"キャラクターをタップするとボイスが再生されるよ",
		"スマートフォンやタブレットは大切につかいましょう",
		"任務をクリアするといろんなアイテムがもらえるよ",
		"もしものために、引き継ぎコードを発行して大切に保管しましょう",
		"オプションで各種音量を調整することができます",
		"名前は工場プロフィールから変更することができます",
		"任務達成のプレゼントのもらい忘れには注意しましょう",
		"衣類の洗浄力を保つには、13℃以上の水で洗うと良い",
		"洗濯乾燥機は乾燥時にも水が消費される",
		"ウグイスの糞は古くから美顔洗顔料として人気がある",
		"お米の保存は冷蔵庫の野菜室が最適",
		"ジャガイモを冷蔵庫で保存するとホクホク感が薄れてしまう",
		"「バグ」はその昔コンピュータに蛾の様な虫が入り込み不具合が発生したことが由来",
		"ギネスブックに載っている世界一パンが高く飛ぶトースターの飛ばす高さは2m60cm",
		"日本初の食洗機は洗濯機を応用したもの",
		"世界初のカメラは、人が一人入れるくらいの大きさの部屋だった",
		"「カメラ」はラテン語で「部屋」という意味",
		"コードに巻いてある黄色は「ここまでコードを出しましょう」という意味",
		"ミキサーは洗剤、水、卵の殻を入れて混ぜると中を効率良く洗うことが出来る",
		"濡れた手ではスマホはほとんど動かない",
		"封筒に銀杏を入れてチンすると簡単に煎る事が出来る",
		"野菜をレンジで調理する場合、角切りにした方が芯まで熱が通る",
		"CDの記録面が汚れた場合、歯磨き粉を少し付けたガーゼで磨けば、ある程度修復できる",
		"日本で一番最初にミシンを使ったのは篤姫",
		"テレビを観ないときはコンセントを抜く",
		"電卓とプッシュホンは数字の配列が上下逆になっている",
		"ブルーレイの「ブルー」の表記は「Blue」ではなく「Blu」",
		"携帯電話から聞こえる相手の声はそのままの声ではなく似ている声質で再生されている",
		"黒電話は停電中でもかけられる",
		"パソコンがCドライブからなのはAとBはフロッピーディスクに割り当てられていたため",
		"体温計のメモリは42度まで",
		"ハ、ハイレゾー！！",
		"パシャリー！"
	};

	/// <summary>
	/// Ten intro story pages (indices 0 to 9) that form one narration in index order, so reordering
	/// or inserting entries changes the story. Several pages use \n to split their lines.
	/// </summary>
	public static readonly string[] WORLD_VIEW_WORDS = new string[]{
		"2030年。\nテレビ…冷蔵庫…洗濯機…あらゆる全ての家電はインターネットに接続され、便利さを極めた。",
		"人々が豊かな暮らしを送っていた時…。",
		"突如、各地の家電工場に謎のポータルが出現！\nそこから湧き出たのは……\nカラフルな電力チップ！",
		"電力チップは新たな資源として、研究開発が進んだ。\nすると……なんと家電を着飾った少女たちを生み出すことに成功した！",
		"その少女たちは《家電少女》と呼ばれた。",
		"家電少女たちは人知を超えた力で、家事を中心に人々の生活を助けた。\n世はますます豊かになると思われた。",
		"しかし一方で……。\n家電少女たちを操り、カラーチップを独占しようとするあくの工場長たちが台頭した。",
		"世界は混乱状態へと陥る！",
		"政府は悪の工場の鎮圧を決意。\nある工場長が特殊対策チームの隊長に任命された！",
		"世界の平和をあなたに託して……。"
	};

	/// <summary>
	/// Ten tutorial lines for the first battle wave, indices 0 to 9, read as one conversation in
	/// order. Any caller that picks lines by index relies on this order.
	/// </summary>
	public static readonly string[] TUTORIAL_BATTLE_WAVE_ONE = new string[]{
		"着きました！…で、突然なんですが…\nこのパズル画面で、戦ってもらえますか！？",
		"ええーと…資料によると…\nここにチームメンバーが表示されます！",
		"これがパーティのＨＰゲージです。この値が０になると、負けてしまいます。気を付けて下さい！",
		"これが電力パネルです。\n同じ色の電力チップを縦、または横に３つ以上並べると、消せるはずです…！",
		"電力チップは1マスしか動かせませんが、\n制限時間内なら、電力チップは何度でも動\nかせるそうです！",
		"あっ！いました！アイツが敵です！\nで、では…いってみましょうか！",
		"わ、私が戦いの指示をしてみます！\nええーと…まずはこのチップを動かしてみましょう…！",
		"チップを動かすと、この制限時間ゲージのカウントがスタートします。",
		"ゲージがなくなるまで、何度も攻撃した方がよさそうですね！",
		"やりました！\nですが…まだ奥にも敵がいるみたいです。ちょっと怖いですが…行きましょう！"
	};

	/// <summary>
	/// Fourteen lines for the second tutorial wave, indices 0 to 13; as with wave one, the entries
	/// form a sequence and their positions carry meaning.
	/// </summary>
	public static readonly string[] TUTORIAL_BATTLE_WAVE_TWO = new string[]{
		"いました…今回はまず右の敵を狙ってみましょう！",
		"右にいる敵をタッチしてみて下さい。\nこれでターゲットにできると思います！",
		"家電少女さんはターゲットした相手を攻撃します。\n上手く戦術に活かしてみて下さい！",
		"い、一応…このバトルも私が指示をしますね！",
		"きゃっ。敵が攻撃してきます！\n気を付けて下さい！",
		"敵の時計マークの数字の値が0になると攻撃してきます！\n値はターンごとに１ずつ減ってくそうです…！",
		"た、大変です！ダメージが大きいですね…！\n修復チップを使って回復しましょう！",
		"このチップを動かしてみて下さい！",
		"すごいです！4枚のチップを同時に消したので、1ライン全てのチップが消えました！",
		"5枚以上のチップを消すと更にもう1ラインのチップが全て消えるみたいです！",
		"あともう一息です。\n一気にたたみかけましょう！",
		"機能チップが出現しました！\n家電少女さんの電力が１００％になったみたいです！ ",
		"機能チップをタップすると、家電少女さんがスキルを放ちます！さっそく使ってみましょう！",
		"す、凄い威力でしたね…！ビックリです！"
	};	

	/// <summary>
	/// Holds a single line, so only index 0 is valid.
	/// </summary>
	public static readonly string[] TUTORIAL_BATTLE_WAVE_THREE = new string[]{
		"基本的な戦いかたは以上です！\nここからは工場長にお任せします！がんばってください！"		
	};	

	///////////////////////////////////////////////
	//＜ヘルプ＞
	///////////////////////////////////////////////
	public static readonly AppDefine.HelpMainItemData[] HELP_MAIN_ITEMS = new AppDefine.HelpMainItemData[]{
		new AppDefine.HelpMainItemData(
			"text_help_t01",
			new AppDefine.HelpSubItemData[]{
				new AppDefine.HelpSubItemData("text_help_001","RANK","クエストクリアでプレイヤーのEXP(経験値)が一定以上たまるとRANK(プレイヤーLV)が上がります。\nRANKが上がると体力の上限・チームコスト・フレンド上限のいずれか上昇します。\nまた、RANKアップする度に体力が全回復します。"),
				new AppDefine.HelpSubItemData("text_help_002","体力と体力回復","クエストを実行するときに必要なステータスです。\n体力不足になるとクエストに出撃できないため注意してください。\n体力は5分で1ずつ回復します。待ちきれないときは、家電石を5個使うことで全回復することができます。"),
				new AppDefine.HelpSubItemData("text_help_003","ゴールド","ゴールドは、家電少女の強化や改造を行う際に必要なゲーム内の通貨です。\nゴールドは、ログインボーナスや、家電少女を出荷することで獲得することができます。"),
				new AppDefine.HelpSubItemData("text_help_004","出荷","家電少女や強化資材、改造部品を出荷すると、ゴールドを手に入れることができます。出荷された家電少女はなくなってしまいます。\n※強化の素材や出荷などをさせたくない場合は、家電少女のリストから保護をおこなうことで、誤操作を防げます。"),
			}
		),
		new AppDefine.HelpMainItemData(
			"text_help_t02",
			new AppDefine.HelpSubItemData[]{
				new AppDefine.HelpSubItemData("text_help_005","クエストの進行","悪の組織から電力チップ守るためにパズルを駆使してクエストを進めましょう。"),
				new AppDefine.HelpSubItemData("text_help_006","クエストの難易度","難度が高いクエストには、チームを強化してから挑んでみましょう。\nチームを強化するには・・・\n■ 家電少女を強化・改造・拡張させる\n■ チームのコストを増やす\n■ 開発で強力な家電少女を手に入れる"),
				new AppDefine.HelpSubItemData("text_help_007","クエストの開放","ロックされているクエストは条件を満たすことで開放することができます。"),
				new AppDefine.HelpSubItemData("text_help_008","属性","家電少女自身には、5つの属性があります。\n■ 赤は緑に強い\n■ 緑は青に強い\n■ 青は赤に強い\nという3すくみの関係があります。\n黄・紫は互いに弱点の関係です。"),
				new AppDefine.HelpSubItemData("text_help_009","有利/不利な属性","有利な属性は、与えるダメージが上昇します。不利な属性は、与えるダメージが減少します。"),
				new AppDefine.HelpSubItemData("text_help_010","達成目標","クエストではエネミーに勝利すること以外に、達成目標があります。この目標を達成することで豪華な報酬が得られます。\nクエストのステージ画面で、クエストを長押しすると、達成目標を確認することができます。")
			}
		),
		new AppDefine.HelpMainItemData(
			"text_help_t03",
			new AppDefine.HelpSubItemData[]{
				new AppDefine.HelpSubItemData("text_help_011","電力チップ","パズルのフィールドには電力チップが設置されており、電力チップには各属性の「電力チップ」と、「修復チップ」「機能チップ」の3種類があります。"),
				new AppDefine.HelpSubItemData("text_help_013","修復チップ","フィールド上にあるハートマークの「修復チップ」を縦か横に3つ以上そろえて消すと、HPが回復します。"),
				new AppDefine.HelpSubItemData("text_help_012","攻撃の方法1","同じ属性の電力チップを縦か横に3つ以上そろえて消すと、同じ属性の家電少女が攻撃します。"),
				new AppDefine.HelpSubItemData("text_help_014","攻撃の方法2","パズルはターン制で進行します。\n戦闘中では、自分のターンのときに操作が可能です。また、電力チップを動かすことでタイムゲージが減少を始め、0になると味方の家電少女たちの攻撃が行われます。\nその後、エネミーのターンがやってきます。"),
				new AppDefine.HelpSubItemData("text_help_016","HP","家電少女の下にあるバーはHPゲージです。エネミーから攻撃を受け、HPがなくなると、敗北となります。\nコンティニューを行うと復活することができます。"),
				new AppDefine.HelpSubItemData("text_help_017","コンティニュー","クエスト中に敗北した場合、\n家電石を消費することでHPが全回復します。\n敗北した時点の状態からクエストを再開させることができます。"),
				new AppDefine.HelpSubItemData("text_help_018","COMBO","制限時間内に電力チップをそろえて消すと、COMBO数が増えていきます。\nCOMBO回数に応じて、敵に与えるダメージ量が増加します。"),
				new AppDefine.HelpSubItemData("text_help_019","1列消し","同じ色の電力チップを4つそろえて消すと、1列消しが発生します。\n■ 横並びの電力チップを消すと横一列のすべての電力チップが消えます。\n■ 縦並びの電力チップを消すと縦一列のすべての電力チップが消えます。"),
				new AppDefine.HelpSubItemData("text_help_020","十字消し","同じ属性の電力チップを同時に5つ以上そろえて消すと、十字消しが発生します。\n十字消しは直線に限らず、\nL字・T字・十字といった形でも、\nチップが5つ以上連結することで発生します。"),
				new AppDefine.HelpSubItemData("text_help_021","ターゲットオン","エネミーをタッチすると、そのエネミーを優先して攻撃します。"),
				new AppDefine.HelpSubItemData("text_help_022","機能","機能を発動させるために、家電少女と同じ属性の電力チップを消していきましょう。家電少女の電力が最大になると、フィールドに機能チップが出現します。"),
				new AppDefine.HelpSubItemData("text_help_023","リーダー機能","リーダー機能をもっている家電少女がリーダーに設定されている場合、その特殊効果の恩恵を受けることができます。"),
				new AppDefine.HelpSubItemData("text_help_024","撤退","パズル画面に有るMenuより、進行中のステージから撤退することができます。\n撤退すると、バトル中に獲得したゴールドやEXPを受け取ることができなくなります。")
			}
		),
		new AppDefine.HelpMainItemData(
			"text_help_t04",
			new AppDefine.HelpSubItemData[]{
				new AppDefine.HelpSubItemData("text_help_025","チーム編成","クエストに連れて行く家電少女を設定しておきましょう。また、エネミーの属性の優劣に合わせて有利なチームを編成しましょう。"),
				new AppDefine.HelpSubItemData("text_help_026","コスト","家電少女にはそれぞれ必要なコストがあります。家電少女のコストの合計が、チームのチームコスト内に収まるようチームを編成しましょう。"),
				new AppDefine.HelpSubItemData("text_help_027","チームコストを増やすには","RANKを上昇させると、チームコストが増加します。"),
			}
		),
		new AppDefine.HelpMainItemData(
			"text_help_t05",
			new AppDefine.HelpSubItemData[]{
				new AppDefine.HelpSubItemData("text_help_028","強化","クエストで勝てないときは強化を行い、家電少女を強くしましょう。\n強化には、素材になる家電少女とゴールドが必要になります。"),
				new AppDefine.HelpSubItemData("text_help_029","強化のコツ","ベースにした家電少女と同じ属性の家電少女を素材にすると、効率よくEXPがたまり、家電少女のLVがアップしやすくなります。\n強化の結果には、「成功」と、大幅にEXPが上がる「大成功」があります。"),
				new AppDefine.HelpSubItemData("text_help_057","最大LVの上昇","同じ製品名の家電少女を強化素材に利用すると、ベースの家電少女の最大LVが素材1体につき5LV上昇します。"),
				new AppDefine.HelpSubItemData("text_help_030","改造","家電少女を改造すると、改造前より強力な家電少女になります。改造に必要な「素材」と「条件」を揃えて改造できる家電少女一覧をのぞいてみましょう。"),
				new AppDefine.HelpSubItemData("text_help_031","改造部品","改造に必要な素材の数や種類は、家電少女ごとに異なります。素材は主に、クエストのイベントページの曜日クエストと、通常開発で入手できます。"),
				new AppDefine.HelpSubItemData("text_help_032","保護する","家電少女を保護登録すると、出荷や強化資材の対象から外すことができます。\n出荷や強化資材にしたくない家電少女には保護設定をしましょう。"),
				new AppDefine.HelpSubItemData("text_help_035","愛着度","家電少女の愛着度をあげると、サイドストーリーが開放されます。\n愛着度はクエストに勝利することで上昇します。サイドストーリーは、工場画面の「給湯室」にて見ることができます。"),
			}
		),
		new AppDefine.HelpMainItemData(
			"text_help_t06",
			new AppDefine.HelpSubItemData[]{
				new AppDefine.HelpSubItemData("text_help_036","フレンド","フレンドが増えると様々なメリットが得られます。積極的に増やしましょう。\nまた、フレンド数の上限はRANK(プレイヤーLV)を上昇させると増加します。"),
				new AppDefine.HelpSubItemData("text_help_037","応援","自分以外のプレイヤーのリーダーをクエストに連れて行くことができます。"),
				new AppDefine.HelpSubItemData("text_help_038","応援（フレンド）","フレンドを応援に選択した場合、そのリーダーはバトル中にリーダー機能の効果を発動します。"),
				new AppDefine.HelpSubItemData("text_help_039","応援（フレンド以外）","フレンドではないプレイヤーをゲストと呼びます。\nゲストも、バトルの応援要請に掲載されます。しかし、そのリーダーが持っているリーダー機能の効果は発動しないため、フレンド申請を出してフレンドになりましょう。"),
				new AppDefine.HelpSubItemData("text_help_040","フレンドの出現時間","フレンドがログインすると一定時間、クエストの応援要請に掲載されます。\nまた、応援に選択したフレンドは応援要請の一覧に掲載されなくなります。一定の時間が経過した後にフレンドがログインすると、再び一覧に掲載されます。"),
				new AppDefine.HelpSubItemData("text_help_042","フレンドを増やす","クエストが終了した後、ゲストに対してフレンド申請することができます。"),
				new AppDefine.HelpSubItemData("text_help_043","IDからフレンドを探す","IDを共有することで、任意のプレイヤーを検索できるようになります。\n自分のIDを確認するには、「工場プロフィール」に載っているIDか、「フレンド」より「フレンド検索」を選択してください。"),
				new AppDefine.HelpSubItemData("text_help_044","メール一覧","運営からメールが届くことがあります。メールは工場画面のメールアイコンから確認することができます。"),
				new AppDefine.HelpSubItemData("text_help_045","メールの保管期間","メールは99通まで所持することができます。99通を超えて届いたメールはサーバーに保管されます。配信されてから14日経過したメールは削除されます。"),
			}
		),
		new AppDefine.HelpMainItemData(
			"text_help_t07",
			new AppDefine.HelpSubItemData[]{
				new AppDefine.HelpSubItemData("text_help_046","家電石について","「家電石」は体力の回復・レア開発の利用時・クエストで敗北した際のコンティニュー時・各種機能の上限の拡張などで使用します。\n家電石は、クエスト初クリア時や、「取引先」の「家電石屋」から購入することで増えていきます。"),
				new AppDefine.HelpSubItemData("text_help_047","体力回復","体力が減少している場合、家電石で体力を回復することができます。"),
				new AppDefine.HelpSubItemData("text_help_048","家電少女一覧の拡張","家電石を使用することで家電少女や強化資材、改造部品の所持人数を拡張できます。\n拡張するには「取引先」の「家電少女の部屋拡張」から行うことができます。"),
				new AppDefine.HelpSubItemData("text_help_049","家電少女一覧の上限","現在は合計300枠になるまで拡張することができます。"),
			}
		),
		new AppDefine.HelpMainItemData(
			"text_help_t08",
			new AppDefine.HelpSubItemData[]{
				new AppDefine.HelpSubItemData("text_help_t08","開発について","家電少女を入手することができます。開発には主に下記2種類があります。\n■ 通常開発：開発pt を消費して行う開発です。家電少女や強化資材・改造部品を獲得できます。\n■ レア開発：家電石を消費して行う開発です。とても強力な家電少女を獲得できます。"),
				new AppDefine.HelpSubItemData("text_help_051","開発pt1","通常開発を行うことができるポイントです。開発pt は主に、クエストで応援者を連れていくことで獲得できます。\n■ クエストにフレンドを連れていくと\n開発pt を10獲得することができます。\n■ クエストにゲストを連れていくと\n開発pt を5獲得することができます。"),
				new AppDefine.HelpSubItemData("text_help_052","開発pt2","開発pt は99,999,999pt まで所持することが可能です。99,999,999pt を超えて受け取ることはできません。"),
			}
		),
		new AppDefine.HelpMainItemData(
			"text_help_t09",
			new AppDefine.HelpSubItemData[]{
				new AppDefine.HelpSubItemData("text_help_053","月間ログインボーナス","ログインした日数に応じてボーナスをプレゼントします。\nクエストの途中だった場合は、クエストを終了させないとボーナスを受け取れません。\n※ログインボーナスは毎日午前4時に更新されます。また、シートの更新は毎月1日に行われます。"),
				new AppDefine.HelpSubItemData("text_help_054","累計ログインボーナス","一定の回数ログインすると、豪華な報酬が受け取れます。"),
				new AppDefine.HelpSubItemData("text_help_055","アプリ削除","『家電少女』のアプリを端末から削除した場合、ゲームデータも削除されますのでご注意ください。"),
				new AppDefine.HelpSubItemData("text_help_056","機種変更の前に","機種変更する前に、メニューの\n「その他」から「機種変更」を\n確認しましょう。\n引き継ぎ用のコードとパスワードを必ずメモしてください。"),
			}
		)
	};
}
