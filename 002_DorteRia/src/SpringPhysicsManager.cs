/*
 * Plays a spring-like bounce on bubbles. AddForce cancels any entry stored under the given key and
 * takes a new key from an increasing counter. It stores a record and builds two HOTween sequences
 * that run side by side. Position goes out by the force, back to the bubble's grid spot, then back
 * by half the force and to the grid spot again. Scale squashes to 0.65x0.52 and recovers twice.
 * The last position step calls Tween_Complete, which snaps the bubble into place, sets its
 * TweenCount to -1 and removes the record. Each AddForce sets GamePlayDatas.isCollisioning, and a
 * coroutine clears it 0.5s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Xml.Linq;

using Holoville.HOTween;

public class SpringPhysicsManager : MonoBehaviour {

	/// <summary>
	/// Keeps the bubble and both sequences, so a running bounce can be killed and reset by its key.
	/// </summary>
	class Data_SpringPhysics
	{
		public Bubble mBubble;
		
		public Vector2 InputForce;
		public float ElasticTime;
		public float ElasticCount;
		
		public Sequence TweenSequence_Position;
		public Sequence TweenSequence_Scale;
	}
	
    /// <summary>
    /// The keys are values of TweenCount. The counter only goes up, so keys are never reused.
    /// </summary>
    Dictionary<double, Data_SpringPhysics> animationList;
    
    double TweenCount;
    int addForceCount;
    
    void Awake ()
    {
    	animationList = new Dictionary<double, Data_SpringPhysics>();
    	TweenCount = 0;
		addForceCount= 0;
    }

    void Start () {
    }

	public void AddForce(double _tweenCount, Bubble bubble, Vector3 inputForce ,float elasticTime, float elasticCount, bool isSelf) {
		GamePlayDatas.isCollisioning = true;

		// -1 means no bounce is tracked. Tween_Complete and the reset below write that value back
		// into the bubble.
		if(_tweenCount > -1)
		{
			if(animationList.ContainsKey(_tweenCount))
			{
				// Both sequences are killed before the snap, so they can't tween the bubble away
				// from its reset position.
				animationList[_tweenCount].TweenSequence_Position.Kill ();
				animationList[_tweenCount].TweenSequence_Scale.Kill ();
				
				animationList[_tweenCount].mBubble.mTransform.localPosition = GameUtils.GetPosXY(animationList[_tweenCount].mBubble.PosX, animationList[_tweenCount].mBubble.PosY);
				animationList[_tweenCount].mBubble.mTransform.localScale = new Vector3(0.65f,0.65f,1.0f);
				animationList[_tweenCount].mBubble.TweenCount = -1;
				
				animationList.Remove(_tweenCount);
			
			}
		}

		// The counter goes up before Add, so the first key is 1 and no Add hits a key already in
		// use.
		TweenCount ++;
        
		Sequence mSequence_Position = new Sequence ();
		Sequence mSequence_Scale = new Sequence ();
        
		animationList.Add (TweenCount, new Data_SpringPhysics(){mBubble = bubble, InputForce = inputForce, ElasticTime = elasticTime, ElasticCount = elasticCount, TweenSequence_Position = mSequence_Position, TweenSequence_Scale = mSequence_Scale });
		// The target is the current position plus the force. For example, (2,3) + (0.4,0) gives
		// (2.4,3).
		Vector3 tempForce = animationList [TweenCount].mBubble.mTransform.localPosition + inputForce;
		
		mSequence_Position.Append (HOTween.To (animationList [TweenCount].mBubble.mTransform, animationList [TweenCount].ElasticTime, new TweenParms().Prop ("localPosition", tempForce) .Ease(EaseType.EaseOutCubic)));
		mSequence_Scale.Append (HOTween.To (animationList [TweenCount].mBubble.mTransform, animationList [TweenCount].ElasticTime, new TweenParms().Prop ("localScale", new Vector3(0.65f,0.52f,1.0f)) .Ease(EaseType.EaseOutCubic)));
		
		tempForce = GameUtils.GetPosXY(animationList [TweenCount].mBubble.PosX, animationList [TweenCount].mBubble.PosY);
		mSequence_Position.Append (HOTween.To (animationList [TweenCount].mBubble.mTransform, animationList [TweenCount].ElasticTime, new TweenParms().Prop ("localPosition", tempForce).Ease(EaseType.EaseInCubic)));
		mSequence_Scale.Append (HOTween.To (animationList [TweenCount].mBubble.mTransform, animationList [TweenCount].ElasticTime, new TweenParms().Prop ("localScale", new Vector3(0.65f,0.65f,1.0f)) .Ease(EaseType.EaseOutCubic)));
		
		// This is read while the sequences are being built, before Play, so it starts from the
		// position at call time. For example, (2,3) - (0.2,0) gives (1.8,3).
		tempForce = animationList [TweenCount].mBubble.mTransform.localPosition - inputForce/2;
		mSequence_Position.Append (HOTween.To (animationList [TweenCount].mBubble.mTransform, animationList [TweenCount].ElasticTime, new TweenParms().Prop ("localPosition", tempForce) .Ease(EaseType.EaseOutCubic)));
		mSequence_Scale.Append (HOTween.To (animationList [TweenCount].mBubble.mTransform, animationList [TweenCount].ElasticTime, new TweenParms().Prop ("localScale", new Vector3(0.65f,0.52f,1.0f)) .Ease(EaseType.EaseOutCubic)));
		
		tempForce = GameUtils.GetPosXY(animationList [TweenCount].mBubble.PosX, animationList [TweenCount].mBubble.PosY);
		// Each sequence has four steps of ElasticTime, so 0.1 gives a 0.4s bounce. The key is
		// passed as a boxed double, and Tween_Complete unboxes it.
		mSequence_Position.Append (HOTween.To (animationList [TweenCount].mBubble.mTransform, animationList [TweenCount].ElasticTime, new TweenParms().Prop ("localPosition", tempForce).Ease(EaseType.EaseInCubic).OnComplete(Tween_Complete, TweenCount)));
		mSequence_Scale.Append (HOTween.To (animationList [TweenCount].mBubble.mTransform, animationList [TweenCount].ElasticTime, new TweenParms().Prop ("localScale", new Vector3(0.65f,0.65f,1.0f)) .Ease(EaseType.EaseOutCubic)));
		
		mSequence_Position.Play ();
		mSequence_Scale.Play ();

		// The bubble keeps a reference to its sequences, so code holding the bubble can reach
		// them.
		animationList [TweenCount].mBubble.collisionTween_position = mSequence_Position;
		animationList [TweenCount].mBubble.collisionTween_scale = mSequence_Scale;

		// Every call starts its own timer. A timer from an earlier call can clear the flag while a
		// later call's 0.5s has not yet passed.
		StartCoroutine (isCollisioning ());
	}

	private IEnumerator isCollisioning()
	{
		yield return new WaitForSeconds (0.5f);
		GamePlayDatas.isCollisioning = false;
	}


	void Tween_Complete(TweenEvent  eventData)
	{
		double completeTweenCount = (double)eventData.parms[0];
		
		if(animationList.ContainsKey(completeTweenCount))
		{
			animationList[completeTweenCount].TweenSequence_Position.Kill ();
			animationList[completeTweenCount].TweenSequence_Scale.Kill ();
			
			animationList[completeTweenCount].mBubble.mTransform.localPosition = GameUtils.GetPosXY(animationList[completeTweenCount].mBubble.PosX, animationList[completeTweenCount].mBubble.PosY);
			// While a bubble is tornading its scale is left alone, and only its position is
			// snapped.
			if(animationList[completeTweenCount].mBubble.isTornading == false)
			{
				animationList[completeTweenCount].mBubble.mTransform.localScale = new Vector3(0.65f,0.65f,1.0f);
			}

			animationList[completeTweenCount].mBubble.TweenCount = -1;
			
			animationList.Remove(completeTweenCount);
			
		}
		

		
		// This check runs even when the key was already gone, so AllTween_Complete fires whenever
		// no records are left.
		if(animationList.Count == 0)
		{
			AllTween_Complete();
		}
	}
	
	void AllTween_Complete()
	{
		
	}

}
