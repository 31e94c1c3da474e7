/*
 * Public handlers, taking an int or a string, that change a character's face texture and forward
 * particle and sound requests to their managers. FaceTextureSet swaps the main texture of one
 * material slot to an entry of _TectureList. ResetFaceTexture puts back the texture that slot had
 * before the first swap. The MeshRenderer is used when it is assigned; otherwise the
 * SkinnedMeshRenderer is used.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// キャラクターのアニメーションにセットするイベント
    /// </summary>
    public class CharacterAnimationEvent : MonoBehaviour
    {
        /// <summary>
        /// キャラクターのメインテクスチャを変えるためのメッシュレンダラー
        /// </summary>
        [Header("MeshRenderer")]
        [SerializeField]
        private MeshRenderer _MeshRenderer;

        /// <summary>
        /// キャラクターのメインテクスチャを変えるためのスキンメッシュレンダラー
        /// </summary>
        [Header("SkinnedMeshRenderer")]
        [SerializeField]
        private SkinnedMeshRenderer _SkinnedMeshRenderer;

        /// <summary>
        /// 表情変化のためにメインテクスチャを変更したいマテリアルのある番号
        /// </summary>
        [Header("マテリアル番号")]
        [SerializeField]
        private int _MaterialNum;

        /// <summary>
        /// 表情テクスチャのリスト
        /// </summary>
        [Header("表情テクスチャリスト")]
        [SerializeField]
        private List<Texture> _TectureList;

        /// <summary>
        /// 表情テクスチャの変更前の画像
        /// </summary>
        private Texture FirstTexture_;

        /// <summary>
        /// 表情の変化
        /// </summary>
        public void FaceTextureSet(int ListNum_)
        {
            if (_TectureList == null)
            {
                return;
            }
            // An index at or past the end of the list, or an empty list, leaves the face
            // unchanged.
            if (_TectureList.Count <= ListNum_ || _TectureList.Count == 0)
            {
                return;
            }
            // The MeshRenderer wins when both are set; the skinned renderer is used only when the
            // MeshRenderer is null, and it must then be assigned.
            if (_MeshRenderer != null)
            {
                if (_MeshRenderer.materials.Length <= _MaterialNum)
                {
                    return;
                }
                // Captured only on the first swap, so the original face is kept however many
                // expressions follow.
                if (FirstTexture_ == null)
                {
                    FirstTexture_ = _MeshRenderer.materials[_MaterialNum].mainTexture;
                }
                _MeshRenderer.materials[_MaterialNum].mainTexture = _TectureList[ListNum_];
            }
            else
            {
                if (_SkinnedMeshRenderer.materials.Length <= _MaterialNum)
                {
                    return;
                }
                if (FirstTexture_ == null)
                {
                    FirstTexture_ = _SkinnedMeshRenderer.materials[_MaterialNum].mainTexture;
                }
                _SkinnedMeshRenderer.materials[_MaterialNum].mainTexture = _TectureList[ListNum_];
            }
        }

        /// <summary>
        /// 表情を元に戻す
        /// </summary>
        public void ResetFaceTexture()
        {
            // Does nothing until FaceTextureSet has changed a texture; FirstTexture_ is kept
            // afterwards, so later swaps still restore to the same original.
            if (FirstTexture_ != null)
            {
                if (_MeshRenderer != null)
                {
                    if (_MeshRenderer.materials.Length <= _MaterialNum)
                    {
                        return;
                    }
                    _MeshRenderer.materials[_MaterialNum].mainTexture = FirstTexture_;
                }
                else
                {
                    if (_SkinnedMeshRenderer.materials.Length <= _MaterialNum)
                    {
                        return;
                    }
                    _SkinnedMeshRenderer.materials[_MaterialNum].mainTexture = FirstTexture_;
                }
            }
        }

        /// <summary>
        /// パーティクル再生用
        /// </summary>
        /// <param name="ParticleId_"></param>
        public void CreateParticle(int ParticleId_)
        {
            // Passes Vector3.zero and the particle manager's own transform, not anything from this
            // character.
            ParticleManager.Instance_.SetParticle(ParticleId_, Vector3.zero, ParticleManager.Instance_.gameObject.transform, false);
        }

        /// <summary>
        /// SE再生
        /// </summary>
        /// <param name="SeName_"></param>
        public void PlaySe(string SeName_)
        {
            // Forwards the name unchanged to the shared sound manager.
            SelraRia.OBVIVEXSoundManager.Instance.PlaySe(SeName_);
        }
    }
}
