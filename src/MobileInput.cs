/*
 * Routes touches to Touchable components. A finger that begins over a collider carrying a
 * Touchable is bound to it by fingerId. Its later moved, stationary, ended and canceled phases
 * then go to that same object until release. A finger that began elsewhere can still end on a
 * Touchable under it. persistant follows one bound finger and moves to another when that finger
 * lifts.
 */
using UnityEngine;

public class MobileInput : MonoBehaviour {
	/// <summary>
	/// These arrays are indexed by fingerId, so only ids 0 to 4 fit; a higher id throws
	/// IndexOutOfRangeException.
	/// </summary>
	bool[] pressed = new bool[5];
	bool allowFreeEnd = true;
	Touchable[] items = new Touchable[5];
	int persistant = -1;

	public Vector2 getTouch0Position() {
	  if (Input.touches.Length == 0) {
	    // (-1,-1) signals that no finger is down.
	    return -Vector2.one;
	  }
	  return Input.touches [0].position;
 	}

	private void Update () {
	  Touch[] touches = Input.touches;
	  for (int i = 0; i < touches.Length; i++) {
	    switch(touches[i].phase) {
	      case TouchPhase.Began:
          RaycastHit hitInfo;
          Ray ray = Camera.main.ScreenPointToRay (touches[i].position);
          if (Physics.Raycast (ray, out hitInfo)) {
            // The slot is overwritten even when the hit object has no Touchable, which leaves it
            // null.
            items [touches[i].fingerId] = hitInfo.transform.GetComponent<Touchable> ();
            if (items [touches[i].fingerId] != null) {
              pressed [touches[i].fingerId] = true;
              items [touches[i].fingerId].onTouchBegan (touches[i]);
              if (persistant == -1) {
                persistant = touches[i].fingerId;
              }
            }
          }
        break;
        case TouchPhase.Moved:
          if (pressed [touches[i].fingerId]) {
            items [touches[i].fingerId].onTouchMoved (touches[i]);
          }
		    break;
		    case TouchPhase.Ended:
          if (pressed [touches[i].fingerId]) {
            items [touches[i].fingerId].onTouchEnded (touches[i]);
            items [touches[i].fingerId] = null;
            pressed [touches[i].fingerId] = false;
          } else if (allowFreeEnd) {	
            RaycastHit hitInfoEnd;
            Ray rayEnd = Camera.main.ScreenPointToRay (touches[i].position);
            if (Physics.Raycast (rayEnd, out hitInfoEnd)) {
              Touchable t = hitInfoEnd.transform.GetComponent<Touchable>();
              if (t != null) {
                t.onTouchEnded (touches[i]);
              }
            }
          }
          // Tracking passes to the lowest bound slot: with fingers 0 and 2 held and 0 lifted,
          // persistant becomes 2, and with none left it is -1.
          if (persistant == touches[i].fingerId) {
            bool flag = false;
            for (int j = 0; j < items.Length && !flag; j++) {
              if (items [j] != null) {
                flag = true;
                persistant = j;
              }
            }
            if (!flag) {
              persistant = -1;
            }
          }
		    break;
		    case TouchPhase.Stationary:
          if (pressed [touches[i].fingerId]) {
            items [touches[i].fingerId].onTouchStationary (touches[i]);
          }
		    break;
		    case TouchPhase.Canceled:
          if (pressed [touches[i].fingerId]) {
            items [touches[i].fingerId].onTouchCanceled (touches[i]);
	          pressed [touches[i].fingerId] = false;
            items [touches[i].fingerId] = null;
          }
          if (persistant == touches[i].fingerId) {
            bool flag = false;
            for (int j = 0; j < items.Length && !flag; j++) {
              if (items [j] != null) {
                flag = true;
                persistant = j;
              }
            }
            if (!flag) {
              persistant = -1;
            }
          }
        break;
	    }
	  }
	}
}
