/*
 * Drives one puzzle-board chip: it shows either an attribute-coloured chip sprite or a battle
 * unit's skill icon, and keeps the chip's grid index and on-screen position in step. ChipManager
 * moves chips by calling Move or Fall, which queue MoveData segments; Update consumes that queue
 * each frame and calls back OnFallAnimationEnd or OnAnimationEnd when the queue empties. NGUI
 * press, drag and click callbacks move the chip between the NORMAL and TOUCH states and hand taps
 * and swipes to the manager. DestroyWithWait plays the delete effect, notifies the manager after a
 * short wait, and then calls Reset. Initialize must supply the manager before any movement
 * finishes or any input arrives, because those paths use it without a null check.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ChipObject : MonoBehaviour
{
    protected const float MOVE_SPEED                        = 21f;
    protected const float FALL_SPEED                        = 20f;
    protected const float FALL_ACCELERATRION                = 90f;
    /// <summary>
    /// The wait before a fall starts is not applied in this class; Fall takes it as its waitTime
    /// argument.
    /// </summary>
    public    const float FALL_WAIT_TIME                    = 0.025f;
    protected const float DESTROY_TIME                      = 0f;
    /// <summary>
    /// Seconds DestroyWithWait waits before OnDestroyChip when the delete effect is shown;
    /// WAIT_NON_EFFECT_TIME is the wait when it is not.
    /// </summary>
    protected const float WAIT_EFFECT_TIME                  = 0.2f;
    protected const float WAIT_NON_EFFECT_TIME              = 0.01f;
    /// <summary>
    /// MOVE_SPEED_TIME and FALL_SPEED_TIME are the speeds actually queued by Move and Fall. Update
    /// multiplies them by Time.deltaTime, so they are local units per second.
    /// </summary>
    protected const float MOVE_SPEED_TIME                   = 630f;
    protected const float FALL_SPEED_TIME                   = 600f;

    /// <summary>
    /// Prefix for the skill-type icon names; GetSkillTypeSprite appends a number to it.
    /// </summary>
    const string SKILL_TYPE_SPRITE_NAME = "skillEf_";
    
    [SerializeField]
    UISprite        sprite ;
    [SerializeField]
    UISpriteAnimation   spriteAnim ;
    [SerializeField]
    UITexture           texture ;
    [SerializeField]
    UISprite            icon ;
    [SerializeField]
    TweenScale          activeAnimScl;
    [SerializeField]
    TweenPosition       guideAnimPos;
    [SerializeField]
    GameObject          activeLight;
    [SerializeField]
    CardTexture         cardTexture;
    public NGUISpriteSwitcher   label;
    public NGUISpriteSwitcher   turnEffectIcon;
    protected UInt32            chipId;
    [SerializeField]
    protected ChipData          masterParameter;
    /// <summary>
    /// Replaced by SetParameter for non-skill categories other than NONE, and set to null by Reset.
    /// The advantage getters fall back to 0 while it is null.
    /// </summary>
    protected ChipParameter     parameter = new ChipParameter();
    [SerializeField]
    protected State             currentState;
    protected int               fieldX;
    protected int               fieldY;
    /// <summary>
    /// Grid pitch source. Awake overwrites it with the sprite width, and IndexToPosition spaces
    /// cells by chipSize - 5.
    /// </summary>
    protected int               chipSize = 1;
    protected TweenScale        destroyTween;
    [SerializeField]
    TweenScale                  inChangeTwn = default(TweenScale);
    [SerializeField]
    TweenScale                  outChangeTwn = default(TweenScale);
    [SerializeField]
    UITweener                   countTween = default(UITweener);
    [SerializeField]
    UILabel                     countLabel = default(UILabel);
    
    /// <summary>
    /// FIFO of pending movement segments. Only the head is advanced in Update, so repeated
    /// Move/Fall calls play one after another.
    /// </summary>
    public  List<MoveData>      moveList = new List<MoveData>();
    protected ChipManager       chipManager;
    /// <summary>
    /// Screen-to-world position recorded at press time. It is passed to ChipManager.CheckMoveChip
    /// once the drag passes its threshold.
    /// </summary>
    private Vector2             inputOldPos;
    /// <summary>
    /// Running sum of NGUI drag deltas since the press, compared against a 30-unit radius in
    /// OnDrag.
    /// </summary>
    private Vector2             inputDelta;

    public UITexture Texture
    {
        get{ return texture; }
    }

    public UISprite IconSprite
    {
        get{ return icon; }
    }

    public AppDefine.ChipAttribute Attribute
    {
        get { return masterParameter.attribute; }
    }

    public AppDefine.ChipCategory Category
    {
        get { return masterParameter.category; }
    }

    public int AdvantageValueAdd
    {
        get { return (parameter != null) ? parameter.AdvantageValueAdd : 0; }
    }

    public int AdvantageValueMul
    {
        get { return (parameter != null) ? parameter.AdvantageValueMul : 0; }
    }

    public ChipParameter Parameter
    {
        get { return parameter; }
    }

    public System.UInt32 ChipId
    {
        get{ return chipId; }
    }

    public ChipData MasterParameter
    {
        get { return masterParameter; }
    }

    public State CurrentState
    {
        get { return currentState; }
    }

    public int FieldX
    {
        get { return fieldX; }
    }
    public int FieldY
    {
        get { return fieldY; }
    }
    public int ChipSize
    {
        get { return chipSize; }
    }
    public TweenScale InChangeTwn
    {
        get { return inChangeTwn; }
    }
    public TweenScale OutChangeTwn
    {
        get { return outChangeTwn; }
    }

    [SerializeField]
    BattleUnit userUnit ;
    public BattleUnit UserUnit
    {
        get { return userUnit; }
        set { userUnit = value; }
    }

    [SerializeField]
    bool                                isFall;//落下している
    [SerializeField]
    bool                                isChanging;//交換中
    [SerializeField]
    bool                                isReplace;//交換している

    public bool IsFall
    {
        get { return isFall; }
    }
    public bool IsChanging
    {
        get { return isChanging; }
    }
    public bool IsReplace
    {
        get { return isReplace; }
    }
    public bool IsMove
    {
        get {
            bool res = false;
            if (CurrentState == State.STATE_MOVE) res = true;
            return res;
        }
    }
    /// <summary>
    /// True while the chip is being destroyed and also while it is flagged as changing, so a chip
    /// in a swap-change counts as gone for callers.
    /// </summary>
    public bool IsDestroy
    {
        get {
            bool res = false;
            if (CurrentState == State.STATE_DESTROY) res = true;
            if (IsChanging) res = true;
            return res;
        }
    }
    public bool IsDeactive
    {
        get {
            bool res = false;
            if (this.gameObject.activeSelf == false) res = true;
            return res;
        }
    }

    [SerializeField]
    AppDefine.ChipDebuffType debuffType;
    public AppDefine.ChipDebuffType DebuffType
    {
        get { return debuffType; }
    }

    /// <summary>
    /// Turns left on the current debuff. Values of 0 or less mean no debuff is in effect;
    /// updateEffectiveTurn counts it down.
    /// </summary>
    [SerializeField]
    int                                 effectiveTurn; // 効果ターン(0の場合非表示)
    public bool IsEffective { get { return 0 < this.effectiveTurn; } }
    public int EffectiveTurn
    {
        get { return this.effectiveTurn; }
        set {
            this.effectiveTurn = value;
        }
    }

    /// <summary>
    /// Guard shared by the failure and skill-unavailable animations so that two of them do not
    /// overlap on the same chip.
    /// </summary>
    bool isDuringAnimation = false;
    public bool IsDuringAnimation { get { return this.isDuringAnimation; } }
    
    /// <summary>
    /// インデックスから位置に変換
    /// </summary>
    public Vector2 IndexToPosition(int x, int y) {
        // Example with a 100-pixel sprite: the pitch is 95, so index (2,3) gives (60+190, 70+285)
        // = (250, 355) in local space. Before Awake runs, chipSize is 1 and the pitch is -4.
        return new Vector2(60f + (chipSize - 5f) * x, 70f + (chipSize - 5f) * y);
    }

    /// <summary>
    /// マスターパラメータの設定
    /// </summary>
    public void SetParameter(ChipData data)
    {
        // Shortcut for a neutral chip: both sides, no turn count and no unit, so it always takes
        // the attribute-sprite branch.
        this.SetParameter(data, AppDefine.BATTLE_SIDE.BOTH, AppDefine.BATTLE_SIDE.BOTH, 0, null);
    }

    /// <summary>
    /// パラメータの設定
    /// </summary>
    public void SetParameter(ChipData data, AppDefine.BATTLE_SIDE side, AppDefine.BATTLE_SIDE targetSide, int turnCount, BattleUnit unit)
    {
        masterParameter = data;
        // Skill chips need both the ACTION_SKILL category and a unit; an ACTION_SKILL chip without
        // a unit falls through to the ordinary sprite path. This branch leaves parameter as it
        // was.
        if (data.category == AppDefine.ChipCategory.ACTION_SKILL && unit != null) {
            if (sprite != null) {
                sprite.enabled = false;
            }
            if (texture != null) {
                texture.enabled = true;
                this.texture.transform.localScale = new Vector3( 1f, 1f, 1f);
            }
            if (cardTexture != null) {
                // Reuses the unit's already-loaded skill icon when there is one. Otherwise the
                // card icon is loaded in a coroutine, so the texture may appear a few frames
                // later.
                if (unit.SkillIconTexture != null  && unit.SkillIconTexture.mainTexture != null) {
                    texture.mainTexture = unit.SkillIconTexture.mainTexture;
                }
                else {
                    StartCoroutine( cardTexture.Load(unit.CardImgName, CardTexture.CardType.Iconskill, true ) );
                }
            }
            turnEffectIcon.gameObject.SetActive(true);
            turnEffectIcon.SetSprite( GetSkillTypeSprite( unit) );
        }
        else {
            // Ordinary chips drop any unit left from a previous skill use before their sprite is
            // chosen.
            userUnit = null;
            if (texture != null) {
                texture.enabled = false;
            }
            if (sprite != null) {
                sprite.enabled = true;
                this.sprite.transform.localScale = Vector3.one;
                
                // The default covers any attribute outside the listed cases. The chosen name is
                // also used as the frame-name prefix for the sprite animation.
                string spriteName = "chip_red";
                switch (data.attribute)
                {
                case AppDefine.ChipAttribute.RED :
                    spriteName = "chip_red";
                    break;
                case AppDefine.ChipAttribute.GREEN :
                    spriteName = "chip_green";
                    break;
                case AppDefine.ChipAttribute.BLUE :
                    spriteName = "chip_blue";
                    break;
                case AppDefine.ChipAttribute.YELLOW :
                    spriteName = "chip_yellow";
                    break;
                case AppDefine.ChipAttribute.PURPLE :
                    spriteName = "chip_purple";
                    break;
                case AppDefine.ChipAttribute.BLACK :
                    spriteName = "chip_pink";
                    break;
                }
                sprite.spriteName = spriteName;
                
                SetApsiteAnimSetting(spriteName, data.attribute);
            }

            // NONE chips get no fresh ChipParameter and show neither a counter nor a field icon.
            if (data.category != AppDefine.ChipCategory.NONE) {
                parameter = new ChipParameter(side, targetSide, data, turnCount);
                // A positive turn count shows the countdown badge, while zero or less shows the
                // side-coloured field icon instead. Exactly one of the two is activated here.
                if (label != null && parameter.TurnCount > 0) {
                    label.gameObject.SetActive(true);
                    label.SetSprite( GetCountSprite(parameter.Side, parameter.TurnCount));
                }
                if (turnEffectIcon != null && parameter.TurnCount <= 0) {
                    turnEffectIcon.gameObject.SetActive(true);
                    turnEffectIcon.SetSprite( GetFieldSprite() );
                }
            }
        }
        // Any guide or selection animation left from earlier use is cleared so the newly
        // configured chip starts unhighlighted.
        GuideStop();
        ActiveStop();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Reset()
    {
        // Clears all per-use state and returns the chip to NORMAL at unit scale. OnDestroyChip
        // calls this after notifying the manager, so a chip can then be set up again with
        // SetParameter.
        parameter = null;
        if (label != null) {
            label.gameObject.SetActive(false);
        }
        if (turnEffectIcon != null) {
            turnEffectIcon.gameObject.SetActive(false);
        }
        this.userUnit = null;
        this.destroyTween = null;
        isFall      = false;
        isReplace   = false;
        isChanging  = false;
        currentState = State.STATE_NORMAL;
        moveList.Clear();
        this.transform.localScale = new Vector3( 1f, 1f, 1f);
        
        inputOldPos = Vector2.zero;
        inputDelta = Vector2.zero;
        GuideStop();
        ActiveStop();
        // Zeroes the debuff turn count and hides the grey-out and the count label. Both countLabel
        // and a non-null parameter setup are expected here, since debuffClear uses countLabel
        // without a check.
        setDebuff(AppDefine.ChipDebuffType.NONE,0);
        debuffClear();
        
        if (outChangeTwn != null) this.outChangeTwn.enabled = false;
        if (inChangeTwn != null) this.inChangeTwn.enabled = false;
    }

    /// <summary>
    /// チップIdの設定
    /// </summary>
    public void SetChipId(System.UInt32 id)
    {
        chipId = id;
        // Id 42 names the GameObject "Chip42", which makes chips identifiable in the scene
        // hierarchy.
        this.gameObject.name = "Chip" + id;
    }

    /// <summary>
    /// ターン数のカウント
    /// </summary>
    public bool CountTurn()
    {
        // ChipParameter decides the result. The badge is refreshed for any non-negative count, so
        // reaching 0 shows a padded zero such as "number_W_00".
        bool res = parameter.CountTurn();
        if (label != null && parameter.TurnCount >= 0) {
            label.SetSprite( GetCountSprite( parameter.Side, parameter.TurnCount));
        }
        return res;
    }

    /// <summary>
    /// 状態の設定
    /// </summary>
    public bool SetState(State nextState)
    {
        // Returns whether the state actually changed, so callers can tell a real transition from a
        // repeat.
        if (currentState != nextState)
        {
            currentState = nextState;
            return true;
        }
        return false;
    }

    /// <summary>
    /// インデックスから位置に変換
    /// </summary>
    public void SetIndexPosition(int x, int y)
    {
        // Places the chip instantly without queueing movement. Any segments still in moveList are
        // not cleared.
        SetState(State.STATE_NORMAL);
        this.transform.localPosition = IndexToPosition(x, y);
        fieldX = x;
        fieldY = y;
    }

    /// <summary>
    /// 移動します
    /// </summary>
    public void Move(int x, int y)
    {
        MoveData data = new MoveData(IndexToPosition(x, y), ChipObject.MOVE_SPEED_TIME);
        moveList.Add(data);
        // The grid index is updated as soon as the move is queued, before the chip visually
        // arrives, so board logic sees the destination right away.
        fieldX = x;
        fieldY = y;
        SetState(State.STATE_MOVE);
        ActiveStop();
        // This flag tells Update to call ChipManager.OnAnimationEnd once the queue drains.
        isReplace = true;
    }

    /// <summary>
    /// 落下します
    /// </summary>
    public void Fall(int x, int y, float waitTime = 0f)
    {
        // A fall segment starts at FALL_SPEED_TIME and gains speed over time through
        // FALL_ACCELERATRION, after an optional delay of waitTime seconds.
        MoveData data = new MoveData(IndexToPosition(x, y), FALL_SPEED_TIME, ChipObject.FALL_ACCELERATRION, waitTime);
        moveList.Add(data);
        fieldX = x;
        fieldY = y;
        SetState(State.STATE_MOVE);
        ActiveStop();
        // This flag tells Update to call ChipManager.OnFallAnimationEnd once the queue drains.
        isFall = true;
    }
    
    /// <summary>
    /// 落下が始まるまでの待ち時間を返します
    /// </summary>
    public float GetFallWaitTime()
    {
        float res = 0f;
        if (moveList.Count > 0) {
            // Only the head segment's remaining delay is reported, and that delay shrinks as
            // Update counts it down. An empty queue gives 0.
            res = moveList[0].waitTime;
        }
        return res;
    }

    /// <summary>
    /// 交換中にします
    /// </summary>
    public void SetChipChangeingStatus()
    {
        isChanging = true;
    }

    /// <summary>
    /// 消去されます
    /// </summary>
    /// <param name="deleteEffect">消えるエフェクトを出すか</param>
    public void DestroyWithWait(bool deleteEffect = true)
    {
        // Movement flags are cleared even when the call returns early, so a chip being destroyed
        // never triggers move-end callbacks.
        isFall = false;
        isReplace = false;
        // Guards against destroying twice and against inactive objects, on which a coroutine
        // cannot start.
        if (CurrentState == State.STATE_DESTROY
                || !this.gameObject.activeSelf) {
            return;
        }

        SetState(State.STATE_DESTROY);
        
        bool delAnim = true;
        OptionSettings settings = SingletonMonoBehaviour<OptionSettings>.Instance;
        // The user option turns off the delete effect even when the caller asks for it.
        if (settings != null && settings.DisableBlockDeleteEffect) {
            delAnim = false;
        }
        if (delAnim && deleteEffect) {
            SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect(masterParameter.deleteEffectName, this.transform.position);
            StartCoroutine("DestroyWaitEffect", ChipObject.WAIT_EFFECT_TIME);
            // Scaling to zero hides the chip at once, while the coroutine waits before handing it
            // back to the manager.
            this.transform.localScale = new Vector3(0f, 0f);
            this.UserUnit = null;
        }
        else {
            this.transform.localScale = new Vector3(0f, 0f);
            this.UserUnit = null;
            
            StartCoroutine("DestroyWaitEffect", ChipObject.WAIT_NON_EFFECT_TIME);
        }
    }

    protected void Awake()
    {
        if (sprite != null) {
            // The chip's pixel width becomes the grid pitch basis that IndexToPosition uses.
            chipSize = sprite.width;
        }
    }

    public void Initialize(ChipManager manager)
    {
        chipManager = manager;
    }

    public ChipParameter GetChipParameter()
    {
        // Callers get null for a chip being destroyed, so its parameter no longer affects battle
        // logic.
        if (currentState == State.STATE_DESTROY)
            return null;
        return parameter;
    }

    protected void Update()
    {
        // All movement pauses while the control timer is inactive; queued segments and wait times
        // stay frozen.
        if (!SingletonMonoBehaviour<ControlTimeManager>.Instance.IsActive)
            return;
        
        switch(currentState)
        {
        case State.STATE_MOVE:
            if (moveList.Count > 0) {
                Vector2 pos = this.transform.localPosition;
                MoveData data = moveList[0];
                float targetX = data.targetPos.x - pos.x;
                float targetY = data.targetPos.y - pos.y;
                bool moveX = false;
                bool moveY = false;
                float deltaSpeed = 0f;

                // The delay is counted down first. If it runs out this frame, movement starts in
                // the same frame; otherwise the break leaves the switch and the chip stays still.
                if (data.waitTime != 0f) {
                    data.waitTime -= Time.deltaTime;
                    if (data.waitTime <= 0f) {
                        data.waitTime = 0f;
                        // MoveData is a struct, so a change to the local copy counts only after it
                        // is written back into the list.
                        moveList[0] = data;
                    }
                    else {
                        moveList[0] = data;
                        break;
                    }
                }

                if (data.accelerate != 0f) {
                    // Acceleration term. With speed 600, accelerate 90 and a 0.02 s frame, aclTime
                    // becomes 0.01 and the step is 12 + 0.9 = 12.9 units. Later frames grow as
                    // aclTime accumulates.
                    data.aclTime += Time.deltaTime / 2f;
                    moveList[0] = data;
                    deltaSpeed = data.speed * Time.deltaTime + data.accelerate * data.aclTime;
                }
                else {
                    deltaSpeed = data.speed * Time.deltaTime;
                }

                // Each axis moves toward the target by the same step. When the remaining distance
                // is no larger than the step, or is zero, the axis snaps to the target and counts
                // as done, so the chip never overshoots.
                if (data.targetPos.x > pos.x) {
                    if (targetX > deltaSpeed) {
                        pos.x += deltaSpeed;
                    }
                    else {
                        pos.x = data.targetPos.x;
                        moveX = true;
                    }
                }
                else {
                    if (targetX < -deltaSpeed) {
                        pos.x -= deltaSpeed;
                    }
                    else {
                        pos.x = data.targetPos.x;
                        moveX = true;
                    }
                }

                if (data.targetPos.y > pos.y) {
                    if (targetY > deltaSpeed) {
                        pos.y += deltaSpeed;
                    }
                    else {
                        pos.y = data.targetPos.y;
                        moveY = true;
                    }

                }
                else {
                    if (targetY < -deltaSpeed) {
                        pos.y -= deltaSpeed;
                    }
                    else {
                        pos.y = data.targetPos.y;;
                        moveY = true;
                    }
                }
                
                this.transform.localPosition = pos;
                // A segment is dropped only when both axes have arrived; the next segment starts
                // on the following frame.
                if (moveX && moveY) {
                    moveList.RemoveAt(0);
                }
            }

            if (moveList.Count == 0) {
                if (isFall) {
                    // Flags are cleared before the callbacks run. If a callback queues another
                    // Move or Fall, that flag is set again and the chip stays in MOVE.
                    isFall = false;
                    chipManager.OnFallAnimationEnd(this);
                }
                if (isReplace) {
                    isReplace = false;
                    chipManager.OnAnimationEnd(this);
                }
                // The chip returns to NORMAL only when no callback queued more movement.
                if (!isFall && !isReplace) {
                    SetState(State.STATE_NORMAL);
                }
            }
            break;
        }
    }

    /// <summary>
    /// Example: PLAYER with count 7 gives "number_W_07", and any other side with count 12 gives
    /// "number_B_12". Counts below 10 are padded to two digits.
    /// </summary>
    protected string GetCountSprite(AppDefine.BATTLE_SIDE side, int count)
    {
        string res = "number_";
        if (side == AppDefine.BATTLE_SIDE.PLAYER) {
            res += "W_";
        }
        else {
            res += "B_";
        }
        if (count < 10) {
            res += "0";
        }
        res += count.ToString();
        return res;
    }

    protected string GetFieldSprite()
    {
        // Needs a non-null parameter for its side. SetParameter calls this only after building
        // one.
        string res = masterParameter.iconSpriteName;
        if (parameter.Side == AppDefine.BATTLE_SIDE.PLAYER) {
            res += "_W";
        }
        else {
            res += "_B";
        }
        return res;
    }


    /// <summary>
    /// Scans the unit's skills and their calc entries. The inner break stops at the first calc that
    /// leaves a non-empty name. The name carries over to the next skill, so that skill's first calc
    /// can replace it or, if it sets nothing, end the scan of that skill at once. With no match,
    /// the suffix 0 is used.
    /// </summary>
    protected string GetSkillTypeSprite(BattleUnit _unit)
    {
        string res = string.Empty;
        foreach (CharacterSkill sk in _unit.CharacterSkillList)
        {
            CharacterSkillCalcBase[] sklist = sk.CharacterSkillCalcList;
            foreach (CharacterSkillCalcBase cal in sklist)
            {
                switch (cal.BaseCalc.baseCalcType)
                {
                case AppDefine.SkillBaseCalcType.ATTACK:        //攻撃
                    // ATTACK chooses between two icons depending on whether the second offset type
                    // is positive.
                    if (0 < cal.BaseCalc.baseCalcOffsetType2) {
                        res = SKILL_TYPE_SPRITE_NAME + 23;
                    }
                    else {
                        res = SKILL_TYPE_SPRITE_NAME + 1;
                    }
                    break;
                case AppDefine.SkillBaseCalcType.HEAL:          //回復               
                    res = SKILL_TYPE_SPRITE_NAME + 2;
                    break;
                case AppDefine.SkillBaseCalcType.CHIP_CHANGE:   //チップ変更
                    res = SKILL_TYPE_SPRITE_NAME + 3;
                    break;
                case AppDefine.SkillBaseCalcType.CHIP_DESTROY:  //チップ消去
                    // CHIP_DESTROY picks an icon from baseCalcValue. When that value is 1, the
                    // first offset type picks among six icons, and offsets outside 0 to 5 set
                    // nothing.
                    if (cal.BaseCalc.baseCalcValue == 1){
                        switch (cal.BaseCalc.baseCalcOffsetType1)
                        {
                            case 0: res = SKILL_TYPE_SPRITE_NAME + 4; break;
                            case 1: res = SKILL_TYPE_SPRITE_NAME + 5; break;
                            case 2: res = SKILL_TYPE_SPRITE_NAME + 6; break;
                            case 3: res = SKILL_TYPE_SPRITE_NAME + 7; break;
                            case 4: res = SKILL_TYPE_SPRITE_NAME + 8; break;
                            case 5: res = SKILL_TYPE_SPRITE_NAME + 9; break;
                            default:break;
                        }
                    }else if (cal.BaseCalc.baseCalcValue == 2){
                        res = SKILL_TYPE_SPRITE_NAME + 10;
                    } else if (cal.BaseCalc.baseCalcValue == 3) {
                        res = SKILL_TYPE_SPRITE_NAME + 11;
                    } else if (cal.BaseCalc.baseCalcValue == 4) {
                        res = SKILL_TYPE_SPRITE_NAME + 12;
                    } else if (cal.BaseCalc.baseCalcValue == 8 || cal.BaseCalc.baseCalcValue == 9) {
                        res = SKILL_TYPE_SPRITE_NAME + 13;
                    } else if (cal.BaseCalc.baseCalcValue == 10) {
                        res = SKILL_TYPE_SPRITE_NAME + 24;
                    } else if (cal.BaseCalc.baseCalcValue == 11) {
                        res = SKILL_TYPE_SPRITE_NAME + 25;
                    } else if (cal.BaseCalc.baseCalcValue == 5) {
                        res = SKILL_TYPE_SPRITE_NAME + 12;
                    }

                    // Values 6 and 7 are checked apart from the chain above; no earlier branch
                    // matches them, so they set their own icons.
                    if (cal.BaseCalc.baseCalcValue == 6) {
                        res = SKILL_TYPE_SPRITE_NAME + 20;
                    }
                    else if (cal.BaseCalc.baseCalcValue == 7) {
                        res = SKILL_TYPE_SPRITE_NAME + 21;
                    }
                    break;
                case AppDefine.SkillBaseCalcType.UNIT_BUFF:     //ステータス付与
                    // Only the listed offset types set a buff icon. Any other leaves res as it
                    // was.
                    switch (cal.BaseCalc.baseCalcOffsetType2)
                    {
                    case 4:
                        res = SKILL_TYPE_SPRITE_NAME + 16;
                        break;
                    case 1:
                        res = SKILL_TYPE_SPRITE_NAME + 14;
                        break;
                    case 3:
                        res = SKILL_TYPE_SPRITE_NAME + 15;
                        break;
                    case 9:
                        res = SKILL_TYPE_SPRITE_NAME + 17;
                        break;
                    case 10:
                        res = SKILL_TYPE_SPRITE_NAME + 18;
                        break;
                    }
                    break;
                case AppDefine.SkillBaseCalcType.UNIT_DEBUFF:   //ステータスデバフ
                    res = SKILL_TYPE_SPRITE_NAME + 22;
                    break;
                case AppDefine.SkillBaseCalcType.ENCHANT:       // スキル付与
                    // ENCHANT sets nothing here, so the scan goes on to the next calc.
                    break;

                default:
                    res = SKILL_TYPE_SPRITE_NAME + 0;
                    break;
                }
                if (res != string.Empty) {
                    break;
                }
            }
        }
        if (res == string.Empty) {
            res = SKILL_TYPE_SPRITE_NAME + 0;
        }

        return res;
    }

    private void SetApsiteAnimSetting(string _namePrefix, AppDefine.ChipAttribute _attribute)
    {
        if (spriteAnim == null) {
            return;
        }

        spriteAnim.namePrefix = _namePrefix;
        // Frame rate depends on the attribute, and the frames are looked up by the sprite-name
        // prefix set above.
        spriteAnim.framesPerSecond = AppDefine.ChipAnimationAttributeFramerate(_attribute);
        
    }
    
    public void GuideStart()
    {
        if (guideAnimPos != null) {
            guideAnimPos.enabled = true;
            guideAnimPos.ResetToBeginning();
            guideAnimPos.PlayForward();
            // The guide bounce raises the sprite to depth 1. Stopping either the guide or the
            // active animation puts depth back to 0.
            sprite.depth = 1;
        }
    }
    
    public void GuideStop()
    {
        if (guideAnimPos != null) {
            guideAnimPos.ResetToBeginning();
            guideAnimPos.enabled = false;
            sprite.depth = 0;
        }
    }
    
    public void ActiveStart()
    {
        if (activeAnimScl != null) {
            activeAnimScl.enabled = true;
            activeAnimScl.ResetToBeginning();
            activeAnimScl.PlayForward();
            // The selection pulse raises the sprite to depth 2, above guided chips.
            sprite.depth = 2;
        }
        if (activeLight != null) {
            activeLight.SetActive(true);
        }
    }

    public void ActiveStop()
    {
        if (activeAnimScl != null) {
            activeAnimScl.ResetToBeginning();
            activeAnimScl.enabled = false;
            sprite.depth = 0;
        }
        if (activeLight != null) {
            activeLight.SetActive(false);
        }
    }
    
    #region Collbacks

    /// <summary>
    /// 削除
    /// </summary>
    void OnDestroyChip()
    {
        // The manager is notified first, while the chip still holds its parameter and state; only
        // then is the chip reset.
        chipManager.OnDestroyChip(this);
        Reset();
    }
    
    /// <summary>
    /// タッチ
    /// </summary>
    void OnPress(bool isDown)
    {
        // Input is ignored while the chip moves. A press from NORMAL starts a touch and a release
        // in TOUCH counts as a tap; a press from DESTROY does nothing.
        if ((currentState != State.STATE_MOVE)) {
            if ((currentState == State.STATE_NORMAL) && isDown) {
                // The press point is kept in world space so the manager can work out which chip or
                // direction was touched.
                inputOldPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                inputDelta = Vector2.zero;
                SetState(State.STATE_TOUCH);
                ActiveStart();
            }
            else if (currentState == State.STATE_TOUCH && !isDown) {
                inputOldPos = Vector2.zero;
                inputDelta = Vector2.zero;
                SetState(State.STATE_NORMAL);
                ActiveStop();

                chipManager.OnChipTap(this);
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (currentState == State.STATE_TOUCH
            && chipManager != null
            && !SingletonMonoBehaviour<ControlTimeManager>.Instance.IsTimeUp
            && SingletonMonoBehaviour<ControlTimeManager>.Instance.IsActive) {
            inputDelta += delta;
            // The squared length is compared so no square root is needed. For example, a delta of
            // (18,24) gives 324 + 576 = 900, which reaches the 30-unit threshold.
            float delta2 = inputDelta.x * inputDelta.x + inputDelta.y * inputDelta.y;
            if (delta2 >= 30f * 30f) {
                // Once past the threshold, each further drag event asks the manager again as long
                // as the chip stays in TOUCH. A successful swap usually moves it to MOVE through
                // Move.
                if ( chipManager.CheckMoveChip(this, inputOldPos) ) {
                    ActiveStop();
                }
            }
        }
    }
    
    /// <summary>
    /// クリック
    /// </summary>
    void OnClick()
    {
        // Clears a touch that did not turn into a tap or a move, unless the chip has started
        // moving.
        if (currentState != State.STATE_MOVE) {
            SetState(State.STATE_NORMAL);
            ActiveStop();
        }
    }
    #endregion

    private IEnumerator DestroyWaitEffect(float time)
    {
        // The delay lets the delete effect play before the chip is handed back to the manager.
        yield return new WaitForSeconds(time);
        OnDestroyChip();
    }

    public void StartChangeOutAnimation()
    {
        // Both change tweens restart from the beginning each call, and Reset disables them again.
        if (outChangeTwn != null) {
            outChangeTwn.enabled = true;
            outChangeTwn.ResetToBeginning();
            outChangeTwn.PlayForward();
        }
    }
    public void StartChangeInAnimation()
    {
        if (inChangeTwn != null) {
            inChangeTwn.enabled = true;
            inChangeTwn.ResetToBeginning();
            inChangeTwn.PlayForward();
        }
    }

    public void drowDebuffIcon(AppDefine.ChipDebuffType type, int turn, bool playTween = false)
    {
        switch (type)
        {
        // Greys out the icon and shows the remaining turns. With playTween set, the count tween is
        // started without waiting for it to end.
        case AppDefine.ChipDebuffType.DONT_SKILL_USE:
            grayoutBySkillIcon(true);
            countLabel.gameObject.SetActive(true);
            countLabel.text = turn.ToString();

            if (playTween) StartCoroutine(playTweenAnimation(this.countTween, false, false));
            break;
        // DONT_MOVE has no visual here.
        case AppDefine.ChipDebuffType.DONT_MOVE:
            break;
        }
    }
    
    /// <summary>
    /// Clears the grey-out, the debuff type and the count and hides the count label; countLabel
    /// must be assigned.
    /// </summary>
    public void debuffClear()
    {
        grayoutBySkillIcon(false);
        setDebuff(AppDefine.ChipDebuffType.NONE,0);
        countLabel.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// スキルアイコンのテクスチャのカラー変更
    /// </summary>
    public void grayoutBySkillIcon(bool isActive = true)
    {
        if(texture != null)
        {
            texture.color = isActive ? Color.gray : Color.white;
        }

        if (IconSprite != null) {
            IconSprite.color = isActive ? Color.gray : Color.white;
        }
    }

    /// <summary>
    /// 有効ターンの更新(isAnimation = trueの場合、有効ターン切れのアニメーションを再生)
    /// </summary>
    public void updateEffectiveTurn(bool isAnimation = false)
    {
        // Chips with no active debuff are left alone, so the count never goes below 0 here.
        if (!IsEffective)
            return;

        this.effectiveTurn = Mathf.Max(0, --this.effectiveTurn);
        if (!IsEffective) {
            // The recovery coroutine runs its switch at once, before the debuff type is cleared
            // below, so it still sees the expiring debuff.
            if (isAnimation)
                StartCoroutine(stateRecoveryAnimation());

            if (countLabel.gameObject.activeSelf)
                countLabel.gameObject.SetActive(false);

            this.debuffType = AppDefine.ChipDebuffType.NONE;
        }
        else {
            // While turns remain, only the label text is refreshed; the label's visibility is not
            // changed.
            this.countLabel.text = this.effectiveTurn.ToString();
        }
    }

    /// <summary>
    /// デバフの重ね掛け判定付き設定(isOverride = falseの場合、重ね掛け判定を行う)
    /// </summary>
    public void setDebuff(AppDefine.ChipDebuffType type, int count, bool isOverride = true)
    {
        // Without override, a longer running debuff is kept. For example, with 3 turns left, a new
        // count of 2 is ignored while a count of 3 or more replaces it.
        if (!isOverride && this.effectiveTurn > count)
            return;

        this.effectiveTurn = count;
        this.debuffType = type;
    }

    /// <summary>
    /// 現在デバフの状態に対応した再生アニメーションを返す
    /// </summary>
    public IEnumerator debuffAnimation()
    {
        switch (this.debuffType)
        {
        case AppDefine.ChipDebuffType.DONT_SKILL_USE:
            // Plays the sealed effect and then draws the icon with the current turn count, after
            // the effect ends.
            yield return StartCoroutine(playSkillUnavailableAnimation(effectiveTurn));
            break;
        case AppDefine.ChipDebuffType.DONT_MOVE:
            break;
        }
    }
    
    /// <summary>
    /// 状態回復のアニメーションを返す
    /// </summary>
    public IEnumerator stateRecoveryAnimation()
    {
        switch (this.debuffType)
        {
        // The icon is un-greyed and the counter hidden before the recovery effect starts, so the
        // chip looks usable during the effect.
        case AppDefine.ChipDebuffType.DONT_SKILL_USE:
            grayoutBySkillIcon(false);
            countLabel.gameObject.SetActive(false);
            yield return StartCoroutine( playStateRecoveryAnimation() );
            break;
        case AppDefine.ChipDebuffType.DONT_MOVE:
            break;
        }
    }
    
    /// <summary>
    /// 防御型バリア等のスキル不発時のアニメーションを返す
    /// </summary>
    public IEnumerator playFailureAnimation()
    {
        // A chip that is already animating logs an error and skips this effect rather than
        // stacking it.
        if (isDuringAnimation) {
            MBEDebug.LogError("this chip object is now animation");
            yield break;
        }

        this.isDuringAnimation = true;
        EffectObject effect = EffectUtility.CreateEffect("skill_en_Sealed", this.gameObject.transform.position);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Skill4", 0.5f);
        yield return StartCoroutine(EffectUtility.WaitEffectAnimationFinish(effect));
        this.isDuringAnimation = false;
        yield break;
    }

    /// <summary>
    /// スキル使用不可状態のアニメーションを返す
    /// </summary>
    private IEnumerator playSkillUnavailableAnimation(int turn)
    {
        // If another animation holds the guard, the debuff icon is not drawn either, since the
        // whole coroutine ends here.
        if (isDuringAnimation) {
            MBEDebug.LogError("this chip object is now animation");
            yield break;
        }

        this.isDuringAnimation = true;
        EffectObject effect = EffectUtility.CreateEffect("skill_en_Sealed", this.gameObject.transform.position);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Skill4", 0.5f);
        yield return StartCoroutine(EffectUtility.WaitEffectAnimationFinish(effect));

        drowDebuffIcon(AppDefine.ChipDebuffType.DONT_SKILL_USE, turn);
        yield return StartCoroutine( playTweenAnimation(this.countTween) );
        this.isDuringAnimation = false;
        yield break;
    }
    
    /// <summary>
    /// 状態回復のアニメーション
    /// </summary>
    private IEnumerator playStateRecoveryAnimation()
    {
        // Unlike the two animations above, this one does not check the guard; it only sets and
        // clears it.
        this.isDuringAnimation = true;
        EffectObject effect = EffectUtility.CreateEffect("skill_reflesh", this.gameObject.transform.position);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Puzzle3-2", 0.5f);
        yield return StartCoroutine(EffectUtility.WaitEffectAnimationFinish(effect));
        this.isDuringAnimation = false;
        yield break;
    }

    /// <summary>
    /// TweenのPlayの共通化
    /// </summary>
    private IEnumerator playTweenAnimation(UITweener tweener, bool isReverse = false, bool isWait = true)
    {
        // A missing tweener ends at once, so callers yielding on this do not stall.
        if (tweener == null) {
            yield break;
        }
        
        tweener.ResetToBeginning();
        if (isReverse) {
            tweener.PlayReverse();
        }
        else {
            tweener.PlayForward();
        }
        if (isWait) {
            // Waits as long as the tweener stays enabled. NGUI turns a one-shot tween off when it
            // finishes.
            while(tweener.enabled) {
                yield return null;
            }
        }
    }

    /// <summary>
    /// 移動情報
    /// </summary>
    public struct MoveData
    {
        public Vector2 targetPos;
        public float   speed;
        public float   accelerate;
        /// <summary>
        /// Time accumulated for the acceleration term. It grows by half of each frame's deltaTime.
        /// </summary>
        public float   aclTime;
        /// <summary>
        /// Seconds left before this segment starts moving; Update counts it down to 0.
        /// </summary>
        public float   waitTime;

        public MoveData(Vector2 pos, float speed, float accelerate = 0, float waitTime = 0)
        {
            targetPos = pos;
            this.speed = speed;
            this.accelerate = accelerate;
            aclTime = 0f;
            this.waitTime = waitTime;
        }
    }

    /// <summary>
    /// 状態
    /// </summary>
    public enum State
    {
        STATE_NORMAL = 0,
        /// <summary>
        /// TOUCH is entered only from NORMAL, on a press.
        /// </summary>
        STATE_TOUCH,
        /// <summary>
        /// MOVE is set by Move and Fall and left in Update once the queue empties and no callback
        /// queues more.
        /// </summary>
        STATE_MOVE,
        /// <summary>
        /// DESTROY lasts from DestroyWithWait until Reset sets NORMAL again.
        /// </summary>
        STATE_DESTROY,
    }
}
