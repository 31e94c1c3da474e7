/*
 * Lets the player drag a bridge from a UI button and drop it onto a lane. When SettingFlag_ is on,
 * starting a drag flips the button sprite and shows a drag copy with its collider off. Each drag
 * step moves the copy to the touch point. Ending the drag raycasts from the touch. If CreateFlag_
 * is on and a "TmpBridge"-tagged object is hit, a new placed-bridge instance goes to that lane's
 * LaneControl and the placement count rises. In every case the drag copy is then destroyed and the
 * sprite reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Common;

namespace MiniGame01
{
    public class SettingBridgeButton : MonoBehaviour
    {
        [SerializeField]
        [Header("橋ボタン画像")]
        private List<Sprite> _BridgeSpriteList = default;

        [SerializeField]
        [Header("橋ボタンImage")]
        private Image _BridgeImage = default;

        [SerializeField]
        [Header("GameController")]
        private MiniGame01_GameControl _GameControl = default;

        [SerializeField]
        [Header("設置する用プレハブ")]
        private GameObject _SettingBridgePrefab = default;

        [SerializeField]
        [Header("ドラッグする橋用プレハブ")]
        private GameObject _DragBridgePrefab = default;

        /// <summary>
        /// Number of successful placements, read through getSettingBridgeVal_. It only ever goes
        /// up, by one for each drop onto a tagged target.
        /// </summary>
        private int SettingBridgeVal_ = 0;

        /// <summary>
        /// Gates the placement step at the end of a drag. When off, a drop only discards the drag
        /// copy.
        /// </summary>
        private bool CreateFlag_    = false;
        /// <summary>
        /// Gates all three drag handlers. While off, beginning, moving and ending a drag do
        /// nothing.
        /// </summary>
        private bool SettingFlag_   = false;

        private GameObject _bridgeInst;

        /// <summary>
        /// Index into _BridgeSpriteList that ChangeBridgeImage toggles between 0 and 1, so the list
        /// needs at least two sprites.
        /// </summary>
        private int NowBridgeImageId = 0;

        public int getSettingBridgeVal_
        {
            get { return SettingBridgeVal_; }
        }
        public bool setCreateFlag_
        {
            set { CreateFlag_ = value; }
        }
        public bool setSettingFlag_
        {
            set { SettingFlag_ = value; }
        }

        public void ChangeBridgeImage()
        {
            // XOR with 1 flips the index: 0 becomes 1 and 1 becomes 0. Begin-drag and end-drag
            // therefore cancel each other out.
            NowBridgeImageId = NowBridgeImageId ^ 1;
            _BridgeImage.sprite = _BridgeSpriteList[NowBridgeImageId];
        }

        public void OnBeginDragCreateBridge()
        {
            if (!SettingFlag_)
            {
                return;
            }

            //BridgeImageを切り替える
            ChangeBridgeImage();

            // DestroyBridge destroys the drag instance and drops the reference, so each drag
            // instantiates a new one.
            if(_bridgeInst == null)
            {
                _bridgeInst = Instantiate(_DragBridgePrefab);
                _bridgeInst.SetActive(true);
            }
            else
            {
                _bridgeInst.SetActive(true);
                // An existing copy is moved back to the button's own position before the drag
                // updates it.
                _bridgeInst.transform.position = this.transform.position;
            }

            //当たり判定をOff
            _bridgeInst.GetComponentInChildren<Collider>().enabled = false;
        }

        public void ProcDragBridge()
        {
            if(!SettingFlag_ || _bridgeInst == null)
            {
                return;
            }

            //まだ有効なObject出ない場合
            if(!_bridgeInst.activeSelf)
            {
                return;
            }

            // Follows only the first touch. Its screen position is used as the point to place the
            // copy at.
            Vector3 pos = TouchManager.Instance.getTouchInfo[0].movedPos;

            // Sets the depth in front of the camera from the screen height. A touch at the bottom
            // gives 0 and one at the top gives 10; for example, y 540 on a 1080-pixel screen gives
            // depth 5.
            pos.z = 10f * (pos.y / Screen.height);

            _bridgeInst.transform.position = Camera.main.ScreenToWorldPoint(pos);
            // Scale is fixed at 0.7 on every drag step, whatever the prefab's own scale is.
            _bridgeInst.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }

        public void OnEndDragPutBridge()
        {
            if (!SettingFlag_)
            {
                return;
            }

            ChangeBridgeImage();

            if(CreateFlag_ && _bridgeInst != null)
            {
                // The ray goes from the camera through the last moved touch position. Every
                // collider along it is checked, and the first hit in the returned array with the
                // tag wins.
                Ray ray = Camera.main.ScreenPointToRay(TouchManager.Instance.getTouchInfo[0].movedPos);

                RaycastHit[] hits = Physics.RaycastAll(ray) ;

                foreach (var item in hits)
                {
                    GameObject hitObj = item.collider.gameObject;

                    if(hitObj.CompareTag("TmpBridge"))
                    {
                        //橋の設置に成功したら個数を増やす
                        SettingBridgeVal_ += 1;

                        // The tagged object must sit two levels below the object that carries
                        // LaneControl. The placed bridge is handed to that lane.
                        GameObject parentObj = hitObj.transform.parent.transform.parent.gameObject ;
                        LaneControl laneControl = parentObj.GetComponent<LaneControl>() ;

                        laneControl.SetNewBridge(Instantiate(_SettingBridgePrefab)) ;

                        // Destroying here and returning skips the fall-through call below.
                        DestroyBridge();

                        return;
                    }
                }
            }

            // Reached when placement is off, there is no drag copy, or no hit carries the tag.
            DestroyBridge();

            return;
        }

        public void DestroyBridge()
        {
            //破棄して終了する
            if(_bridgeInst != null)
            {
                Destroy(_bridgeInst);
            }

            _bridgeInst = null;

            // Puts the button back on the first sprite no matter which one it showed.
            _BridgeImage.sprite = _BridgeSpriteList[0];
        }
    }
}
