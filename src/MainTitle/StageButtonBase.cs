/*
 * A stage-select button that tracks press, exit and re-entry itself. On a release that began on
 * the button and ends over it, it stores the stage id and switches to the game stage content.
 * Locking also turns off raycasts on the background image, so that image stops catching pointer
 * hits.
 */
using UnityEngine;
using UnityEngine.EventSystems;


using UnityEngine.UI;
using SelraRia;
using Common;

namespace MainTitle
{
	/// <summary>
	/// ステージ選択画面に表示するボタンのBaseクラス
	/// </summary>
	public class StageButtonBase : ButtonBase, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler
	{
		#region SerializeField

		#region タッチ判定用のCollider
		[SerializeField]
		[Header( "タッチ判定用のCollider" )]
		private Collider2D _Collider;
		#endregion

		#endregion


		/// <summary>
		/// Stage index set by StageModeWindowBase.StageButtonInit; this is the id stored when the
		/// button is clicked.
		/// </summary>
		public int isStageId_
		{
			get
			{
				return _StageId;
			}
			set
			{
				_StageId	= value;
			}
		}

		/// <summary>
		/// ステージIDをセット
		/// </summary>
		protected int _StageId = 0;

		/// <summary>
		/// UI上で押されているかどうか
		/// </summary>
		private bool OnClickFlag_ = false;

		/// <summary>
		/// ボタンからマウスが離れたらTrue
		/// </summary>
		private bool ClickExitFlag_ = false;


		#region 仮想関数
		/// <summary>
		/// ボタンを押したときの処理(仮想関数).OnPointerUpから呼ばれます。
		/// </summary>
		public virtual void OnClickButtonAction()
		{
			Debug.Log( "StageId=" + _StageId + "のボタンが押されました" );

			//StageDataを保存して、シーン移動
			StageData _StageData	= new StageData();
			_StageData._StageId		= _StageId;

			// The stage data is stored before the content change, so it is already in place when
			// the switch happens.
			StorageDataSystem._Instance.DataStorage( StorageDataSystem.eDataType.STAGE_DATA , _StageData );
			ContentsManager._Instance.ChangeContent( ContentsManager.eContent.GameStage );
		}
		#endregion

		/// <summary>
		/// ボタンのロック
		/// </summary>
		public override void ButtonLock()
		{
			base.ButtonLock();

			//Raycastをオフ
			_BackgroundImage.raycastTarget	= false;
		}

		/// <summary>
		/// ボタンのロック解除
		/// </summary>
		public override void ButtonUnLock()
		{
			base.ButtonUnLock();

			//Raycastをオン
			_BackgroundImage.raycastTarget	= true;
		}

		/// <summary>
		/// UI上でMouseDown
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerDown( PointerEventData eventData )
		{
			_Aniamtor.Play( "Pressed" );
			OnClickFlag_		= true;
			ClickExitFlag_		= false;
		}
		/// <summary>
		/// UI上でMouseUp
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerUp( PointerEventData eventData )
		{
			// A click fires only if the press began here and the pointer is back over the button
			// at release; releasing elsewhere after dragging out just clears both flags.
			if( OnClickFlag_ == true && ClickExitFlag_ == false )
			{
				//クリックした時Actionを実行
				OnClickButtonAction();

				_Aniamtor.Play( "Highlighted" );
			}
			OnClickFlag_	= false;
			ClickExitFlag_	= false;
		}

		/// <summary>
		/// ボタン外へ出た際の処理
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerExit( PointerEventData eventData )
		{
			//押下状態でボタン外に移動した
			if( OnClickFlag_ == true )
			{
				_Aniamtor.Play( "Highlighted" );
				// Leaving while pressed cancels the click until the pointer comes back in.
				ClickExitFlag_	= true;
			}
		}
		/// <summary>
		/// ボタン内へマウスが入ったときの処理
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerEnter( PointerEventData eventData )
		{
			//押下状態でボタン外に出ていた
			if( OnClickFlag_ == true )
			{
				_Aniamtor.Play( "Pressed" );
				ClickExitFlag_	= false;
			}
		}

		/// <summary>
		/// ドラッグで動かした場合の処理
		/// </summary>
		/// <param name="eventData"></param>
		public void OnBeginDrag( PointerEventData eventData )
		{
		}

		/// <summary>
		/// ドラッグで動かした時の処理
		/// </summary>
		/// <param name="eventData"></param>
		public void OnDrag( PointerEventData eventData )
		{
		}

	}
}
