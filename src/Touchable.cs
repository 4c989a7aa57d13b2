/*
 * Base for objects MobileInput sends touches to; each phase method only prints its name unless a
 * subclass overrides it.
 */
using UnityEngine;

public class Touchable : MonoBehaviour {

	public virtual void onTouchBegan(Touch touch) {
	  print ("Began");
	}
	public virtual void onTouchEnded(Touch touch) {
		print ("Ended");
	}
	public virtual void onTouchMoved(Touch touch) {
		print ("Moved");
	}
	public virtual void onTouchStationary(Touch touch) {
		print ("Stationary");
	}
	public virtual void onTouchCanceled(Touch touch) {
		print ("Canceled");
	}
}
