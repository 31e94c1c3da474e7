using UnityEngine;
using SelraRia;
using Common;



//==============================================================================================
//  ミニゲーム5
//==============================================================================================
namespace MiniGame05
{
//==============================================================================================
//  キャラクター、アニメーションイベントクラス
//==============================================================================================
public class MiniGame05_CharacterAnimationEvent : CharacterAnimationEvent
{
    //===============================================================
    //  SerializeField変数
    //===============================================================
    // キャラクター管理クラス
    [SerializeField,Header( "キャラクターオブジェクト" )]
    private MiniGame05_CharacterBase _CharacterBase;

    // Vegetable管理クラス
    private MiniGame05_VegetableManager VegetableManager_;

    //===============================================================
    //  プロパティ・アクセサ
    //===============================================================
    public MiniGame05_VegetableManager setVegetableManager_ { set { VegetableManager_ = value; } }

    //===============================================================
    //  イベント
    //===============================================================
    // Vegetable投擲
	public void ThrowVegetable()
	{
        // Vegetable生成、飛んでいく演出（キャラクターオブジェクト投げる）
        MiniGame05_VegetableBase.eVegetableType vegetableType_ = _CharacterBase.getGameMain_.getVegetableManager_.StartVegetableThrow();

        // TouchObject入場
        StartCoroutine( _CharacterBase.getGameMain_.getTouchObjectManager_.StartTouchObjectIn( vegetableType_ ) );
	}

    // Vegetable切断
    public void CutVegetable()
    {
        // Vegetable切断
        if( VegetableManager_ != null ) { StartCoroutine( VegetableManager_.VegetableCut() ); }
    }
}
}
