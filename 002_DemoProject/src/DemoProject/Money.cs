/*
 * Keeps the coin balance as a float saved under "Money", mirrors every change to a Text label, and
 * caps earnings at 99999. InitializeMoney must run first: it loads the balance (50 on first run),
 * finds the label and the anchor transform by path, and loads the coin particle template. Spending
 * is a two-step pair in which Withdraw checks affordability and PayIn deducts, while Earning adds
 * coins with an optional pooled particle burst.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class Money : IMoney
    {
        private float _balance;
        private const string Name = "Money";
        private const float InitialValue = 0;
        private const float UpperLimit = 99999;
        /// <summary>
        /// GameObject.Find returns null when the hierarchy differs, and the GetComponent call on
        /// that result then throws.
        /// </summary>
        const string Path = "Canvas(Clone)/Fixed/FixedForm(Clone)/Money/BackGround/MonyText";
        Text MoneyText;

        ParticleSystem coinEffet;
        Transform transform;
        //金币特效
        List<ParticleSystem> coinEffetPool = new List<ParticleSystem>();
        public void InitializeMoney()
        {
            if (PlayerPrefs.HasKey(Name))
            {
                _balance = PlayerPrefs.GetFloat(Name);
            }
            else
            {
                PlayerPrefs.SetFloat(Name, InitialValue + 50);
                _balance = PlayerPrefs.GetFloat(Name);
            }

            MoneyText = GameObject.Find(Path).GetComponent<Text>();
            MoneyText.text = _balance.ToString();
            transform = GameObject.Find("Canvas(Clone)/Fixed/FixedForm(Clone)/Money").transform;

            coinEffet = Resources.LoadAsync("coin_ps", typeof(ParticleSystem)).asset as ParticleSystem;
        }

        /// <summary>
        /// 取钱
        /// </summary>
        public bool Withdraw(float value)
        {
            // Returns true when the balance covers the value, with equality counting; the balance
            // itself is not changed here.
            if (_balance >= value)
            {
                return true;
            }
            Debug.Log(_balance);
            return false;
        }
        /// <summary>
        /// 付出购买
        /// </summary>
        public void PayIn(float value)
        {
            // Deducts without checking, so callers run Withdraw first.
            _balance -= value;
            PlayerPrefs.SetFloat(Name, _balance);
            MoneyText.text = _balance.ToString();
        }
        /// <summary>
        /// 挣钱
        /// </summary>
        public void Earning(float value,bool isPlay = true)
        {
            if (isPlay)
            {
                PlayCoinEffet();
            }
            // Earnings are clamped: 99990 + 20 gives 99999.
            if (_balance + value > UpperLimit)
            {
                _balance = UpperLimit;
            }
            else
            {
                _balance += value;
            }
            
            PlayerPrefs.SetFloat(Name, _balance);
            MoneyText.text = _balance.ToString();
        }


        public float Balance
        {
            get
            {
                return _balance;
            }
        }

        /// <summary>
        /// Reuses the first pooled burst that is not playing; when the pool is empty or all are
        /// busy, a new one is created under the Money transform and added, so the pool grows to the
        /// largest number of bursts playing at once.
        /// </summary>
        private void PlayCoinEffet()
        {
            bool isNew = false;
            //存池
            if (coinEffetPool.Count > 0)
            {
                isNew = true;
                for (int i = 0; i < coinEffetPool.Count; i++)
                {
                    if (!coinEffetPool[i].isPlaying)
                    {
                        coinEffetPool[i].Play();
                        isNew = false;
                        break;
                    }
                }
            }
            else
            {
                isNew = true;
            }
           

            if (isNew)
            {
                ParticleSystem pt = GameObject.Instantiate(coinEffet, transform, false).GetComponent<ParticleSystem>();
                pt.Play();
                GameAdaptive.ToScreenLocal(pt.transform);
                coinEffetPool.Add(pt);
            }


        }

    }
}
