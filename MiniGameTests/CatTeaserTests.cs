/*
 * Plays the cat-teaser mini game by calling the panel's handlers and firing the cat armature's
 * frame events directly. It reads each armature's last animation name to see what the cat and the
 * stick did. Score and focus live in static fields of CatTeaserPanel, so the tests read them
 * there, and the second test checks that showing the form again resets them.
 */
using DemoProject;
using DragonBones;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CatTeaserTests : MiniGameTest
    {
        private CatTeaserPanel panel;
        private CatCollider cat;

        /// <summary>The teaser form as its prefab holds it: the cat's feints and the teaser stick, both armatures.</summary>
        private void Open()
        {
            panel = Form<CatTeaserPanel>("CatTeaserPanel");
            var c = Child(panel.gameObject, "Cat", typeof(CatCollider)).GetComponent<CatCollider>();
            c.GoldEffectArm = Part<UnityArmatureComponent>(c.gameObject, "CatArmature");
            c.CatTeaserArm = Part<UnityArmatureComponent>(c.gameObject, "Teaser");
            BRARILIO.UIManager.GetInstance().ShowUIForms("CatTeaserPanel");
            // ShowUIForms shows a clone of the form, so the panel and cat are fetched again from
            // the live scene.
            panel = Live<CatTeaserPanel>();
            cat = Live<CatCollider>();
            Engine.Frame();
        }

        /// <summary>
        /// The cat's move, feint or real attack, is read from the armature's last animation.
        /// </summary>
        private string Feint => cat.GoldEffectArm.animation.lastAnimationName;

        private string Stick => cat.CatTeaserArm.animation.lastAnimationName;

        [Fact]
        public void TeaseTheCat_SeeThroughAFeint_DodgeAPawAndClose()
        {
            Open();
            Assert.Equal("假", Feint);
            Assert.Equal("idle", Stick);

            panel.SeeThrough();
            Engine.Frame();
            Assert.Equal("假成功", Feint);
            Assert.Equal("hit", Stick);
            // Seeing through a feint adds one to feedDegree.
            Assert.Equal(1, CatTeaserPanel.feedDegree);

            panel.Withdraw();
            Engine.Frame();
            Assert.Equal("up", Stick);
            cat.GoldEffectArm.DispatchFrameEvent("attack2");   // the paw lands where the stick was
            // A paw that lands after the stick was withdrawn counts as a dodge: feedDegree rises
            // to 2 and focus stays 0.
            Assert.Equal(2, CatTeaserPanel.feedDegree);
            Assert.Equal(0, CatTeaserPanel.concentration);

            panel.Close();
            Engine.Frame();
            Assert.False(panel.gameObject.activeSelf);
        }

        [Fact]
        public void RealAttacks_EarlyLifts_AndHitsCostFocus_ReopeningStartsOver()
        {
            Open();
            cat.GoldEffectArm.DispatchFrameEvent("attack2");   // stick still down: hit
            Assert.Equal(-1, CatTeaserPanel.concentration);

            panel.Withdraw();
            Engine.Frame();
            cat.GoldEffectArm.DispatchFrameEvent("attack1");   // lifted before the strike
            Assert.Equal(-2, CatTeaserPanel.concentration);

            // End events are fired until the cat starts a real attack, capped at 200 so a cat that
            // never attacks fails the assert instead of looping forever.
            for (int i = 0; i < 200 && Feint != "真"; i++) cat.GoldEffectArm.DispatchFrameEvent("end");
            Assert.Equal("真", Feint);
            Assert.Equal("idle", Stick);                          // the next round starts with the stick down
            panel.SeeThrough();
            Engine.Frame();
            Assert.Equal("识破失败", Feint);
            // Calling a real attack a feint costs one more focus and resets feedDegree to 0.
            Assert.Equal(-3, CatTeaserPanel.concentration);
            Assert.Equal(0, CatTeaserPanel.feedDegree);

            panel.Close();
            BRARILIO.UIManager.GetInstance().ShowUIForms("CatTeaserPanel");
            // Showing the form again is enough to reset the static focus to 0.
            Assert.Equal(0, CatTeaserPanel.concentration);
        }
    }
}
