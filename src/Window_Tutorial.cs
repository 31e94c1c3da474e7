/*
 * A paged tutorial window. Awake builds one page indicator per horizontal page of the snapping
 * scroll view. WindowSetting resets the scroll to page 0 and raises the window canvas sorting
 * order. Show then sets up the shared header, fades, and waits until OnClickCloseButton clears
 * _IsWaiting. Meanwhile Update watches hIndex and refreshes the arrows and the highlighted
 * indicator. On close, Show restores the header and the sorting order saved by WindowSetting, so
 * WindowSetting must run before Show.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Common;

public class Window_Tutorial : WindowBase
{
    [SerializeField, Header("右矢印ボタン")]
    private Button _RightArrowButton;

    [SerializeField, Header("左矢印ボタン")]
    private Button _LeftArrowButton;

    [SerializeField, Header("スクロール")]
    private ScrollRectSnap _ScrollRect;

    [SerializeField, Header("現在のページ数を表すオブジェクト")]
    private GameObject _CurrentPageObject;

    [SerializeField, Header("現在のページ数を表すオブジェクトの配置位置")]
    private GameObject _CurrentPageObjectArea;

    [SerializeField, Header("ページ数オブジェクトの通常時の色")]
    private Color _NormalColor;

    [SerializeField, Header("ページ数オブジェクトの選択時の色")]
    private Color _ActiveColor;

    private GameObject _SelectCurrentPageObject;

    private List<GameObject> _CurrentPageObjectList = new List<GameObject>();

    private int _CurrentPageCount;

    private int DefaultSortingOrder_;

    private void  Awake()
    {
        // Indicators are made once, here. hIndex is later used as an index into this list, so it
        // must stay below horizontalPages.
        for (int i = 0; i < _ScrollRect.horizontalPages; i++)
        {
            GameObject currentPage = Instantiate(_CurrentPageObject);
            currentPage.SetActive(true);
            // Passing false keeps the prefab's local layout under the area instead of its world
            // placement.
            currentPage.transform.SetParent(_CurrentPageObjectArea.transform,false);
            _CurrentPageObjectList.Add(currentPage);
        }

    }

    public override void WindowSetting()
    {
        //初期化
        _ScrollRect.hIndex = 0;
        _ScrollRect.smooth = 100;
        // Syncing the count with the reset index stops Update from treating the reset as a page
        // change.
        _CurrentPageCount = _ScrollRect.hIndex;
        _ScrollRect.forcePositionUpdate = true;
        _ScrollRect.content.localPosition = new Vector2(0.01f , 0.01f);
        // CurrentPageObjectSetting recolors this object first, so it must be set beforehand. This
        // needs at least one page, or index 0 throws.
        _SelectCurrentPageObject   = _CurrentPageObjectList[0];
        ScrollArrowButtonSetting();
        CurrentPageObjectSetting();
        // The saved order is put back near the end of Show, after the window closes.
        DefaultSortingOrder_ = WindowSystem._Instance.getWindowCanvas_.sortingOrder;
        WindowSystem._Instance.getWindowCanvas_.sortingOrder = 50;

    }

    public override IEnumerator Show()
    {
        SelraRia.OBVIVEXSoundManager.Instance.SettingBgmVolume(0.3f);

        CommonSettingParameter CommonSettingParameter_ = new CommonSettingParameter();
        CommonSettingParameter_._MainHeader = true;
        CommonSettingParameter_._BackButton = true;
        CommonCanvas._Instance.GetHeader.setTitleText = "遊び方";
        yield return StartCoroutine(CommonCanvas._Instance.CommonCanvasSetting(CommonSettingParameter_));
        CommonCanvas._Instance.GetHeader.getRightButton.GetButton.interactable = true;
        // While open, the header back button closes the tutorial; the SettingLeftButton call after
        // the wait loop gives it back its usual handler.
        CommonCanvas._Instance.GetHeader.SettingLeftButton(CommonCanvas._Instance.GetHeader.getBackSprite,() => OnClickCloseButton());

        //スクロールを遅く
        _ScrollRect.smooth = 10;
        yield return SelraRia.FadeSystem.Instance.FadeOut(SelraRia.FadeSystem.eFadeType.TestFade,null);

        // Show stays here, checking once per frame, until OnClickCloseButton sets _IsWaiting to
        // false.
        _IsWaiting = true;
        while(_IsWaiting)
        {
            yield return null;
        }

        yield return StartCoroutine(SelraRia.FadeSystem.Instance.FadeIn(SelraRia.FadeSystem.eFadeType.TestFade, null));

        CommonCanvas._Instance.GetHeader.SettingLeftButton(CommonCanvas._Instance.GetHeader.getBackSprite, CommonCanvas._Instance.GetHeader.OnClickBackButton);

        CommonSettingParameter_._MainHeader = false;
        CommonSettingParameter_._PauseButton = false;
        StartCoroutine(CommonCanvas._Instance.CommonCanvasSetting(CommonSettingParameter_));
        
        gameObject.SetActive(false);
        //ソートオーダー
        Common.WindowSystem._Instance.getWindowCanvas_.sortingOrder = DefaultSortingOrder_;
        // This fade is started through PauseManager's instance rather than this object, which was
        // deactivated just above.
        yield return PauseManager._Instance.StartCoroutine(SelraRia.FadeSystem.Instance.FadeOut(SelraRia.FadeSystem.eFadeType.TestFade, null));

    }
    //矢印ボタンの表示設定
    void ScrollArrowButtonSetting()
    {
       

        _LeftArrowButton.gameObject.SetActive(true);
        _RightArrowButton.gameObject.SetActive(true);

        // Because of the else-if, a single page hides only the left arrow. With five pages, index
        // 4 hides the right arrow.
        if (_ScrollRect.hIndex == 0)
        {
            _LeftArrowButton.gameObject.SetActive(false);
        }
        else if (_ScrollRect.hIndex == _ScrollRect.horizontalPages -1)
        {
            _RightArrowButton.gameObject.SetActive(false);
        }
          
    }

    //ページ数表示
    void CurrentPageObjectSetting()
    {

        // The old highlight is reset before moving to the new index, so only one indicator shows
        // the active color.
        _SelectCurrentPageObject.GetComponent<WindowPageObject>().InternalImage.color = _NormalColor;
       
        _SelectCurrentPageObject = _CurrentPageObjectList[_ScrollRect.hIndex];
        _SelectCurrentPageObject.GetComponent<WindowPageObject>().InternalImage.color = _ActiveColor;
    }

    void Update()
    {
        // Comparing against the last seen index catches any change, such as a jump from 0 to 3,
        // whether it comes from a swipe or an arrow.
        if (_ScrollRect.hIndex != _CurrentPageCount)
        {

            ScrollArrowButtonSetting();
            CurrentPageObjectSetting();

            _CurrentPageCount = _ScrollRect.hIndex;
        }
    }

    public void OnClickCloseButton()
    {
        // The highlight is reset only while Show is waiting. The BGM volume and the flag are set
        // in every case.
        if (_IsWaiting)
        {
            _SelectCurrentPageObject.GetComponent<WindowPageObject>().InternalImage.color = _NormalColor;
        }
        
        SelraRia.OBVIVEXSoundManager.Instance.SettingBgmVolume(0.6f);
        _IsWaiting = false;
    }


    public void OnClickScrollMoveButton(bool rightMove)
    {
        if (rightMove)
        {
            // Nothing clamps the index here. The range relies on ScrollArrowButtonSetting hiding
            // the arrow at each end.
            ++_ScrollRect.hIndex;
        }
        else
           --_ScrollRect.hIndex;
        _ScrollRect.forcePositionUpdate = true;

    }

}
