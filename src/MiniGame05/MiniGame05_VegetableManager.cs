/***********************************
	野菜管理クラス
************************************/
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MiniGame05
{
	/// <summary>
	/// Holds one instance of each vegetable prefab, keyed by type. Each call to ShowVegetable picks
	/// a type other than the previous one. Throw, cut and strike calls are passed on to the current
	/// vegetable.
	/// </summary>
	public class MiniGame05_VegetableManager : MonoBehaviour
	{
		[SerializeField]
		[Header( "野菜オブジェクトリスト" )]
		private List<MiniGame05_VegetableBase> _VegetableList = null;

		[ SerializeField ]
		[ Header( "ミニゲーム05データ" ) ]
		private MiniGame05Data _MiniGameData = null;

		[ SerializeField ]
		[ Header( "GameStageContents" ) ]
		private MiniGame05_GameStage _GameStage = null;

		// 各野菜の辞書
		private Dictionary< MiniGame05_VegetableBase.eVegetableType, MiniGame05_VegetableBase > VegetableDictionary_ = null;	

		private MiniGame05_VegetableBase NowVegetableObject_ = null;	// 現在出現している野菜のクラス

		private MiniGame05_VegetableBase.eVegetableType PastVegetableType_ =
			MiniGame05_VegetableBase.eVegetableType.NONE;				// 前回の野菜の種類

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			NowVegetableObject_ = null;
			VegetableDictionary_ = new Dictionary<MiniGame05_VegetableBase.eVegetableType, MiniGame05_VegetableBase>();

			for ( int i = 0; i < _VegetableList.Count; i++ )
			{
				// Add throws if two prefabs in the list share a type.
				VegetableDictionary_.Add(
					_VegetableList[i].getVegetableType_,
					Instantiate( _VegetableList [i], this.transform, false )
				);

				VegetableDictionary_[_VegetableList[i].getVegetableType_].gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// 現在出現している野菜のクラスを表示
		/// </summary>
		public void ShowVegetable()
		{
			//----------------------
			//  野菜の選定
			//----------------------
			// 野菜オブジェクトのEnum配列を取得
			System.Array VegetableTypes_ = System.Enum.GetValues( typeof( MiniGame05_VegetableBase.eVegetableType ) );

			// 出現処理可能な野菜リスト
			List< MiniGame05_VegetableBase.eVegetableType > AppearVegetableList = new List<MiniGame05_VegetableBase.eVegetableType>();

			// 出現可能な野菜リストを作る
			for ( int i = 0;i < VegetableTypes_.Length; i++ )
			{
				// Builds the draw pool from every enum value except NONE and the previous type.
				// With five types that is 5 candidates the first time and 4 after that.
				var TargetType_ = (MiniGame05_VegetableBase.eVegetableType)VegetableTypes_.GetValue( i );

				// 処理外の種類なら飛ばす
				if ( TargetType_ == MiniGame05_VegetableBase.eVegetableType.NONE )
				{
					continue;
				}

				// 前回と違う種類なら抽選リストにいれる
				if ( PastVegetableType_ == TargetType_ )
				{
					continue;
				}

				AppearVegetableList.Add( TargetType_ );
			}

			// 出現野菜をランダムで決める
			int RandomVal_ = UnityEngine.Random.Range( 0, AppearVegetableList.Count );

			// A candidate type with no prefab in _VegetableList makes this lookup throw.
			NowVegetableObject_ = VegetableDictionary_[ AppearVegetableList[RandomVal_] ];
			PastVegetableType_ = NowVegetableObject_.getVegetableType_;

			NowVegetableObject_.gameObject.SetActive( true );
			// The time limit becomes the flight duration, so the thrown vegetable's timing follows
			// the level's TimeLimit_.
			NowVegetableObject_.VegetableShow( _GameStage.getLevelParam_.TimeLimit_, _GameStage.getLevelParam_.MotionSpeed_ );
		}

		/// <summary>
		/// 野菜を投げる開始
		/// 投げた野菜の種類を返す
		/// </summary>
		public MiniGame05_VegetableBase.eVegetableType StartVegetableThrow()
		{
			// Requires an earlier ShowVegetable; otherwise the reference is null.
			NowVegetableObject_.VegetableThrow();
			return NowVegetableObject_.getVegetableType_;
		}

		/// <summary>
		/// 野菜が包丁で切られた事を表示
		/// </summary>
		public IEnumerator VegetableCut()
		{
			// Waits for the cut animation so the state reads CUT until the animation ends, and
			// NONE after the reference is cleared.
			yield return StartCoroutine( NowVegetableObject_.VegetableCut() );
			NowVegetableObject_.gameObject.SetActive( false );
			NowVegetableObject_ = null;
		}

		/// <summary>
		/// 野菜が包丁で当たらなかった事を表示
		/// </summary>
		public void VegetableStrike()
		{
			// The strike coroutine is not waited for. The reference is cleared at once, so
			// GetNowVegetableState returns NONE while the vegetable is still falling.
			StartCoroutine( NowVegetableObject_.VegetableStrike() );
			NowVegetableObject_ = null;
		}

		/// <summary>
		/// 現在出現してる野菜の状態を取得を返す
		/// </summary>
		public MiniGame05_VegetableBase.eVegetableState GetNowVegetableState()
		{
			if ( NowVegetableObject_ == null )
			{
				return MiniGame05_VegetableBase.eVegetableState.NONE;
			}

			return NowVegetableObject_.getVegetableState_;
		}
	}
}
