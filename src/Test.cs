/*
 * Moves this object to x = 2 over 3 seconds and back, in an endless iTween ping-pong.
 */
using UnityEngine;
using AnimationOrTween;


public class Test : MonoBehaviour {

	void Start () {
	    iTween.MoveTo(gameObject,iTween.Hash("x",2,"time",3,"loopType","pingPong","delay",0));	
	}
	
	void Update () {
	    
	}




}
