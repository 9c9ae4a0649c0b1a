/*
 * Drives one caller's entry in an Influencer from a start value to an end value over time, using a
 * coroutine run on the given MonoBehaviour. Each step measures elapsed time and turns it into a
 * 0–1 fraction. It then asks the subclass's GetValue for the value at that fraction and passes it
 * to SetInfluence under the behaviour. The routine field guards against starting twice and is
 * cleared when the routine ends or is stopped.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A tool to smoothly interpolate the value an object contributes to an influencer.
/// </summary>

public abstract class InterpolateInfluence<T> {
	public delegate void InterpolationFinished();
	public InterpolationFinished executeWhenFinished;

	private Influencer<T> influencer;
	private MonoBehaviour behavior;
	protected T startValue;
	protected T endValue;
	private bool finished = true;
	private Coroutine routine;
	private YieldInstruction yieldInstruction;

	#region constructors

	protected abstract bool GetValue(float percentage, out T value);
	
	public InterpolateInfluence(Influencer<T> influencer, MonoBehaviour behavior, float duration, T startValue, T endValue, YieldInstruction yieldInstruction = null, bool useTimeScale = true){
		this.influencer = influencer;
		this.behavior = behavior;
		this.duration = duration;
		this.startValue = startValue;
		this.endValue = endValue;
		this.UseTimeScale = useTimeScale;

		// Without a yield instruction each step waits for WaitForFixedUpdate, so the value
		// advances once per physics step.
		this.yieldInstruction = (yieldInstruction == null) ? new WaitForFixedUpdate() : yieldInstruction;
	}
	#endregion

	public T StartValue{
		get{
			return startValue;
		}
	}
	public T EndValue{
		get{
			return endValue;
		}
	}
	public bool IsRunning{
		get{
			return !finished;
		}
		set{
			if (value){
				StartInterpolating();
			} else {
				StopInterpolating();
			}
		}
	}

	#region wider duration behaviors
	private float duration;

	private T currentValue;
	private float timeElapsed;
	private float percentInterpolated;
	public float TimeElapsed{
		get{
			return timeElapsed;
		}
	}

	public float PercentInterpolated{
		get{
			return percentInterpolated;
		}
	}
	public bool UseTimeScale{
		get;set;
	}

	public void SetValues(float duration, T startValue, T endValue){
		this.duration = duration;
		this.startValue = startValue;
		this.endValue = endValue;
		// A running interpolation restarts with the new values from zero elapsed time; an idle one
		// just keeps them for the next start.
		if (routine != null && behavior != null){
			behavior.StopCoroutine(routine);
			routine = behavior.StartCoroutine(TheRoutine());
		}
	}

	#region start and stop interpolation
	/// <summary>
	/// Starts the interpolating.
	/// </summary>
	public void StartInterpolating(){
		// A zero duration skips the coroutine and sets the end value at once, which also keeps the
		// routine from dividing by zero.
		if (Mathf.Approximately(duration, 0f)){
			influencer.SetInfluence(behavior, endValue);
		}else if (routine == null && behavior != null){
			finished = false;
			routine = behavior.StartCoroutine(TheRoutine());
		}
	}
	/// <summary>
	/// Stops the interpolating.
	/// </summary>
	public void StopInterpolating(){
		if (behavior != null && routine != null){
			behavior.StopCoroutine(routine);
			// The influence stays at its last set value; call RemoveInfluence to drop it.
			finished = true;
			routine = null;
		}
	}
	#endregion

	/// <summary>
	/// The routine that runs when IsRunning is true.
	/// </summary>
	private IEnumerator TheRoutine(){
		timeElapsed = 0f;
		float lastInterpolationTime = Time.time;
		float lastUnscaledTime = Time.unscaledTime;
		yield return yieldInstruction;
		while (!finished && influencer != null && behavior != null){
			// Time.time already scales with timeScale; with UseTimeScale off, real time is used,
			// so at timeScale 0.5 one real second adds 0.5 when on and 1 when off.
			timeElapsed += UseTimeScale ? (Time.time - lastInterpolationTime) : (Time.unscaledTime - lastUnscaledTime);
			// For example, 0.5 s elapsed of a 2 s duration gives 0.25; the clamp holds 1 once time
			// runs past the duration, which the shown subclasses treat as finished.
			percentInterpolated = Mathf.Clamp01(timeElapsed / duration);

			finished = GetValue(percentInterpolated, out currentValue);

			influencer.SetInfluence(behavior, currentValue);

			lastInterpolationTime = Time.time;
			lastUnscaledTime = Time.unscaledTime;
			yield return yieldInstruction;
		}
		finished = true;
		routine = null;
	}

	public void RemoveInfluence(){
		if (influencer != null){
			influencer.RemoveInfluence(behavior);
		}
	}

	public T GetCurrentValue{
		get{
			return currentValue;
		}
	}
	#endregion
}
