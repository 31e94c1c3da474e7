/*
 * Reuses a fixed pool of nodes, cloned from a template inside a content area, so a long list
 * scrolls without creating a node per item. InfinitScrollSetUp builds and lays out the pool and
 * sizes the content; Update does nothing until it finishes. Each frame Update compares the content
 * position with the last recycle point. When the content has moved past it, Update moves the first
 * node to the end or the last node to the front and calls a subclass hook to refill it. With
 * _InfinitEnd set, recycling stops after _InfinitEndCount steps and the content is sized to that
 * count.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// The base class only moves nodes; subclasses fill them in through the four virtual hooks.
/// </summary>
public class InfinitScroll : MonoBehaviour
{
  [SerializeField]
  protected RectTransform _ItemNodeBase;
  [SerializeField]
  protected RectTransform _ContentArea;

  [SerializeField]
  protected bool _Horizontal;

  /// <summary>
  /// 終端が有る無しの設定
  /// </summary> 
  [SerializeField]
  protected bool _InfinitEnd;

  /// <summary>
  /// Size of the node pool; it also sets the content length when _InfinitEnd is off.
  /// </summary>
  [SerializeField]
  protected int _MaxItemCount = 10;

  /// <summary>
  /// このItemリストは実際に見えているノードのリスト
  /// リストは上から順番に並んでおり、
  /// SetItemでリロードするノード番号を変更した場合
  /// ノードを並べる順番なリニューアルする仕組みになっています
  /// </summary>
  protected List<RectTransform> itemList = new List<RectTransform>();

  [SerializeField]
  private InfinitScrollRectSnap _ScrollRect;

  public RectTransform IsItemNodeBase { get { return _ItemNodeBase; } }

  public RectTransform IsContentArea { get { return _ContentArea; } }

  public bool IsHorizontal { get { return _Horizontal; } }

  /// <summary>
  /// 終端が有る無しの設定の貰う処理
  /// </summary>
  public bool IsInfinitEnd { get { return _InfinitEnd; } }

  /// <summary>
  /// Content offset of the last recycle. It moves by exactly one item size per recycle, and Update
  /// checks each direction once, so at most one node moves per direction per frame.
  /// </summary>
  protected float preFramePosition;

  private bool InitEnd_ = false;
  public bool IsInitEnd { get { return InitEnd_; } }

  /// <summary>
  /// Net count of LowerItemReload calls, used as the slot offset for placing recycled nodes; it
  /// starts at 0.
  /// </summary>
  protected int currentItemNo;

  /// <summary>
  /// 有限機能を使用する時のアイテム数
  /// </summary>
  [SerializeField]
  protected int _InfinitEndCount;

  /// <summary>
  /// 今どの位置にいるのか判定する
  /// </summary>
  protected int infinitNowCount;

  protected bool updateStop;

  public List<RectTransform> getItemList { get { return itemList; } }

  public int IsInfinitEndCount { get { return _InfinitEndCount; } set { _InfinitEndCount = value; } }

  /// <summary>
  /// ノードを移動した時に呼び出される処理を実装して下さい
  /// </summary>
  public virtual void ScrollUpdate() { }

  /// <summary>
  /// ノードを生成と同時に呼び出されるので、処理を実装して下さい
  /// </summary>
  public virtual void NodeInit() { }

  /// <summary>
  /// 下の方向にノードをリロードする時に呼び出されます
  /// </summary>
  /// <param name="target"></param>
  public virtual void LowerReloadNodeUpdate( GameObject target ) { }

  /// <summary>
  /// 上の方向にノードをリロードする時に呼び出されます
  /// </summary>
  /// <param name="target"></param>
  public virtual void UpperReloadNodeUpdate( GameObject target ) { }

  /// <summary>
  /// アイテムノードの初期設定メソッド
  /// </summary>
  public IEnumerator InfinitScrollSetUp()
  {
    //アイテムノードの初期設定
    for ( int i = 0; i < _MaxItemCount; i++ )
    {
      var ItemInstance = Instantiate( _ItemNodeBase );
      ItemInstance.SetParent( _ContentArea.gameObject.transform, false );
      ItemInstance.gameObject.SetActive( true );
      //アイテムノードの座標を決める
      if ( !_Horizontal )
      {
        // Vertical nodes stack downward in anchored space: with height 100, node 2 sits at y -200.
        ItemInstance.anchoredPosition = new Vector2( 0, _ItemNodeBase.sizeDelta.y * i * -1 );
      }
      else
      {
        // Horizontal nodes run rightward at width times index.
        ItemInstance.anchoredPosition = new Vector2( _ItemNodeBase.sizeDelta.x * i, 0 );
      }

      itemList.Add( ItemInstance );
    }

    // Content sizing and NodeInit run only after every node exists, and InitEnd_ is set last, so
    // Update never works on a partial list.
    InfinitEndContentSetting();
    NodeInit();
    InitEnd_ = true;
    yield return null;
  }

  /// <summary>
  /// 有限機能を使用する時に、アイテム数の指定を行う
  /// </summary>
  protected void InfinitEndContentSetting()
  {
    if ( _InfinitEnd )
    {
      Vector2 ContentSizeData = _ContentArea.sizeDelta;

      //アイテムノードの初期設定
      if ( !_Horizontal )
      {
        // With an end set, content length is item size times the item count, for example 100 x 30
        // = 3000.
        ContentSizeData.y = _ItemNodeBase.sizeDelta.y * _InfinitEndCount;
      }
      else
      {
        ContentSizeData.x = _ItemNodeBase.sizeDelta.x * _InfinitEndCount;
      }
      _ContentArea.sizeDelta = ContentSizeData;
      return;
    }
    Vector2 AddContentSizeData = _ContentArea.sizeDelta;
    //アイテムノードの初期設定
    if ( !_Horizontal )
    {
      // Without an end, the content covers only the pool, and scrolling continues by recycling
      // nodes.
      AddContentSizeData.y = _ItemNodeBase.sizeDelta.y * _MaxItemCount;
    }
    else
    {
      AddContentSizeData.x = _ItemNodeBase.sizeDelta.x * _MaxItemCount;
    }
    _ContentArea.sizeDelta = AddContentSizeData;
    return;
  }

  void Update()
  {
    if ( InitEnd_ )
    {
      if ( !_Horizontal )
      {
        //下にスクロールした時、
        if ( _ContentArea.transform.localPosition.y - preFramePosition >= _ItemNodeBase.sizeDelta.y )
        {
          if ( !_InfinitEnd )
          {
            //アイテムをリロードして、下に移動させる
            preFramePosition += _ItemNodeBase.sizeDelta.y;
            LowerItemReload();
          }
          //無限有限の際、リロードを判定する
          else if ( infinitNowCount < _InfinitEndCount )
          {
            //アイテムをリロードして、下に移動させる
            preFramePosition += _ItemNodeBase.sizeDelta.y;
            LowerItemReload();
            infinitNowCount += 1;
          }
        }

        //上にスクロールした時、
        if ( _ContentArea.transform.localPosition.y - preFramePosition < 0 )
        {
          if ( !_InfinitEnd )
          {
            //アイテムをリロードして、上に移動させる
            preFramePosition -= _ItemNodeBase.sizeDelta.y;
            UpperItemReload();
          }
          //無限有限の際、リロードを判定する
          else if ( infinitNowCount > 0 )
          {
            //アイテムをリロードして、上に移動させる
            preFramePosition -= _ItemNodeBase.sizeDelta.y;
            UpperItemReload();
            infinitNowCount -= 1;
          }
        }
      }
      else
      {
        //右にスクロールした時、
        if ( _ContentArea.transform.localPosition.x - preFramePosition > 0 )
        {
          if ( !_InfinitEnd )
          {
            preFramePosition += _ItemNodeBase.sizeDelta.x;
            UpperItemReload();
            Debug.Log( "R" );
          }
          //無限有限の際、リロードを判定する
          else if ( infinitNowCount > 0 )
          {
            preFramePosition += _ItemNodeBase.sizeDelta.x;
            UpperItemReload();
            infinitNowCount -= 1;
          }
        }
        //左にスクロールした時、
        if ( _ContentArea.transform.localPosition.x - preFramePosition <= -_ItemNodeBase.sizeDelta.x )
        {
          if ( !_InfinitEnd )
          {
            preFramePosition -= _ItemNodeBase.sizeDelta.x;
            LowerItemReload();
            Debug.Log( "L" );
          }
          //無限有限の際、リロードを判定する
          else if ( infinitNowCount < _InfinitEndCount )
          {
            preFramePosition -= _ItemNodeBase.sizeDelta.x;
            LowerItemReload();
            infinitNowCount += 1;
          }
        }
      }
      // Runs on every frame after setup, whether or not a node moved.
      ScrollUpdate();
    }
  }

  /// <summary>
  /// ノードを下に移動させる
  /// </summary>
  private void LowerItemReload()
  {
    //リストの先頭のノードを移動して、最下部に移動する
    var SetItem = itemList[ 0 ];
    itemList.RemoveAt( 0 );

    // List order and sibling order change together, so itemList[0] stays the first child.
    itemList.Add( SetItem );
    SetItem.transform.SetAsLastSibling();
    if ( !_Horizontal )
    {
      // Puts the node one slot past the current last one: with height 100, a pool of 10 and
      // currentItemNo 0, it goes to y -1000, just below node 9 at -900.
      float Yposi = _ItemNodeBase.sizeDelta.y * _MaxItemCount + ( _ItemNodeBase.sizeDelta.y * currentItemNo );
      SetItem.anchoredPosition = new Vector2( 0, -Yposi );
    }
    else
    {
      float Xposi = _ItemNodeBase.sizeDelta.x * _MaxItemCount + ( _ItemNodeBase.sizeDelta.x * currentItemNo );
      SetItem.anchoredPosition = new Vector2( Xposi, 0 );
    }
    // Raised after positioning, so the next downward reload lands one slot further.
    currentItemNo += 1;

    LowerReloadNodeUpdate( SetItem.gameObject );
  }

  /// <summary>
  /// ノードを上に移動させる
  /// </summary>
  private void UpperItemReload()
  {
    //リストの末尾のノードを移動して、最上部に移動する
    var SetItem = itemList[ itemList.Count - 1 ];
    itemList.RemoveAt( itemList.Count - 1 );
    itemList.Insert( 0, SetItem );
    SetItem.transform.SetAsFirstSibling();

    // Lowered before positioning, the reverse of LowerItemReload: one lower reload followed by one
    // upper reload puts the node back at slot 0, y 0.
    currentItemNo -= 1;
    if ( !_Horizontal )
    {
      float Yposi = _ItemNodeBase.sizeDelta.y * currentItemNo;
      SetItem.anchoredPosition = new Vector2( 0, -Yposi );
    }
    else
    {
      float Xposi = _ItemNodeBase.sizeDelta.x * currentItemNo;
      SetItem.anchoredPosition = new Vector2( Xposi, 0 );
    }

    // The hook receives the node after it has moved, so it can fill the node's content for its new
    // slot.
    UpperReloadNodeUpdate( SetItem.gameObject );
  }
}
