/*
 * Runs a hidden-object round in which images are shown one at a time, in shuffled order, as
 * children of the frame. Each new instance is given this controller and the shared answer
 * renderer. The Image calls GoodAnswer for each prop found and GoodImage after its last one.
 * GoodImage adds points and starts Next, which swaps in the following image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using Menu;

namespace Hidden
{
	public class Controller : Game
	{
		public SpriteRenderer answer;
		public GameObject frame;
		public GameObject[] images;
		private GameObject currentImage;

		public int pointsProp = 1;
		public int pointsImage = 3;

		private int[] indexs;

		protected override void initialization()
		{
			indexs = EvraTro.Utils.ShuffledIndexArray(images.Length);

			currentImage = Instantiate(images[indexs[0]], frame.transform);
			currentImage.GetComponent<Image>().SetRef(this, answer);
		}

		private IEnumerator Next()
		{
			answer.sprite = null;

			ManagerSound.PlayEffect(levelUpSound);

			yield return new WaitForSeconds(1);

			currentLevel++;
			AnalyticsEvent.LevelUp(Menu.Controller.lastGame);

			// Past the last image, a new shuffle starts the cycle again at 0, which keeps
			// currentLevel a valid index into indexs.
			if (currentLevel >= images.Length)
			{
				indexs = EvraTro.Utils.ShuffledIndexArray(images.Length);
				currentLevel = 0;
			}

			// The one-second wait above runs first, so the finished image stays visible until
			// here.
			Destroy(currentImage);

			currentImage = Instantiate(images[indexs[currentLevel]], frame.transform);
			currentImage.GetComponent<Image>().SetRef(this, answer);
		}

		public void GoodAnswer(Vector3 position)
		{
			ManagerSound.PlayEffect(Game.goodSound);
			addScore(pointsProp);
			Store.instance.wallet.ScorePoints(position, pointsProp);
		}

		public void GoodImage()
		{
			addScore(pointsImage);
			StartCoroutine(Next());
		}
	}
}
