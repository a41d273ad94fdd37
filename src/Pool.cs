/*
 * Recycles instances of T through one static stack per closed type. Instantiate pops an instance
 * or constructs one, and Destroy resets an object through Dispose and pushes it back, ignoring an
 * object already in the stack.
 */
using System.Collections.Generic;

public class Pool<T> : System.IDisposable where T : System.IDisposable, new() {
	
	static Stack<T> _pool = null;
	static Stack<T> _Pool { get {
		if (_pool == null) {
			_pool = new Stack<T>();
		}
		return _pool;
	}}
	
	// Methods
	public static T Instantiate () {
		T pooled;
		if (_Pool.Count > 0) {
			pooled = _Pool.Pop();
		} else {
			pooled = new T();
		}
		return pooled;
	}
	public static void Destroy (T pooled) {
		// Leave If Duplicate
		if (_Pool.Contains(pooled)) {
			return;
		}
		// Execute
		pooled.Dispose();
		_Pool.Push(pooled);
	}
	
	// Overrideable
	public virtual void Dispose () {}
	}
