using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coroutine helpers on TaskRunner; a key stays listed until its task has run, which DoAfter uses
/// to chain work.
/// </summary>
public static class Tasker {
	/// <summary>
	/// A list, not a set: adding the same key twice needs two completions before DoAfter's wait
	/// ends.
	/// </summary>
	static List<string> keysOnTask = new List<string>();


	//NOTE :: yieldCount만큼 기다린 다음에 act를 실행한다.
	static IEnumerator yieldThenAction(Action act, int yieldCount, string key ) {
		int iterations = 0;
		while (iterations<yieldCount) {
			iterations++;
			yield return null;
		}
		// The key is removed after act, so a DoAfter on the same key can never run before this
		// act.
		act();
        if(!string.IsNullOrEmpty(key)) {
            if(keysOnTask.Contains(key)) {
                keysOnTask.Remove(key);
            }
        }
	}
	
	//NOTE :: sec초만큼 기다린 다음에 act를 실행한다.
	static IEnumerator waitThenAction(Action act, float waitSec, string key ) {
		yield return new WaitForSeconds(waitSec);
		act();
        if(!string.IsNullOrEmpty(key)) {
            if(keysOnTask.Contains(key)) {
                keysOnTask.Remove(key);
            }
        }
	}
	
	//NOTE :: condition이 참이 될 때까지 기다린 다음에 act를 실행한다.
	static IEnumerator waitUntilCondition( Action act, Func<bool> condition, string key ) {
		// Checked once per frame; a condition that never becomes true keeps the coroutine alive
		// for good.
		while( !condition() ) {
			yield return null;
		}
		act();
        if(!string.IsNullOrEmpty(key)) {
            if(keysOnTask.Contains(key)) {
                keysOnTask.Remove(key);
            }
        }
	}
	
	//NOTE :: 다음 프레임에 act를 실행 : yieldCount가 1이상이면 해당 프레임만큼 기다렸다가 실행
	public static void DoNextFrame(Action act, int yieldCount = 1, string key = "") {
        if(!string.IsNullOrEmpty(key)) {
            keysOnTask.Add(key);
        }
		TaskRunner.Instance.Run( yieldThenAction(act, yieldCount, key) );
	}
	
	//NOTE :: sec초 후에 act를 실행
	public static void DoSecondsAfter(Action act, float sec, string key = "") {
       if(!string.IsNullOrEmpty(key)) {
            keysOnTask.Add(key);
        }
		TaskRunner.Instance.Run( waitThenAction(act, sec, key) );
	}
	
	//NOTE :: 조건 이후 act를 실행
	public static void DoWhen(Action act, Func<bool> condition, string key = "") {
       if(!string.IsNullOrEmpty(key)) {
            keysOnTask.Add(key);
        }
		TaskRunner.Instance.Run( waitUntilCondition( act, condition, key ) );
	}

	/// <summary>
	/// Runs act once no task with this key is pending; an empty key runs act at once.
	/// </summary>
	public static void DoAfter(Action act, string key) {
		if(string.IsNullOrEmpty(key)) {
			act();
			return;
		}

		DoWhen(act, ()=> {
			return (!keysOnTask.Contains(key));
		}, string.Empty);

	}
}
