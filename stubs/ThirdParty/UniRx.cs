// Stand-in for UniRx (not the real library): Subject, Where, Subscribe and AddTo, handlers run at once (no scheduler).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    // UniRx's own interfaces (as in UniRx for .NET 3.5), so files without `using System` can name them.
    public interface IObserver<T> { void OnNext(T value); void OnError(Exception error); void OnCompleted(); }
    public interface IObservable<T> { IDisposable Subscribe(IObserver<T> observer); }

    public sealed class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool stopped, disposed;
        Exception error;

        // Observers are notified from a snapshot, so (un)subscribing inside a handler is safe.
        public void OnNext(T value)
        {
            if (disposed) throw new ObjectDisposedException("Subject");
            if (stopped) return;
            foreach (var o in observers.ToArray()) o.OnNext(value);
        }
        /// <summary>
        /// A null error here completes the observers with OnCompleted, whereas UniRx's Subject
        /// throws ArgumentNullException for a null error.
        /// </summary>
        public void OnError(Exception e) { Stop(e); }
        public void OnCompleted() { Stop(null); }
        void Stop(Exception e)
        {
            if (disposed) throw new ObjectDisposedException("Subject");
            if (stopped) return;
            stopped = true; error = e;
            var all = observers.ToArray(); observers.Clear();
            foreach (var o in all) { if (e != null) o.OnError(e); else o.OnCompleted(); }
        }
        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (disposed) throw new ObjectDisposedException("Subject");
            if (stopped) { if (error != null) observer.OnError(error); else observer.OnCompleted(); return Disposable.Empty; }
            observers.Add(observer);
            return new Disposable(() => observers.Remove(observer));
        }
        public void Dispose() { disposed = true; observers.Clear(); }
    }

    sealed class Disposable : IDisposable
    {
        public static readonly IDisposable Empty = new Disposable(null);
        Action action;
        public Disposable(Action action) { this.action = action; }
        public void Dispose() { var a = action; action = null; a?.Invoke(); }
    }

    sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> next; readonly Action<Exception> error; readonly Action completed;
        public AnonymousObserver(Action<T> next, Action<Exception> error, Action completed) { this.next = next; this.error = error; this.completed = completed; }
        public void OnNext(T value) { next(value); }
        public void OnError(Exception e) { if (error != null) error(e); else throw e; }
        public void OnCompleted() { completed?.Invoke(); }
    }

    sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
    }

    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new AnonymousObservable<T>(o => source.Subscribe(new AnonymousObserver<T>(
                v => { if (predicate(v)) o.OnNext(v); }, o.OnError, o.OnCompleted)));
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, null, null));
        }
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes the subscription when the GameObject is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            // A null GameObject throws here after disposing, whereas UniRx's AddTo only disposes
            // the subscription and returns it.
            if (gameObject == null) { disposable.Dispose(); throw new ArgumentNullException(nameof(gameObject)); }
            var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null) trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            trigger.Add(disposable);
            return disposable;
        }
    }

    /// <summary>Hidden component that disposes the subscriptions added to its GameObject when it is destroyed.</summary>
    sealed class ObservableDestroyTrigger : MonoBehaviour
    {
        [NonSerialized] List<IDisposable> disposables;
        /// <summary>
        /// Adding after the trigger's OnDestroy has run leaves the subscription undisposed here,
        /// whereas UniRx's trigger disposes it at once.
        /// </summary>
        public void Add(IDisposable d) { (disposables ??= new List<IDisposable>()).Add(d); }
        void OnDestroy()
        {
            if (disposables == null) return;
            foreach (var d in disposables) d.Dispose();
            disposables = null;
        }
    }
}
