/*
 * Runs an async action repeatedly on the Xamarin.Forms device timer, starting as soon as the
 * object is built. Stop and Restart only flip IsRunning; the timer keeps ticking, and each tick
 * checks the flag before running the action.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace MIDALIA.Forms.Classes;

public class DeviceTimer
{
    public DeviceTimer(
        Func<Task> action,
        TimeSpan interval)
    {
        Interval = interval;
        TimerAction = action;
        StartTimer();
    }

    public bool IsRunning { get; set; }

    public Func<Task> TimerAction { get; set; }

    public TimeSpan Interval { get; set; }

    /// <summary>
    /// Start timer
    /// </summary>
    private void StartTimer()
    {
        if (IsRunning)
            return;

        IsRunning = true;
        Start();
    }

    /// <summary>
    /// Stop timer
    /// </summary>
    public void Stop()
    {
        this.IsRunning = false;
    }

    /// <summary>
    /// Start Timer Device internal method
    /// </summary>
    private void Start()
    {
        Device.StartTimer(Interval, () =>
        {
            if (this.IsRunning)
            {
                // The action runs on the thread pool and is not awaited, so a slow run can overlap
                // the next tick's run.
                _ = Task.Run(async () => await TimerAction());
                return true;
            }
            else
                return true;
        });
    }

    /// <summary>
    /// Restart timer
    /// </summary>
    public void Restart()
    {
        this.IsRunning = true;
    }
}
