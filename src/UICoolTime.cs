/*
 * Draws a cooldown over an icon and forwards press events. SetTime, SetCoolTime and SetSkill
 * record a start and end on the Time.fixedTime clock. While cooling and visible, Update refreshes
 * the label in whole seconds at each second boundary and every frame with one decimal in the last
 * second, fills the overlay sprite, and calls CoolTimeEnd to clear both and fire the finish
 * effect. OnPress forwards presses and releases to target by SendMessage. Presses pass only once
 * the cooldown is over, and with isPressing they repeat every frame while held.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UICoolTime : MonoBehaviour {

    //쿨타임을 표시할 UI 컴포넌트들
    public UILabel      txt_cool_time;
    public UISprite     img_cool_time;
    public UISprite     img_main;
    public UIIcon       icon_main;
    public UITexture    texture_main;

    [HideInInspector]
    public float   fStartTime   = 0.0f;
    [HideInInspector]
    public float   fEndTime     = 0.0f;
    [HideInInspector]
    public float   fCoolTime    = 0.0f;
    [HideInInspector]
    public float   fRemainTime  = 0.0f;
    /// <summary>
    /// Time at which the label and fill next refresh outside the last second.
    /// </summary>
    [HideInInspector]
    public float   fNextUpdateTime  = 0.0f;

    /// <summary>
    /// Remaining fraction of the cooldown. SetTime starts it at Mathf.Sign of the length, which is
    /// 1 for zero or positive.
    /// </summary>
    [HideInInspector]
    public float   fPercent     = 0.0f;
    [HideInInspector]
    public bool    isCoolTime   = false;

    public GameObject target;
    public string PressFunctionName;
    public string UnPressFunctionName;
    /// <summary>
    /// When true, Update resends the press message every frame while the button is held.
    /// </summary>
    public bool isPressing = false;
    public bool isCoolTimeVisible = true;
    public bool is_fx_visible = true;
	public bool is_square_fx = true;
    /// <summary>
    /// Set by OnPress and cleared in OnDisable, so the hold repeat stops when the object is hidden.
    /// </summary>
    bool isPressed = false;

    [System.NonSerialized]
    private UIRect mRect;

    /// <summary>
    /// Looks on this object first, then in its children, and caches the result. A null result is
    /// searched again on the next access.
    /// </summary>
    public UIRect cachedRect {
        get {
            if( mRect == null ) {
                mRect = GetComponent<UIRect>();
                if( mRect == null ) {
                    mRect = GetComponentInChildren<UIRect>();
                }
            }
            return mRect;
        }
    }

    [ContextMenu( "FindIcon" )]
    void FindIcon() {
        // Editor helper that fills icon_main from img_main only when it is unset.
        if( icon_main == null && img_main ) {
            icon_main = img_main.gameObject.GetComponent<UIIcon>();
        }
    }

    // Use this for initialization
    void Start() {
        if( txt_cool_time ) {
            txt_cool_time.text = string.Empty;
            txt_cool_time.gameObject.SetActive( true );
        }

        if( img_cool_time ) {
            img_cool_time.fillAmount = 0.0f;
            img_cool_time.gameObject.SetActive( true );
        }
    }

    // Update is called once per frame
    void Update() {
        if( isPressed && isPressing ) {
            SendMessage( true );
        }

        // Both operands are bools, so & gives the same result as &&.
        if( isCoolTime & isCoolTimeVisible ) {
            fRemainTime = fEndTime - Time.fixedTime;
            fPercent = fRemainTime / fCoolTime;

            // Below one second the refresh runs every frame instead of once per second.
            bool is_countdown = fRemainTime < 1f;

            // 텍스트는 남은 시간, 이미지는 백분율로 업데이트
            if( fNextUpdateTime <= Time.fixedTime || is_countdown ) {
                float ceiled_time = Mathf.Ceil( fRemainTime );
                // ceiled_time - fRemainTime is how far into the current second the cooldown is.
                // For example, with 3.4 s left the label shows "4" and the next refresh is 0.4 s
                // later, when 3.0 s remain.
                fNextUpdateTime = Time.fixedTime + ( ( 1f ) - ( ceiled_time - fRemainTime ) );

                //label에 시간 카운트
                if( txt_cool_time ) {
                    // Shows 0.7 s as "0.7". At zero or below, ceiled_time is not positive either,
                    // so the label is cleared.
                    if( is_countdown && fRemainTime > 0f ) {
                        txt_cool_time.text = StringMng.Format( "{0:F1}", new object[] { fRemainTime } );
                    } else if( ceiled_time > 0f ) {
                        txt_cool_time.text = StringMng.Format( "{0:F0}", new object[] { ceiled_time } );
                    } else {
                        txt_cool_time.text = string.Empty;
                    }
                }

                if( img_cool_time ) {
                    // The fill steps by whole seconds until the last second, then follows the
                    // exact remaining time.
                    if( is_countdown )
                        img_cool_time.fillAmount = fRemainTime / fCoolTime;
                    else
                        img_cool_time.fillAmount = ceiled_time / fCoolTime;
                }   
            }

			// Only the natural end fires the finish effect; SetTime with a past end does not.
			if (fEndTime <= Time.fixedTime) {
                CoolTimeEnd( true );
            }
		}
	}

    void OnDisable() {
        if( isPressed ) {
            isPressed = false;
        }
    }
    public void SetSkill(Skill skill) {
        // No skill clears to icon index 0 and a zero-length cooldown, which ends at once without
        // the effect.
        if(skill == null || skill.tb_skill == null) {
            // 쿨타임 없음
            SetImage(0);
            SetTime(0, 0);
            return;
        }

        // The skill's last and next times are used directly, so they must be on the Time.fixedTime
        // clock.
        Set(skill.tb_skill.dwIcon_index, skill.fLastTime, skill.fNextTime);
        isPressing = true;
    }

    void Set( Texture texture, float startTime, float endTime ) {
        SetImage( texture );
        SetTime( startTime, endTime );
    }

    void Set(uint icon_index, float startTime, float endTime) {
        SetImage(icon_index);
        SetTime(startTime, endTime);
    }

    public void SetImage( Texture texture ) {
        if( texture_main != null ) {
            texture_main.mainTexture = texture;
        }
    }

	public void SetImage(uint icon_index){
		if(icon_main){
			icon_main.SetTextureFromIconIndex(icon_index);
		}
	}

    public void SetTime( float startTime, float endTime ) {
        fStartTime  = startTime;
        fEndTime    = endTime;
        fCoolTime   = endTime - startTime;
        fRemainTime = fCoolTime;

        // Forces a label and fill refresh on the next Update.
        fNextUpdateTime = Time.fixedTime;

        fPercent = Mathf.Sign( fCoolTime );

        // An end time already past ends the cooldown immediately and quietly.
        if( fEndTime > Time.fixedTime ) {
			isCoolTime = true;
        } else {
            CoolTimeEnd( false );
        }
    }

    public void SetCoolTime( float coolTime ) {
        SetTime( Time.fixedTime, Time.fixedTime + coolTime );
    }

    [ContextMenu( "Execute" )]
    public void SetCoolTime() {
        // Restarts from now with the stored fCoolTime length; available from the context menu.
        SetTime( Time.fixedTime, Time.fixedTime + fCoolTime );
    }

    private void CoolTimeEnd( bool fx_fire ) {
        //cool time label
        if( txt_cool_time ) {
            txt_cool_time.text = string.Empty;
        }

        //cool time image
        if( img_cool_time ) {
            img_cool_time.fillAmount = 0.0f;
        }

        if( fx_fire )
            FxFire();

        isCoolTime = false;
    }

    public void FxFire() {
        if( is_fx_visible == false ) return;

        // Square or round finish effect, chosen by is_square_fx. It is then moved to the UI_2D
        // layer so the UI camera draws it.
        var fx = 
            is_square_fx
            ? SingletonBase<FXMng>.Inst.FirePack("Fx/FxPacks/UI/fxPack_UI_SkillCoolTimeFinish_01", transform, null, Vector3.zero, Vector3.zero, 0.3f, 2f, 1f )
            //원형 이펙트
            :SingletonBase<FXMng>.Inst.FirePack("Fx/FxPacks/UI_NGUI/Common/fxPack_NGUI_Btn_SkillCooltimeFinish_01", transform, null, Vector3.zero, Vector3.zero, 1f, 2f, 1f );

        if( fx ) NGUITools.SetLayer( fx.gameObject, SingletonBase<LayerMaskNumber>.Inst.UI_2D );
    }

    public void OnPress( bool pressed ) {
        // A disabled component ignores presses, so isPressed also stays unchanged.
        if( !enabled ) {
            return;
        }

        isPressed = pressed;
        SendMessage( pressed );
    }

    void SendMessage( bool pressed ) {
        if( target == null ) {
            return;
        }

        // Press messages are blocked until fEndTime has passed; release messages always go out.
        // DontRequireReceiver avoids an error when target has no such method.
        if( pressed && !StringMng.IsEmpty( PressFunctionName ) && fEndTime <= Time.fixedTime ) {
            target.SendMessage( PressFunctionName, SendMessageOptions.DontRequireReceiver );
        } else if( !pressed && !StringMng.IsEmpty( UnPressFunctionName ) ) {
            target.SendMessage( UnPressFunctionName, SendMessageOptions.DontRequireReceiver );
        }
    }

    /// <summary>
    /// While hidden, Update skips all work, so the end and its effect are handled only once the
    /// cooldown is visible again.
    /// </summary>
    public void SetCoolTimeVisible(bool state) {
        isCoolTimeVisible = state;

        if(state == false) {
            if( txt_cool_time ) {
                txt_cool_time.text = string.Empty;
            }

            //cool time image
            if( img_cool_time ) {
                img_cool_time.fillAmount = 0.0f;
            }
        }
    }
}
