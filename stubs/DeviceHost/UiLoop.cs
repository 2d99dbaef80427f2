// Stands in for the phone's main (UI) thread: Android's Looper and MAUI's dispatcher and timers on it.
// Everything the app posts to the main thread, and every await continuation of UI code, runs here one at a time.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace DeviceHost;

public sealed class UiLoop : SynchronizationContext
{
    readonly BlockingCollection<Action> queue = new();
    int threadId = Environment.CurrentManagedThreadId;

    public bool IsUiThread => Environment.CurrentManagedThreadId == threadId;

    // Makes the calling thread the UI thread (tests may call from another thread than the one that started the phone).
    public void Adopt()
    {
        threadId = Environment.CurrentManagedThreadId;
        SetSynchronizationContext(this);
    }

    public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

    public override void Send(SendOrPostCallback d, object state)
    {
        if (IsUiThread) { d(state); return; }
        using var done = new ManualResetEventSlim();
        queue.Add(() => { try { d(state); } finally { done.Set(); } });
        done.Wait();
    }

    public override SynchronizationContext CreateCopy() => this;

    public void Post(Action a) => queue.Add(a);

    // Runs one queued item; false when nothing came within `wait`.
    public bool RunOne(TimeSpan wait)
    {
        if (!queue.TryTake(out var a, wait)) return false;
        try { a(); }
        catch (Exception e) { Phone.Log("!! app exception: " + e); }   // on a phone: a crash (also async void)
        return true;
    }
}

public sealed class LoopDispatcher(UiLoop loop) : IDispatcher, IDispatcherProvider
{
    public bool IsDispatchRequired => !loop.IsUiThread;
    public bool Dispatch(Action a) { loop.Post(a); return true; }
    public bool DispatchDelayed(TimeSpan d, Action a)
    {
        Timer t = null;
        t = new Timer(_ => { t.Dispose(); loop.Post(a); }, null, d, Timeout.InfiniteTimeSpan);
        return true;
    }
    public IDispatcherTimer CreateTimer() => new LoopTimer(loop);
    public IDispatcher GetForCurrentThread() => this;   // one UI thread
}

public sealed class LoopTimer(UiLoop loop) : IDispatcherTimer
{
    Timer timer;
    public TimeSpan Interval { get; set; }
    public bool IsRepeating { get; set; } = true;
    public bool IsRunning { get; private set; }
    public event EventHandler Tick;

    public void Start()
    {
        if (IsRunning) return;
        IsRunning = true;
        timer = new Timer(_ => loop.Post(Fire), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
    }

    public void Stop()
    {
        IsRunning = false;
        timer?.Dispose();
        timer = null;
    }

    void Fire()
    {
        if (!IsRunning) return;
        if (!IsRepeating) Stop();
        Tick?.Invoke(this, EventArgs.Empty);
    }
}
