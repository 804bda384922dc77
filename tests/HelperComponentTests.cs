// AES256Cipher and the helper components, driven through the engine stand-in's frames and Animator.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests single components and the cipher directly, without the host, by building objects,
    /// adding components and stepping engine frames. The constructor resets the engine loop, so
    /// objects and time left by an earlier test do not carry into the next one. Frames advances the
    /// loop by whole frames until the requested game time has passed, which is how delays and clip
    /// lengths are observed. Animator states are created in code, and their behaviours react when a
    /// state is played.
    /// </summary>
    public class HelperComponentTests
    {
        public HelperComponentTests() => EngineLoop.Reset();

        /// <summary>
        /// Steps once per frame length until the time is covered, e.g. 0.2 s at a frame length of
        /// 0.1 s is two steps; a part of a frame rounds up to a whole step.
        /// </summary>
        static void Frames(float seconds) { for (float t = 0; t < seconds; t += Time.FrameLength) EngineLoop.Step(); }

        [Fact]
        public void Aes256CipherEncryptsAndDecryptsBack()
        {
            // Only the round trip is checked: the ciphertext differs from the input and decrypts
            // back to it.
            var secret = AES256Cipher.AES_encrypt("story row ###");
            Assert.NotEqual("story row ###", secret);
            Assert.Equal("story row ###", AES256Cipher.AES_decrypt(secret));
        }

        [Fact]
        public void AnimatorDelayFreezesOnEveryEnableAndFlickerFixWaitsForTheClip()
        {
            var go = new GameObject("particle");
            // Starting inactive means the later SetActive(true) is an enable, which is what these
            // components react to.
            go.SetActive(false);
            var anim = go.AddComponent<Animator>();
            anim.AddState("spark", 1f);
            anim.defaultState = "spark";
            go.AddComponent<AnimatorDelay>().delayTime = 0.5f;
            var child = new GameObject("child");
            child.SetActive(false);
            go.AddComponent<AnimatorFlickerFix>().controlObjs = new[] { child };

            go.SetActive(true);
            // Enabling freezes the animator at speed 0.
            Assert.Equal(0f, anim.speed);
            Frames(0.2f);
            Assert.False(child.activeSelf);
            // After 0.7 s in total the 0.5 s delay has passed and the speed is back at 1.
            Frames(0.5f);
            Assert.Equal(1f, anim.speed);
            // The controlled child stays off at 0.2 s and is on by 0.8 s.
            Frames(0.1f);
            Assert.True(child.activeSelf);

            // Disabling turns the child off, and every later enable freezes the animator again.
            go.SetActive(false);
            Assert.False(child.activeSelf);
            go.SetActive(true);
            Assert.Equal(0f, anim.speed);
        }

        [Fact]
        public void StateMachineBehavioursSetSpeedAndTrigger()
        {
            // A fixed seed makes the blink speed repeatable.
            Random.InitState(3);
            var go = new GameObject("eyes");
            var anim = go.AddComponent<Animator>();
            var blink = anim.AddState("blink", 1f, loop: true);
            // Blink sets the speed so that one loop lasts between min and max seconds: speed is
            // between 1/4 and 1/2.
            blink.behaviours.Add(new blinkManage { min = 2f, max = 4f });
            var wait = anim.AddState("idle", 1f);
            // The first entry uses startWait (speed 1/3); every later entry uses loopWait (speed
            // 1/10).
            wait.behaviours.Add(new WaitAndActive { startWait = 3f, loopWait = 10f });
            var curtainState = anim.AddState("sway", 1f, loop: true);
            // With both loop counts at 2, the sway state fires the trigger after two loops of 1 s.
            curtainState.behaviours.Add(new curtain { minLoopCnt = 2, maxLoopCnt = 2 });
            anim.AddState("strong", 1f);
            anim.AddTrigger("strong", "strong");

            anim.Play("blink");
            Assert.InRange(anim.speed, 1f / 4f, 1f / 2f);
            anim.Play("idle");
            Assert.Equal(1f / 3f, anim.speed, 4);
            anim.Play("blink");
            anim.Play("idle");
            Assert.Equal(1f / 10f, anim.speed, 4);
            anim.Play("sway");
            Assert.Equal(1f, anim.speed);
            // At 1.5 s the second loop is still running; by 2.1 s the trigger has moved the
            // animator to strong.
            Frames(1.5f);
            Assert.Equal("sway", anim.CurrentState);
            Frames(0.6f);
            Assert.Equal("strong", anim.CurrentState);
        }

        [Fact]
        public void NguiHelpersSetDepthsOffsetsAndNames()
        {
            var root = new GameObject("window");
            var rootWidget = root.AddComponent<UIWidget>();
            rootWidget.depth = 4;
            var child = new GameObject("label");
            child.transform.SetParent(root.transform);
            var label = child.AddComponent<UILabel>();
            label.depth = 6;
            // The root takes depth 10 and the child keeps its offset of +2: 6 - 4 = 2, so 12.
            root.AddComponent<depthSetting>().setDepthP(10);
            Assert.Equal(10, rootWidget.depth);
            Assert.Equal(12, label.depth);

            var panelGo = new GameObject("panel");
            panelGo.transform.localPosition = new Vector3(100, 50, 0);
            panelGo.SetActive(false);
            var panel = panelGo.AddComponent<UIPanel>();
            var mover = new GameObject("mover");
            mover.SetActive(false);
            mover.AddComponent<followPaneloffset>().targetPanel = panel;
            // Enabling the mover activates the panel and sets the clip offset to the negative of
            // the panel position: (-100, -50).
            mover.SetActive(true);
            Assert.True(panelGo.activeSelf);
            Assert.Equal(new Vector2(-100, -50), panel.clipOffset);
            mover.transform.localPosition = new Vector3(30, 0, 0);
            // One frame later the offset follows the mover: -100 + 30 = -70.
            EngineLoop.Step();
            Assert.Equal(new Vector2(-70, -50), panel.clipOffset);
            // Disabling the mover deactivates the panel again.
            mover.SetActive(false);
            Assert.False(panelGo.activeSelf);

            var names = new GameObject("toggle").AddComponent<ToggleName>();
            names.nameLabels = new[] { label, new GameObject("l2").AddComponent<UILabel>() };
            // Every label in the list gets the same name.
            names.setName("Naon");
            Assert.All(names.nameLabels, l => Assert.Equal("Naon", l.text));
        }

        [Fact]
        public void ParticlesLoopAndAnimParamReadsParameters()
        {
            var go = new GameObject("fx");
            var particles = new[] { go.AddComponent<ParticleSystem>(), new GameObject("p2").AddComponent<ParticleSystem>() };
            var mp = go.AddComponent<mParticle>();
            mp.loopParticles = particles;
            // Looping is switched off on every listed particle system.
            mp.setLoopParticle(false);
            Assert.All(particles, p => Assert.False(p.loop));

            var anim = go.AddComponent<Animator>();
            anim.SetInteger("step", 3);
            anim.SetFloat("blend", 0.5f);
            anim.SetBool("open", true);
            // Each parameter is read back according to its declared type: int, float or bool.
            Assert.Equal(3, new AnimParam(anim, "step", AnimatorControllerParameterType.Int).getData());
            Assert.Equal(0.5f, new AnimParam(anim, "blend", AnimatorControllerParameterType.Float).getData());
            Assert.Equal(true, new AnimParam(anim, "open", AnimatorControllerParameterType.Bool).getData());
        }
    }
}
