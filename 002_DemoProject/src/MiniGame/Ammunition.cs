/*
 * Moves a fired food projectile and reacts to what it hits, driving the cat Animator and several
 * DragonBones armatures. A state field cycles from prepare to launch and back: Launch works only
 * in prepare, and Update moves the food each frame while in launch. TriggerEnter, called from
 * CatFeed's trigger events, resets the food and reports to FeedCatPanel. A Target collider counts
 * as a hit, while Miss, lian_1 or lian_2 count as a miss; any other collider name changes nothing
 * and the food keeps moving.
 */
using UnityEngine;
using UnityEngine.Events;
using DragonBones;

namespace MiniGame
{
    public class Ammunition : MiniGame
    {
        private Ammunition_State ammunition_State;
        public float ammunition_Speed = 30f;

        /// <summary>
        /// Captured from initialObj in Start and written back to catFeed after every collision, so
        /// each shot starts from the same spot.
        /// </summary>
        private Vector3 initialPosition;

        public Animator TargetAnimator;//猫的动画状态机

        private AnimatorStateInfo animatorInfo;//动画状态

        private GameObject catFeed;//猫粮

        public GameObject[] sprites;//猫粮的猫状态

        public UnityArmatureComponent GoldEffectArm;

        public GameObject initialObj;

        public GameObject lianTeXiao;//炼的特效

        public GameObject qiangTeXiao;//墙的特效

        public UnityArmatureComponent shou;//手的动画

        public GameObject catFootsteps;//猫的脚步声

        public GameObject effets;

        public void Start()
        {
            initialPosition = initialObj.transform.localPosition;
            catFeed = transform.Find("GameObject/New Sprite").gameObject;
            // sprites[0] is the ready pose and sprites[1] the in-flight pose; they are swapped on
            // launch and on every collision.
            sprites[0].SetActive(true);
            sprites[1].SetActive(false);
            GoldEffectArm.animation.Play("喂食", -1);
            shou.animation.Play("idle",-1);
            initialObj.SetActive(false);
            catFootsteps.SetActive(false);
        }

        public void Update()
        {
            if (ammunition_State == Ammunition_State.launch)
            {
                // Translate moves along the food's own up axis at ammunition_Speed units per
                // second, independent of frame rate.
                catFeed.transform.Translate(Vector3.up * ammunition_Speed * Time.deltaTime);
                // Footsteps are reactivated on every frame of the flight, overriding any
                // CatFootstep(false) from the panel.
                catFootsteps.SetActive(true);
            }
        }

        public void CatFootstep(bool value)
        {
            catFootsteps.SetActive(value);//猫的脚步声
        }

        /// <summary>
        /// 动画状态机参数改变
        /// </summary>
        public void OnTargetAnimator(int value)
        {
            // Folds 6..20 into 1..5 by subtracting multiples of 5: 13 becomes 3 and 20 becomes 5.
            // Values up to 5 and above 20 pass through unchanged.
            if (value > 5 && value <= 10)
            {
                value -= 5;
            }
            else if (value > 10 && value <= 15)
            {
                value -= 10;
            }
            else if (value > 15 && value <= 20)
            {
                value -= 15;
            }
            GoldEffectArm.animation.Play("喂食", -1);
            // Besides doubling speed in the Infinite state, this sets a speed of 1 otherwise,
            // which undoes the speed 0 applied on a hit.
            animatorInfo = TargetAnimator.GetCurrentAnimatorStateInfo(0);
            if (animatorInfo.IsName("Infinite"))
            {
                TargetAnimator.speed = 2;
            }
            else
            {
                TargetAnimator.speed = 1;
            }
            TargetAnimator.SetInteger("anim", value);
        }

       /// <summary>
       /// 发射猫粮
       /// </summary>
        public void Launch()
        {
            if(ammunition_State == Ammunition_State.prepare)
            {
                // Switching effets off before on makes it activate again on each launch.
                effets.SetActive(false);
                effets.SetActive(true);
                sprites[0].SetActive(false);
                sprites[1].SetActive(true);
                ammunition_State = Ammunition_State.launch;
                shou.animation.Play("发射", 1);
                initialObj.SetActive(true);
            }
        }

        /// <summary>
        /// 碰撞后处理逻辑
        /// </summary>
        /// <param name="collider"></param>
        public void TriggerEnter(Collider2D collider)
        {
            // Each branch sets stop and then prepare within the same call, so the food is ready
            // for the next Launch as soon as the collision is handled.
            if (collider.name == "Target")
            {
                initialObj.SetActive(false);
                ammunition_State = Ammunition_State.stop;
                // FindObjectOfType searches for the panel on every collision, so an active
                // FeedCatPanel must exist.
                FindObjectOfType<DemoProject.FeedCatPanel>().hitTheTarget();
                catFeed.transform.localPosition = initialPosition;
                ammunition_State = Ammunition_State.prepare;
                GoldEffectArm.animation.Play("吃", -1);
                catFootsteps.SetActive(false);
                // The cat stays frozen until the panel's hit wait ends and OnTargetAnimator sets a
                // new speed.
                TargetAnimator.speed = 0;
                sprites[0].SetActive(true);
                sprites[1].SetActive(false);
                shou.animation.Play("idle", -1);

            }
            if (collider.name == "Miss")
            {
                initialObj.SetActive(false);
                ammunition_State = Ammunition_State.stop;
                FindObjectOfType<DemoProject.FeedCatPanel>().Miss();
                catFeed.transform.localPosition = initialPosition;
                ammunition_State = Ammunition_State.prepare;
                sprites[0].SetActive(true);
                sprites[1].SetActive(false);
                shou.animation.Play("idle", -1);
                qiangTeXiao.SetActive(false);   
                // The wall effect is moved to the Miss collider's local position and switched off
                // then on so it plays again.
                qiangTeXiao.transform.localPosition = collider.transform.localPosition;
                qiangTeXiao.SetActive(true);

            }
            if (collider.name == "lian_1"|| collider.name == "lian_2")
            {
                // This also counts as a miss, with the effect placed at the collider's world
                // position. Unlike a Target hit, it leaves footsteps and the animator running.
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("逗猫棒识破失败");
                initialObj.SetActive(false);
                lianTeXiao.SetActive(false);
                lianTeXiao.transform.position = collider.transform.position;
                lianTeXiao.SetActive(true);
                shou.animation.Play("idle", -1);
                ammunition_State = Ammunition_State.stop;
                FindObjectOfType<DemoProject.FeedCatPanel>().Miss();
                catFeed.transform.localPosition = initialPosition;
                ammunition_State = Ammunition_State.prepare;
                sprites[0].SetActive(true);
                sprites[1].SetActive(false);
            }
        }


        private void OnTriggerExit2D(Collider2D collider)
        {

        }

        private void OnTriggerStay2D(Collider2D collider)
        {

        }
    }
}
