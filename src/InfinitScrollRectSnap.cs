/*
 * ScrollRect that glides its content to the nearest item boundary after a drag ends. OnEndDrag
 * rounds the content's local position to a multiple of _ItemNodeBase's size on each enabled axis.
 * Snap then eases toward that target every frame and stops when a new drag starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InfinitScrollRectSnap : ScrollRect
{
	[SerializeField]
	private InfinitScroll _InfinitScroll;
	[SerializeField]
	private RectTransform _ItemNodeBase;
	/// <summary>
	/// Public field that this class never reads or writes.
	/// </summary>
	public float FirstPosition_;
	private bool IsDrag_;
	[SerializeField]
	private float _AnimSpeed = 5f;
	[SerializeField]
	private bool _IsVertical = true;
	[SerializeField]
	private bool _IsHorizontal = true;
	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		IsDrag_ = true;
	}
	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		IsDrag_ = false;
		// An axis that is disabled keeps 0 in targetPosition, so Snap eases the content toward 0
		// on that axis as well.
		Vector2 targetPosition = new Vector2();
		if (this._IsVertical)
		{
			// ドラッグ終了時にアンカー位置と一番近いスクロール座標を計算しセット
			float posY = 0;
			// C# % keeps the sign of the dividend, so negative positions give a negative remainder
			// and use the second branch. Example with a height of 100: y 130 snaps to 100, y 170
			// to 200, y -130 to -100 and y -170 to -200.
			float surplus = base.content.localPosition.y % this._ItemNodeBase.sizeDelta.y;
			if (surplus >= 0)
			{
				if (surplus < this._ItemNodeBase.sizeDelta.y / 2)
				{
					posY = base.content.localPosition.y - surplus;
				}
				else
				{
					posY = base.content.localPosition.y + (this._ItemNodeBase.sizeDelta.y - surplus);
				}
			}
			else
			{
				if (surplus < (-this._ItemNodeBase.sizeDelta.y / 2))
				{
					posY = base.content.localPosition.y - (this._ItemNodeBase.sizeDelta.y + surplus);
				}
				else
				{
					posY = base.content.localPosition.y - surplus;
				}
			}
			targetPosition.y = posY;
		}
		if (this._IsHorizontal)
		{
			// ドラッグ終了時にアンカー位置と一番近いスクロール座標を計算しセット
			float posX = 0;
			float surplus = base.content.localPosition.x % this._ItemNodeBase.sizeDelta.x;
			if (surplus >= 0)
			{
				// The horizontal axis rounds away from the lower boundary once the remainder
				// reaches 30% of the item width, not half. Example with a width of 100: x 40 snaps
				// to 100.
				if (surplus < this._ItemNodeBase.sizeDelta.x * 0.3f)
				{
					posX = base.content.localPosition.x - surplus;
				}
				else
				{
					posX = base.content.localPosition.x + (this._ItemNodeBase.sizeDelta.x - surplus);
				}
			}
			else
			{
				if (surplus < (-this._ItemNodeBase.sizeDelta.x * 0.3f))
				{
					posX = base.content.localPosition.x - (this._ItemNodeBase.sizeDelta.x + surplus);
				}
				else
				{
					posX = base.content.localPosition.x - surplus;
				}
			}
			targetPosition.x = posX;
		}
		StartCoroutine(Snap(targetPosition));
	}
	/// <summary>
	/// Each frame the content moves deltaTime * _AnimSpeed of the remaining distance. Once both
	/// axes are within 2 units of the target, it is set exactly to the target and the loop ends. A
	/// new drag sets IsDrag_ and ends the loop early, leaving the content where it is.
	/// </summary>
	IEnumerator Snap(Vector2 targetPosition)
	{
		base.StopMovement();
		bool isMoving = true;
		while (isMoving)
		{
			base.content.localPosition += new Vector3((targetPosition.x - base.content.localPosition.x) * Time.deltaTime * this._AnimSpeed, (targetPosition.y - base.content.localPosition.y) * Time.deltaTime * this._AnimSpeed, 0);
			if (base.content.localPosition.x >= targetPosition.x - 2f && base.content.localPosition.x <= targetPosition.x + 2f && base.content.localPosition.y >= targetPosition.y - 2f && base.content.localPosition.y <= targetPosition.y + 2f)
			{
				base.content.localPosition = new Vector3(targetPosition.x, targetPosition.y, 0f);
				isMoving = false;
			}
			if (this.IsDrag_)
			{
				break;
			}
			yield return null;
		}
		yield return null;
	}
}
