/*
 * Moves a GameObject's world position linearly between two points over a duration, then removes
 * itself. MoveBy attaches or reuses this component on the target and sets its endpoints; Update
 * then advances elapsed time each frame, lerps the position, and destroys the component once the
 * fraction reaches 1.
 */
using UnityEngine;

public class csFxTween : MonoBehaviour
{
	private float percentage;
	private float timeElapsed;

	public enum tweenType
	{
		move
	}

	public float TweenDuration { private get; set; }
	public tweenType TweenType { private get; set; }
	public Vector3 ValueStart { private get; set; }
	public Vector3 ValueFinish { private get; set; }
	public Vector3 InitialPostion { private get; set; }
	public Vector3 InitialRotation { private get; set; }


	void Start ()
	{
		this.percentage = 0f;
		this.timeElapsed = 0f;
	}


	void Update ()
	{
		// Completion is checked on the frame after the fraction reaches 1; Lerp clamps fractions
		// above 1 to ValueFinish.
		if (this.percentage < 1) {
			this.TweenUpdate ();
		} else {
			this.TweenComplete ();
		}
	}

	public void TweenUpdate ()
	{
		this.CalculatePercentage ();
		this.ApplyTween ();
	}

	public void TweenComplete ()
	{
		Destroy (this);
	}

	

	private void CalculatePercentage ()
	{
		this.timeElapsed += Time.deltaTime;
		// For example, duration 0.3 after 0.15 seconds gives 0.5, halfway between start and
		// finish.
		this.percentage = this.timeElapsed / this.TweenDuration;
	}


	private void ApplyTween ()
	{
		this.transform.position = Vector3.Lerp (this.ValueStart, this.ValueFinish, this.percentage);
	}


	private static void Launch (GameObject target, tweenType tType, Vector3 valueStart, Vector3 valueFinish, float duration)
	{
		// Reusing an existing component replaces its endpoints and duration but keeps its elapsed
		// time, which Start zeroes only once.
		csFxTween tt = target.GetComponent<csFxTween> ();

		if (tt == null) {
			tt = target.AddComponent<csFxTween> ();
		}

		tt.TweenDuration = duration;
		tt.ValueStart = valueStart;
		tt.ValueFinish = valueFinish;
		tt.TweenType = tType;
	}


	public static  void MoveToOrigin (GameObject target)
	{
		target.transform.position = Vector3.zero;
	}


	public static void MoveBy (GameObject target, Vector3 startPostion, Vector3 targetPosition,float time)
	{
		csFxTween.Launch (target, tweenType.move, startPostion, targetPosition, time);
	}
}
