/*
 * Holds one hidden-object picture. Start shuffles the props into the order they must be found,
 * shows the first in the shared answer renderer, and places one Detection per prop at the image
 * position plus its offset. Start needs answer, so SetRef must run first; the controller calls it
 * right after Instantiate. In PressHidden, only a click on the prop now shown counts. Each hit
 * advances to the next prop, or reports the finished image after the last.
 */
using UnityEngine;

namespace Hidden
{
	public class Image : MonoBehaviour
	{
		public GameObject detection_group;
		public GameObject detection;
		public Prop[] props;
		private Controller father;
		private SpriteRenderer answer;
		private int index;
		private int[] indexs;

		[System.Serializable]
		public class Prop
		{
			public Sprite prop;
			public Vector2 pos;
		}

		private void Start()
		{
			index = 0;
			indexs = EvraTro.Utils.ShuffledIndexArray(props.Length);
			answer.sprite = props[indexs[0]].prop;

			transform.localPosition = Vector3.zero;

			detection_group = Instantiate(detection_group, transform);

			for (int i = 0; i < props.Length; i++)
			{
				GameObject go = Instantiate(detection, detection_group.transform);
				go.transform.position = ((Vector2)transform.position) + props[i].pos;
				go.GetComponent<Detection>().SetRef(i, this);
			}
		}

		public void SetRef(Controller father, SpriteRenderer _answer)
		{
			this.father = father;
			answer = _answer;
		}

		public void PressHidden(int id)
		{
			// This ignores clicks made after every prop is found, during the controller's delay
			// before this image is destroyed.
			if (index >= indexs.Length)
				return;

			if (id == indexs[index])
			{
				father.GoodAnswer(((Vector2)transform.position) + props[indexs[index]].pos);
				index++;
				if (index >= indexs.Length)
					father.GoodImage();
				else
					answer.sprite = props[indexs[index]].prop;
			}
		}
		private void OnDrawGizmos()
		{
			Gizmos.color = Color.red;

			for (int i = 0; i < props.Length; i++)
				Gizmos.DrawWireSphere(((Vector2)transform.position) + props[i].pos, .7f);
		}
	}
}
