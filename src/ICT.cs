/*
 * An interval timer that is polled through Invoke. Once the elapsed time passes the interval,
 * Invoke runs the callback, then stops, restarts or closes the timer depending on its type.
 * Elapsed is time since start minus paused time. The field fix holds the total paused time while
 * running, and holds "pause moment minus that total" while paused. Pause and the temporary Pause2
 * never overlap, because Pause first undoes Pause2. After Close, every public operation logs an
 * error and does nothing.
 */
using UnityEngine;
using System;

/// <summary>
/// 间隔计时器
/// </summary>
public class ICT {

	private float interval;
	private Action action;
	private Func<bool> func;
	private ICTType type;
	private bool ignoreTimeScale;
	private float fix;
	private bool isPause;
	private bool isPause2;
	/// <summary>
	/// -1 means not started. Stop restores it.
	/// </summary>
	private float start = -1f;

	private ICT (float _interval, ICTType _type, bool _ignoreTimeScale) {
		interval = _interval;
		type = _type;
		ignoreTimeScale = _ignoreTimeScale;
	}

	public ICT (float _interval, Action _action, ICTType _type, bool _ignoreTimeScale) : this (_interval, _type, _ignoreTimeScale) {
		action = _action;
		func = null;
		IsClosed = action == null;
	}

	public ICT (float _interval, Func<bool> _func, ICTType _type, bool _ignoreTimeScale) : this (_interval, _type, _ignoreTimeScale) {
		func = _func;
		action = null;
		IsClosed = func == null;
	}

	/// <summary>
	/// 当前时间(是否忽略时间缩放)
	/// </summary>
	private float time {
		get { return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time; }
	}

	/// <summary>
	/// 是否已关闭
	/// </summary>
	public bool IsClosed { get; private set; }

	/// <summary>
	/// 是否已启动
	/// </summary>
	public bool Enabled {
		get { return start != -1f; }
		private set {
			if (value) {
				if (!Enabled) {
					Start ();
				}
			} else if (Enabled) {
				Stop ();
			}
		}
	}

	/// <summary>
	/// 是否已暂停
	/// </summary>
	public bool Paused {
		get { return isPause; }
		private set {
			if (value) {
				if (!Paused) {
					Pause ();
				}
			} else if (Paused) {
				Start ();
			}
		}
	}

	/// <summary>
	/// 已经过的时间
	/// </summary>
	public float Elapsed {
		get {
			if (!Enabled) {
				return 0f;
			}
			// Example: start at 0, paused from 4 to 7, so fix is 3. At time 10 Elapsed is 10 - 0 -
			// 3 = 7. While still paused at time 6, paused is 6 - (4 - 0) = 2, so Elapsed stays
			// frozen at 4.
			float paused = (isPause || isPause2) ? time - fix : fix;
			return time - start - paused;
		}
	}

	/// <summary>
	/// 间隔时间
	/// </summary>
	public float Interval {
		get { return interval; }
	}

	private bool AlreadyClosed () {
		if (IsClosed) {
			Debug.LogError ("[ICT] Already Closed!");
		}
		return IsClosed;
	}

	public void Restart () {
		if (AlreadyClosed ()) {
			return;
		}
		Debug.Log ("[ICT] Restart.");
		Stop ();
		Start ();
	}

	public void Start () {
		if (AlreadyClosed ()) {
			return;
		}
		if (isPause) {
			Debug.Log ("[ICT] Resume.");
			// Turns "pause moment minus total" back into a total. Example: 7 - 4 = 3 seconds
			// paused.
			fix = time - fix;
			isPause = false;
		} else if (!Enabled) {
			Debug.Log ("[ICT] Start.");
			start = time;
		}
	}

	public void Stop () {
		if (AlreadyClosed ()) {
			return;
		}
		if (Enabled) {
			Debug.Log ("[ICT] Stop.");
			start = -1f;
			// Clearing fix makes the next Start count from zero.
			fix = 0f;
			isPause = false;
			isPause2 = false;
		}
	}

	public void Pause () {
		if (AlreadyClosed ()) {
			return;
		}
		if (Enabled && !isPause) {
			Debug.Log ("[ICT] Pause.");
			// A temporary pause is undone first, so this pause takes its place.
			Resume2 ();
			isPause = true;
			fix = time - fix;
		}
	}

	public void Close () {
		if (AlreadyClosed ()) {
			return;
		}
		Stop ();
		Debug.Log ("[ICT] Close.");
		IsClosed = true;
	}

	/// <summary>
	/// 到达间隔时执行回调
	/// </summary>
	public void Invoke () {
		if (AlreadyClosed ()) {
			return;
		}
		// The elapsed time must be strictly greater than the interval. During Pause2, Paused is
		// false but Elapsed is frozen, so the callback cannot fire.
		if (!(Enabled && !Paused && Elapsed > Interval)) {
			return;
		}
		if (action != null) {
			// Exceptions are swallowed, so the timer still stops, restarts or closes afterward.
			try {
				action ();
			} catch {
			}
			if (type == ICTType.Idle) {
				Stop ();
			} else if (type == ICTType.Loop) {
				Restart ();
			} else if (type == ICTType.Once) {
				Close ();
			}
		}
		if (func != null) {
			bool done = false;
			try {
				done = func ();
			} catch {
			}
			// A false result, or a thrown exception, restarts the timer to try again after another
			// interval. Idle and Loop stop once the function returns true.
			if (!done) {
				Restart ();
			} else if (type == ICTType.Idle || type == ICTType.Loop) {
				Stop ();
			} else if (type == ICTType.Once) {
				Close ();
			}
		}
	}

	/// <summary>
	/// 临时暂停
	/// </summary>
	public void Pause2 () {
		if (AlreadyClosed ()) {
			return;
		}
		if (Enabled && !Paused && !isPause2) {
			fix = time - fix;
			isPause2 = true;
		}
	}

	/// <summary>
	/// 临时暂停后恢复
	/// </summary>
	public void Resume2 () {
		if (AlreadyClosed ()) {
			return;
		}
		if (Enabled && !Paused && isPause2) {
			isPause2 = false;
			fix = time - fix;
		}
	}
}
