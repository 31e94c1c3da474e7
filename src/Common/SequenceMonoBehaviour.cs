/*
 * Lets a subclass publish its current sequence index to subscribers on each Update and
 * FixedUpdate. The subclass calls SequenceUpdate and SequenceFixedUpdate from its own update
 * methods, and each pushes _SeqIndex through a UniRx Subject. Outside code subscribes through the
 * IObservable properties, so it sees only Subscribe, and uses the index to choose the work for the
 * current step.
 */
using UnityEngine;
using UniRx;

namespace Common
{
    public class SequenceMonoBehaviour : MonoBehaviour
    {
        /// <summary>
        /// シーケンス更新用のオブジェクト
        /// </summary>
        private Subject<int> _updateSubject = new Subject<int>();

        /// <summary>
        /// シーケンス更新用のオブジェクトはread onlyにする
        /// </summary>
        public IObservable<int> OnUpdateSequence
        {
            get { return this._updateSubject; }
        }

        /// <summary>
        /// シーケンス更新用のオブジェクト
        /// </summary>
        private Subject<int> _fixedUpdateSubject = new Subject<int>();

        /// <summary>
        /// シーケンス更新用のオブジェクトはread onlyにする
        /// </summary>
        public IObservable<int> OnFixedUpdateSequence
        {
            get { return this._fixedUpdateSubject; }
        }

        /// <summary>
        /// シーケンステーブルの現在の処理実行位置を指す添え字を取得する
        /// </summary>
        public int _SeqIndex { get; protected set; }

        /// <summary>
        /// シーケンス処理を開始させる（各本体のUpdateの先頭で呼び出し）
        /// </summary>
        protected void SequenceUpdate()
        {
            this._updateSubject.OnNext(this._SeqIndex);
        }
        protected void SequenceFixedUpdate()
        {
            this._fixedUpdateSubject.OnNext(this._SeqIndex);
        }
    }
}
