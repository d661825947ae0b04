/*
 * Runs a tappable fortune cat that offers coins after a wait. Init records the start tick and sets
 * a long-absence flag when the player's outTime is at least 20 minutes. UnitUpdate latches
 * _isTouch once the wait has passed or that flag is set, then shows a coin animator and plays
 * skrrr. A mouse-up while latched loads the coin prefab and calls GetCoin. GetCoin picks a count,
 * starts CreateCoin, restarts the timer and hides the animator. CreateCoin reuses inactive pooled
 * AwardCoins first and instantiates the rest, one every half second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RoomUnit
{
	public class CatFortune : UnitDragonBones, IUnitHandler, IUnitAction
	{
		private long _lastTicks = 0;

		private bool _isTouch;

		private bool _isLongTime;

		/// <summary>
		/// Minutes to wait between offers.
		/// </summary>
		private float _timd = 5f;

		private GameObject _dbCoin;

		private Animator _coinAnimator;

		private string _prefabName1;

		private string _prefabName2;

		private string _createCoin;

		private List<AwardCoin> _coinList = new List<AwardCoin>();

		public bool IsShown
		{
			get
			{
				return gameObject.activeSelf;
			}
		}

		public override void Init(UnitManager manager)
		{
			base.Init(manager);
			_prefabName1 = "CatFortune/CoinAnimator";
			_prefabName2 = "CatFortune/coin";
			_createCoin = "CreateCoin";
			_lastTicks = DateTime.Now.Ticks;
			_isLongTime = (GameTimer.GetMinutes(GameData.GetData<PlayerData>().outTime) >= 20f);
		}

		public void UnitUpdate()
		{
			// _isTouch latches so the animator setup and animation start run once per cycle, not
			// every frame. The wait counts all the minutes passed, hours included.
			if (!_isTouch && (GameTimer.Timer(_lastTicks).TotalMinutes >= _timd || _isLongTime))
			{
				_isTouch = true;
				if (_coinAnimator == null)
				{
					_coinAnimator = Instantiate((GameObject)ResourcesHelper.Load(_prefabName1), transform, false).GetComponent<Animator>();
				}
				_coinAnimator.gameObject.SetActive(true);
				_coinAnimator.SetBool("isPlay", true);
				armature.animation.Play("skrrr");
			}
		}

		private void GetCoin()
		{
			int coinCount = 1;
			if (_isLongTime)
			{
				_isLongTime = false;
				// The long-absence reward of 20 coins is given once. Clearing the flag sends later
				// offers back to the timer and a random count of 1 to 10, since Range's int upper
				// bound is exclusive.
				coinCount = 20;
			}
			else
			{
				coinCount = UnityEngine.Random.Range(1, 11);
			}
			StartCoroutine(_createCoin, coinCount);
			_isTouch = false;
			_lastTicks = DateTime.Now.Ticks;
			_coinAnimator.SetBool("isPlay", false);
			_coinAnimator.gameObject.SetActive(false);
			armature.animation.GotoAndStopByFrame("skrrr", 1);
		}

		private IEnumerator CreateCoin(int coinCount)
		{
			WaitForSeconds wait = new WaitForSeconds(0.5f);
			// For example, with 7 coins and 3 inactive pooled coins, the three are reused and four
			// more are created.
			for (int i = 0; i < _coinList.Count; i++)
			{
				if (coinCount > 0 && !_coinList[i].IsActive)
				{
					_coinList[i].SetCoin();
					coinCount--;
					yield return wait;
				}
			}
			while (coinCount > 0)
			{
				AwardCoin award = Instantiate(_dbCoin, transform.parent).GetComponent<AwardCoin>();
				_coinList.Add(award);
				coinCount--;
				yield return wait;
			}
			StopCoroutine(_createCoin);
		}

		public void ShowUnit()
		{
			// UnitUpdate and GetCoin play on this armature, so they rely on ShowUnit having run.
			armature = BuildDragonBone("招财猫", gameObject, false);
			armature.sortingOrder = 4;
			armature.armature.flipX = true;
			Singleton<EventManager>.Instance.RemoveEventListener("showCatFortune");
		}

		public void HideUnit()
		{
			gameObject.SetActive(false);
		}

		public override void MouseUp()
		{
			if (_isTouch)
			{
				if (_dbCoin == null)
				{
					_dbCoin = (GameObject)ResourcesHelper.Load(_prefabName2);
				}
				GetCoin();
			}
		}
	}
}
