/*
 * A pooled currency icon that flies from a source to a target. Set must come before Fire; Fire
 * returns at once without fire_info. Fire runs separate x and y position tweens with a random
 * duration and curved easing. When both finish, the icon plays an optional hit effect and
 * deactivates. OnDisable then refreshes the matching currency display and hands itself back to
 * UICurrencyEffectMng through Collection.
 */
using UnityEngine;

public class UICurrencyEffect : MonoBehaviour {
    public enum TYPE {
        NONE,
        SOCIAL,
        GOLD,
        TICKET,
        CASH,
        JEWEL,
        SIEGE_GOLD,
        SIEGE_JEWEL,
        MAX
    }

    /// <summary>
    /// Positions are captured in the constructor and refreshed by Update. A null endpoint keeps its
    /// previous position.
    /// </summary>
    public class FIRE_INFO {
        public FIRE_INFO( TYPE _type, GameObject _from, GameObject _to, UISprite _img_target, int _count ) {
            type = _type;
            from = _from;
            to = _to;
            img_target = _img_target;
            count = _count;

            Update();
        }

        public TYPE type;
        public GameObject from;
        public GameObject to;
        public UISprite img_target;
        public int count;

        public Vector3 from_position { get; set; }
        public Vector3 to_position { get; set; }

        public void Update() {
            if( from )
                from_position = from.transform.position;
            if( to )
                to_position = to.transform.position;
        }
    }

    public string circle_fx_path = "Fx/FxPacks/UI/fxPack_UI_IconHit";

    public TweenPosition tween_position_x;
    public TweenPosition tween_position_y;
    public UISprite img_currency;
    public float random_time_min;
    public float random_time_max;

    FIRE_INFO fire_info;
    /// <summary>
    /// Both finish flags must be true before the arrival handling runs, whichever axis ends last.
    /// </summary>
    bool fx_enable;
    bool finished_x;
    bool finished_y;

    void OnDisable() {
        if( fire_info == null || SingletonBase<UIMng>.Get == null )
            return;

        // The counter refreshes when the flight ends. NONE and MAX refresh nothing, and both siege
        // types refresh the siege setting.
        switch( fire_info.type ) {
            case TYPE.NONE:
            break;

            case TYPE.SOCIAL: {
                UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
                if( ui_lobby_top ) ui_lobby_top.ReSetSocial();
            }
            break;

            case TYPE.GOLD: {
                UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
                if( ui_lobby_top ) ui_lobby_top.ReSetGold();
            }
            break;

            case TYPE.TICKET: {
                UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
                if( ui_lobby_top ) ui_lobby_top.ReSetTicket();
            }
            break;

            case TYPE.CASH: {
                UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
                if( ui_lobby_top ) ui_lobby_top.ReSetCash();
            }
            break;

            case TYPE.JEWEL: {
                UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
                if( ui_lobby_top ) ui_lobby_top.ReSetJewel();
            }
            break;

            case TYPE.SIEGE_GOLD:
            case TYPE.SIEGE_JEWEL: {
                UISiegeSetting ui_siege_setting = SingletonBase<UIMng>.Get.GetUI<UISiegeSetting>( UIMng.UIID.SIEGE_SETTING );
                if( ui_siege_setting ) ui_siege_setting.SetGoldJewel();
            }
            break;
        }

        // fire_info is cleared after the hand-back, so a later disable without a new Set does
        // nothing.
        if( SingletonBase<UICurrencyEffectMng>.Get ) SingletonBase<UICurrencyEffectMng>.Get.Collection( this );
        fire_info = null;
    }

    [ContextMenu( "FireTest" )]
    public void FireTest() {
        // Context-menu test; it needs a prior Set or Fire returns.
        Invoke( "Fire", 0.5f );
    }

    public void Set( FIRE_INFO _fire_info, bool _fx_enable ) {
        fire_info = _fire_info;

        // The flying icon copies the target sprite's name and size.
        if( img_currency && fire_info.img_target ) {
            img_currency.spriteName = fire_info.img_target.spriteName;
            img_currency.width = fire_info.img_target.width;
            img_currency.height = fire_info.img_target.height;
        }

        fx_enable = _fx_enable;
    }

    public void Fire() {
        if( fire_info == null ) return;

        // Dividing world positions by this object's x lossy scale turns them into tween units.
        // With a scale of 0.5, a world x of 2 becomes 4.
        Vector3 from_position = fire_info.from_position / transform.lossyScale.x;
        Vector3 to_position = fire_info.to_position / transform.lossyScale.x;

        float duration = UnityEngine.Random.Range( random_time_min, random_time_max );

        float weight_x = 1f;
        float weight_y = 1f;

        // The shorter axis gets the larger weight, deepening its dip. For dx 300 and dy 100,
        // weight_y is 3; equal distances give weight_x 1.
        float abs_x = Mathf.Abs( from_position.x - to_position.x );
        float abs_y = Mathf.Abs( from_position.y - to_position.y );
        if( abs_x > abs_y )
            weight_y = abs_x / abs_y;
        else
            weight_x = abs_y / abs_x;

        finished_x = false;
        finished_y = false;

        // Both axes share one duration, so they finish at nearly the same time.
        SetTweenPosition( tween_position_x, duration, new Vector3( from_position.x, 0, 0 ), new Vector3( to_position.x, 0, 0 ), weight_x, "OnTweenPositionFinished_X" );
        SetTweenPosition( tween_position_y, duration, new Vector3( 0, from_position.y, 0 ), new Vector3( 0, to_position.y, 0 ), weight_y, "OnTweenPositionFinished_Y" );

        gameObject.SetActive( true );
    }

    void SetTweenPosition( TweenPosition tween, float duration, Vector3 from, Vector3 to, float weight_curve, string event_finished ) {
        if( tween ) {
            // The curve runs from 0 to 1 with a random middle key at time 0.25 to 0.75 and a value
            // of -0.15 to -0.45 times the weight, so the icon first moves away from the target.
            // With weight 3 and -0.3, the dip reaches -0.9.
            var curve = new AnimationCurve( new Keyframe( 0f, 0f ), new Keyframe( UnityEngine.Random.Range( 0.25f, 0.75f ), UnityEngine.Random.Range( -0.15f, -0.45f ) * weight_curve ), new Keyframe( 1f, 1f ) );

            for( int i = 0; i < 3; ++i ) {
                curve.SmoothTangents( i, 0f );
            }

            tween.duration = duration;
            tween.from = from;
            tween.to = to;
            tween.animationCurve = curve;
            // SetOnFinished replaces earlier callbacks, so a reused instance does not stack
            // handlers.
            if( StringMng.IsEmpty( event_finished ) == false ) {
                EventDelegate ed = new EventDelegate();
                ed.Set( this, event_finished );
                tween.SetOnFinished( ed );
            }

            // Restarts from the from position even if a previous flight was still running.
            tween.ResetToBeginning();
            tween.enabled = true;
        }
    }

    void OnTweenPositionFinished_X() {
        finished_x = true;

        OnTweenPositionFinished();
    }

    void OnTweenPositionFinished_Y() {
        finished_y = true;

        OnTweenPositionFinished();
    }

    void OnTweenPositionFinished() {
        // Deactivating here triggers OnDisable, which refreshes the counter and returns the
        // instance to the pool.
        if( finished_x && finished_y ) {
            if( fx_enable ) {
                var fx = SingletonBase<FXMng>.Inst.FirePack( circle_fx_path, img_currency.transform, null, Vector3.zero, Vector3.zero, 0.5f, 2f, 1f, false );
            }

            gameObject.SetActive( false );
        }
    }
}
