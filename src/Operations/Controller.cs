/*
 * Poses an arithmetic question whose kind depends on currentLevel and shows three answers.
 * AnswerStart starts a throw toward the chosen basket. When the arm's animation state exits,
 * EndedThrow calls AnswerEnd. AnswerEnd scores the throw, may fill the basket, moves the level up
 * or down, and builds the next question.
 */
using UnityEngine;
using UnityEngine.Analytics;
using Menu;

namespace Operations
{
	public class Controller : Game
	{
		public string GoodTrigger = "Good";
		public string WrongTrigger = "Wrong";

		public int semiFullBasketNuts = 2;
		public int fullBasketNuts = 5;
		public int[] nutsInBasket = new int[3];

		public int pointsCorrect;
		public int pointsIncorrect;

		public Animator armAnimator;
		public Animator[] characterAnimators;
		public OperationsNut nut;
		public AudioClip throwSound;

		public Sprite semiFullBasketImage;
		public Sprite fullBasketImage;
		public SpriteRenderer[] baskets;

		public TextMesh[] answersText;
		private int correctAnswer;

		private int[] answers = new int[3];

		private int[] divNum = new int[] { 6, 12, 18, 24 };
		private int[] divDen = new int[] { 2, 3, 6 };

		public float ArmAnimationTime = 1;
		private bool AnimationStoped = true;
		private int ToAnswerEnd = -1;

		protected override void initialization()
		{
			_HUD.showBoard(true);
			EndedThrow.contr = this;
			NextLevel();
		}

		private void NextLevel()
		{
			int correct;
			int num1;
			int num2;
			string op;

			// Levels 0 to 4 ask sums of up to 9, and levels 5 to 9 sums of up to 19. Random.Range
			// with ints leaves out its max.
			if (currentLevel < 5)
			{
				correct = Random.Range(1, 10);
				num2 = Random.Range(1, correct);
				num1 = correct - num2;
				op = " + ";
			}
			else if (currentLevel < 10)
			{
				correct = Random.Range(1, 20);
				num2 = Random.Range(1, correct);
				num1 = correct - num2;
				op = " + ";
			}
			else if (currentLevel < 15)
			{
				num2 = Random.Range(1, 11);
				num1 = Random.Range(1, 11);
				// The swap puts the larger number first, so the result is never negative; for
				// example, 3 and 8 show "8 - 3" with answer 5.
				if (num2 < num1)
				{
					int aux = num2;
					num2 = num1;
					num1 = aux;
				}
				correct = num2 - num1;
				op = " - ";
			}
			else if (currentLevel < 20)
			{
				num2 = Random.Range(0, 6);
				num1 = Random.Range(0, 6);
				correct = num2 * num1;
				op = " x ";
			}
			else
			{
				// Every dividend is a multiple of 6, so 2, 3 and 6 divide it exactly; for example,
				// 18 ÷ 3 gives 6.
				num2 = divNum[Random.Range(0, divNum.Length)];
				num1 = divDen[Random.Range(0, divDen.Length)];
				correct = num2 / num1;
				op = " ÷ ";
			}

			_HUD.setBoard(num2 + op + num1);

			// The correct answer goes in a random slot r, and the other two slots follow as
			// (r+1)%3 and (r+2)%3. For example, r=2 fills slot 2, then slot 0, then slot 1. Each
			// distractor is drawn from 0 to 19 and redrawn until it differs from the earlier
			// values.
			int random = Random.Range(0, 3);
			answers[random] = correct;
			correctAnswer = correct;
			random++;
			random %= 3;

			do
			{
				answers[random] = Random.Range(0, 20);
			} while (answers[random] == correctAnswer);

			int i = random;
			random++;
			random %= 3;

			do
			{
				answers[random] = Random.Range(0, 20);
			} while (answers[random] == correctAnswer || answers[random] == answers[i]);

			for (i = 0; i < answers.Length; i++)
			{
				answersText[i].text = answers[i] + string.Empty;
			}
		}

		public void AnswerStart(int i)
		{
			if (gameFinished)
				return;

			// Only one throw runs at a time; AnswerEnd clears this flag.
			if (AnimationStoped)
			{
				AnimationStoped = false;
				armAnimator.Play("Throw");
				ManagerSound.PlayEffect(throwSound);
				ToAnswerEnd = i;
				// Slots 0 to 2 play the states "Basket1" to "Basket3".
				nut.AnimationBasket(i + 1);
			}
		}

		public void AnswerEnd()
		{
			nut.Reset();
			AnimationStoped = true;

			if (answers[ToAnswerEnd] == correctAnswer)
			{
				nutsInBasket[ToAnswerEnd]++;

				// With 2 and 5 as the limits, counts 2 to 4 show the semi-full sprite, 5 or more
				// the full one, and lower counts leave the sprite unchanged.
				if (nutsInBasket[ToAnswerEnd] >= semiFullBasketNuts)
				{
					if (nutsInBasket[ToAnswerEnd] < fullBasketNuts)
						baskets[ToAnswerEnd].sprite = semiFullBasketImage;
					else
						baskets[ToAnswerEnd].sprite = fullBasketImage;
				}

				addScore(pointsCorrect);
				ManagerSound.PlayEffect(Game.goodSound);
				PlayAnimation(true);
				Store.instance.wallet.ScorePoints(answersText[ToAnswerEnd].transform.position, 1);
				currentLevel++;
				AnalyticsEvent.LevelUp(Menu.Controller.lastGame);

			}
			else
			{
				addScore(-pointsIncorrect);
				ManagerSound.PlayEffect(Game.wrongSound);
				PlayAnimation(false);
				// A wrong answer lowers the level, which can move the next question into an easier
				// kind.
				currentLevel--;
				AnalyticsEvent.LevelFail(Menu.Controller.lastGame);
			}

			NextLevel();
		}

		private void PlayAnimation(bool good)
		{
			for (int i = 0; i < characterAnimators.Length; i++)
				characterAnimators[i].SetTrigger(good ? GoodTrigger : WrongTrigger);
		}
	}
}
