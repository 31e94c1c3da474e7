/*
 * Plays clips on an Animator by writing them into the slots of an AnimatorOverrideController, so
 * that any registered clip can play through a small fixed set of controller states.
 * AnimationManagerInit builds the name-to-clip dictionary and the working override copy.
 * AnimationChange is the entry point: it checks the name, moves to the next slot and hands off to
 * SettingAnimationClip, which swaps the clip and restores each layer's state. The slot index, the
 * previous state hash and the wait flag are shared with the WaitAnimation coroutines, which poll
 * layer 0 once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Annimation制御クラス
/// </summary>
public class AnimationManager2 : MonoBehaviour {

    /// <summary>
    /// Inspector entry that pairs a clip with the name callers pass to AnimationChange. Names are
    /// matched exactly, and only the first entry with a given name goes into the dictionary.
    /// </summary>
    [System.Serializable]
    public class ClipData
    {
        [Header("アニメーションクリップ")]
        public AnimationClip AnimationClip_;
        [Header("クリップ名")]
        public string ClipName_ =  string.Empty;
    }

    [SerializeField]
    [Header("設定するAnimator")]
    private Animator _Animator;
    /// <summary>
    /// Replacing the Animator here does not rebuild any override controller; AnimationManagerInit
    /// only sets one on whichever Animator _Animator holds when it runs.
    /// </summary>
    public Animator isAnimator_
    {
        set
        {
            _Animator = value;
        }
        get { return _Animator; }
    }

    [SerializeField]
    [Header("OverrideController")]
    private AnimatorOverrideController _OverrideAnimationController;

    //割り当てているClipのデータを格納しておくDictionary
    private Dictionary<string, AnimationClip> ClipDictionary_;

    //使用しているスロット番号
    private int NowSlot_;

    /// <summary>
    /// Working copy of the serialized override controller. SettingAnimationClip writes clips into
    /// its slots and assigns it to the Animator on every change, so the serialized asset's own
    /// overrides are not written by this class.
    /// </summary>
    private AnimatorOverrideController SetOverride_;

    //切り替え前に実行していたAnimationのハッシュ値
    private int PastStateHash_;

    //再生中の終了を待つためのフラグ
    private bool WaitEndFlag_;

    //切り替えるClipのリスト
    [SerializeField]
    [Header("Clipのリスト")]
    private List<ClipData> AnimationClipList_ = new List<ClipData>();

    //差し替え元のClipの名前配列
    [SerializeField]
    [Header("差し替え元のClipの名前配列")]
    private string[] clipNames = new string[3] { "slot00", "slot01", "slot02" };

    //現在再生中のAnimationの名前
    private string NowAnimationName_ = string.Empty;
    public string getNowAnimationName_
    {
        get
        {
            return NowAnimationName_;
        }
    }

    //再生終了の待機状態かどうかを取得（IsWaitEndFlag)
    public bool getWaitEndFlag_
    {
        get { return WaitEndFlag_; }
    }

    /// <summary>
    /// アニメーションマネージャの初期化
    /// </summary>
    /// <param name="FirstPlayAnimation_">初期アニメーションのクリップ名</param>
    public void AnimationManagerInit( string FirstPlayAnimation_ = "")
    {
            // Building a new controller from the serialized one gives a separate instance whose
            // slot overrides can be changed at runtime.
            SetOverride_ = new AnimatorOverrideController(_OverrideAnimationController);

            _Animator.runtimeAnimatorController = new AnimatorOverrideController(_OverrideAnimationController);
                
        // Initialization starts at slot 0 with no previous state hash, and the first clip, if one
        // is given, goes straight into slot 0.
        NowSlot_ = 0;
        PastStateHash_ = 0;

        NowAnimationName_ = string.Empty;

        ClipDictionary_ = new Dictionary<string, AnimationClip>();

        // For duplicate names the first entry in list order is kept. An entry with a null clip is
        // still stored, and AnimationChange rejects it later.
        for( int i =0; i < AnimationClipList_.Count; i++)
        {
            if ( !ClipDictionary_.ContainsKey(AnimationClipList_[i].ClipName_))
            {
                ClipDictionary_.Add(AnimationClipList_[i].ClipName_, AnimationClipList_[i].AnimationClip_);
            }
        }

        //初期再生Clipの指定がある場合、初回アニメーションを設定
        if ( FirstPlayAnimation_ != string.Empty)
        {
            // Passing ChangeSlot_ false makes SettingAnimationClip play slot 0 directly from time
            // 0, with no transition.
            SettingAnimationClip(FirstPlayAnimation_, 0, false, false);
        }
    }

    /// <summary>
    /// Searches the inspector list rather than the dictionary, so it works before initialization.
    /// It returns the first entry whose name matches, or null.
    /// </summary>
    public ClipData GetClipDataForName( string ClipName_)
    {
        for ( int i =0; i < AnimationClipList_.Count; i++ )
        {
            if ( AnimationClipList_[i].ClipName_ == ClipName_ )
            {
                return AnimationClipList_[i];
            }
        }

        return null;
    }

    /// <summary>
    /// With StateBlend_ false the new slot plays at once instead of leaving the switch to what the
    /// controller does with slotNum. With ChangeSlot_ false the current slot is overwritten in
    /// place.
    /// </summary>
    public void AnimationChange( string ClipName_, bool StateBlend_ = true, bool ChangeSlot_ = true)
    {
        //サブディクショナリやアニメーターコントローラが未設定だったら初期化
        if ( ClipDictionary_ == null)
        {
            // Lazy initialization with no first clip, so calling this before AnimationManagerInit
            // still works.
            AnimationManagerInit();
        }

        //そもそもClipNameが登録されていない場合処理を止める
        if ( !ClipDictionary_.ContainsKey(ClipName_))
        {
            return;
        }

        //登録アニメーションがNULLの場合処理を止める
        if ( ClipDictionary_[ClipName_] == null)
        {
            return;
        }

        //スロット切り替えの場合は、現在のアニメーション=設定したいアニメーションなら終了
        if ( NowAnimationName_ == ClipName_ && ChangeSlot_)
        {
            // A repeated name is ignored only when slots change. With ChangeSlot_ false the same
            // clip restarts.
            return;
        }

        // This clears any pause or speed set through AnimationSpeedChange. The wait coroutines
        // treat speed 0 as stopped and would return at once.
        _Animator.speed = 1;

        //現在のClip名を記憶しておく
        NowAnimationName_ = ClipName_;

        //一つ前のワーク保存
        // Without a slot change the same slot state is played again from its start, so, as in
        // AnimationManagerInit, there is no earlier state for WaitAnimation to wait out.
        PastStateHash_ = ChangeSlot_ ? _Animator.GetCurrentAnimatorStateInfo(0).fullPathHash : 0;

        if ( ChangeSlot_)
        {
            //スロットを切り替え、slotNumを設定する
            NowSlot_ = (NowSlot_ + 1 ) % clipNames.Length;
            _Animator.SetInteger("slotNum", NowSlot_);
        }

        //アニメーション切り替えメソッド
        SettingAnimationClip(ClipName_, NowSlot_ , StateBlend_ , ChangeSlot_ );

    }

    /// <summary>
    /// Animationを設定する(Clipを差し替える）
    /// </summary>
    private void SettingAnimationClip( string ClipName_, int SlotNum_ , bool StateBlend_, bool ChangeSlot_)
    {
        //変更したいのは何スロットか
        string ChangeSlotName_ = clipNames[SlotNum_];

        //ターゲットAnimatorにOverrideControllerを読み込ませる
        _Animator.runtimeAnimatorController = SetOverride_;

        // Stateの情報を保存しておく
        AnimatorStateInfo[] animatorStateInfo = new AnimatorStateInfo[_Animator.layerCount];
        // Every layer is captured, not only layer 0, so layers the slot does not touch keep their
        // place in time.
        for (int i = 0; i < _Animator.layerCount; ++i)
        {
            animatorStateInfo[i] = _Animator.GetCurrentAnimatorStateInfo(i);
        }

        //OverrideをかけるSlot名、Tagettclip
        SetOverride_[ChangeSlotName_]= ClipDictionary_[ClipName_] ;

        // The override rebinds the Animator, which puts every layer back to its default state, so
        // each layer's saved state is played again at its saved time.
        for (int i = 0; i < _Animator.layerCount; ++i)
        {
            // In blended slot-change mode this is the only Play call, so layer 0 resumes the
            // previous state and any move to the new slot comes from the controller.
            _Animator.Play(animatorStateInfo[i].fullPathHash, i, animatorStateInfo[i].normalizedTime);
        }

        //状態遷移、スロットの変更を行わない場合は置き換えたスロットを直接再生する
        if (!ChangeSlot_ || !StateBlend_)
        {
            // The slot name is also used as the state name on layer 0, so the controller's slot
            // states must carry the names listed in clipNames.
            _Animator.Play(ChangeSlotName_, 0, 0f);
            return;
        }
    }

    /// <summary>
    /// Waits until layer 0 has left the state recorded in PastStateHash_ and the new state reaches
    /// normalized time 1, checking once per frame. When PastStateHash_ is 0, as after a change
    /// without a slot switch, any current state counts as the new one.
    /// </summary>
    public IEnumerator WaitAnimation()
    {
        //すでに止まっていた場合、処理を行わない
        if( _Animator.speed == 0)
        {
            // A paused Animator never advances normalizedTime, so without this check the loop
            // would never end.
            yield break;
        }

        //待機フラグをオンに
        WaitEndFlag_ = true;

        //ターゲットアニメーターがnullじゃないことを確認
        while (_Animator != null && WaitEndFlag_)
        {
            // While layer 0 still reports the previous state its time is ignored, so an old clip
            // that has already finished does not end the wait early.
            if (PastStateHash_ != _Animator.GetCurrentAnimatorStateInfo(0).fullPathHash)
            {
                //遷移後のアニメーションの再生終了を確認
                if (_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                {
                    // normalizedTime counts loops: 1.0 is the end of the first pass, so a looping
                    // state ends the wait after one pass.
                    break;
                }
            }
            yield return null;
        }

        // Once the hash is cleared, a later WaitAnimation call with no AnimationChange in between
        // waits only for the current state to end.
        PastStateHash_ = 0;
        WaitEndFlag_ = false;
    }


    /// <summary>
    /// ステート遷移の始まりを待ち終了を待つ
    /// </summary>
    public IEnumerator WaitAnimationTransition()
    {
        if (_Animator != null)
        {
            // This returns at once if layer 0 is not in a transition when called; it does not wait
            // for one to begin.
            while (_Animator.IsInTransition(0))
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// アニメーションの再生終了を待つ
    /// </summary>
    public IEnumerator WaitAnimation2()
    {
        //すでに止まっていた場合、処理を行わない
        if (_Animator.speed == 0)
        {
            yield break;
        }

        // Unlike WaitAnimation, this ignores PastStateHash_. It waits out any layer-0 transition,
        // then one frame, then the first pass of the current state.
        WaitEndFlag_ = true;

        if ( _Animator != null)
        {
            yield return StartCoroutine(WaitAnimationTransition());
            // The extra frame lets the state info show the state the transition ended in.
            yield return null;
            while( _Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }
        }

        WaitEndFlag_ = false;
    }

    /// <summary>
    /// Animationの再生速度を変更
    /// </summary>
    public void AnimationSpeedChange( float Speed_)
    {
        // At speed 0 both wait coroutines return as soon as they start; AnimationChange sets the
        // speed back to 1.
        _Animator.speed = Speed_;
    }

    /// <summary>
    /// Animationの再生位置変更
    /// </summary>
    public void AnimationSetFrame( float Frame_)
    {
        // Frame_ is a normalized time on the current state, 0 at the start and 1 at the end, as
        // ForceStateNormalizedTime expects; it is not a frame number.
        _Animator.ForceStateNormalizedTime( Frame_ );
    }

}
