/*
 * Shows a two-digit month with two sprite renderers and opens the BreakingNews UI form on
 * mouse-up.
 */
using UnityEngine;

namespace RoomUnit
{
	public sealed class CalendaryUnit : UnitComponent
	{
		public SpriteRenderer firstNumber;

		public SpriteRenderer secondNumber;

		public Sprite[] numbers;

		private char lastFirstNumber;

		private char lastSecondNumber;

		private string currentMonth;

		public override void Init(UnitManager manager)
		{
			base.Init(manager);
		}

		public void AlterMonth(string month)
		{
			// Strings shorter than two characters, or equal to the month already shown, are
			// ignored. Each digit character indexes numbers, so "07" picks numbers[0] and
			// numbers[7], and int.Parse throws on a non-digit.
			if (month.Length >= 2 && currentMonth != month)
			{
				currentMonth = month;
				char[] digits = month.ToCharArray();
				// A sprite is swapped only when its digit differs from the one last shown.
				if (lastFirstNumber != digits[0])
				{
					firstNumber.sprite = numbers[int.Parse(digits[0].ToString())];
				}
				if (lastSecondNumber != digits[1])
				{
					secondNumber.sprite = numbers[int.Parse(digits[1].ToString())];
				}
				lastFirstNumber = digits[0];
				lastSecondNumber = digits[1];
			}
		}

		public override void MouseUp()
		{
			base.MouseUp();
			Singleton<UnitUIManager>.Instance.ShowUIForms("BreakingNews");
		}
	}
}
