/*
 * Drives the camera controller and the cut-scene rig through the engine's frame loop with xUnit.
 * Each test builds a fresh world with Rig or starts a stage, then creates characters with Create.
 * It advances frames one at a time, using Frames to poll conditions that take several frames to
 * settle. The tests cover target following, eased and clamped zoom, shake decay and the cut scene.
 * A cut scene pauses AI, the player controller and the camera controller, then restores them.
 */
using System;
using System.IO;
using System.IO.Compression;
using JalbeRix.Struct;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job20_Camera
    {
        const uint Pid = 1001;

        /// <summary>
        /// Checks the condition before each frame and once more after the last, so it is tested
        /// frames + 1 times. It returns false only if the condition never held; with frames = 100,
        /// at most 100 frames run.
        /// </summary>
        static bool Frames(Func<bool> done, int frames = 600)
        {
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                Engine.RunFrames(1);
            }
            return done();
        }

        /// <summary>
        /// Compares by vector distance under 0.01 rather than per component, and puts both vectors
        /// in the failure message.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

        // A stage's camera rig: the main camera with its variables and the controller, after a fresh start with the tables and the catalogue.
        static CameraControl Rig()
        {
            string dir = World.Fresh(false);
            World.StoreCatalogue(dir);
            // The table manager is a shared singleton, so tables are loaded only when not already
            // open.
            if (!TableManager.Inst.IsOpen())
            {
                TableManager.Inst.SetupPreLoadTables();
                TableManager.Inst.Open("Table");
            }
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraVariable>();
            var go = new GameObject("CameraControl");
            // The object stays inactive while the component is added, so the angle and zoom target
            // are in place before activation runs the controller's start-up.
            go.SetActive(false);
            CameraControl control = go.AddComponent<CameraControl>();
            control.m_vAngle = new Vector3(30, 45, 0);
            control.m_fZoom_Target = 10;
            go.SetActive(true);
            Engine.RunFrames(1);
            // One frame is enough for the camera manager to pick this controller up.
            Assert.Same(control, CameraMng.Inst.controller);
            return control;
        }

        static Character Create(int creature, bool player, int sequence)
        {
            // A player character gets Pid and 0 where an enemy gets 0 and 1; each is then attached
            // to its side under the same sequence number.
            Character c = CharacterMng.Inst.CreateCharacter(creature, player, 1, player ? Pid : 0, player ? 0 : 1, 1, sequence, false, false);
            if (player) CharacterMng.Inst.Player_Attach(c, sequence);
            else CharacterMng.Inst.Enemy_Attach(c, sequence);
            return c;
        }

        [Fact]
        public void CameraFollowsItsTargetAndZoomsAsSet()
        {
            CameraControl control = Rig();
            // The current player id must equal Pid before the hero is created as a player
            // character.
            GameDataMng.Inst.cur_player_id = Pid;
            Character hero = Create(101, true, 1);
            hero.cached_transform.position = new Vector3(10, 0, 5);
            control.Target = hero.gameObject;
            Engine.RunFrames(2);

            Transform cam = CameraMng.Inst.main.transform;
            // The camera sits zoom units back along the view direction. With the hero at (10, 0,
            // 5) and zoom 10, it is at (10, 0, 5) - m_vDir * 10.
            Near(hero.cached_transform.position - control.m_vDir * 10, cam.position);
            Near(new Vector3(30, 45, 0), cam.rotation.eulerAngles);

            hero.cached_transform.position = new Vector3(-4, 0, 2);
            Engine.RunFrames(1);
            // A single frame is enough for the camera to catch up after the target moves.
            Near(hero.cached_transform.position - control.m_vDir * 10, cam.position);

            hero.CameraZoom(20, 0.5f, false);
            Engine.RunFrames(1);
            float mid = Vector3.Distance(cam.position, hero.cached_transform.position);
            // One frame after asking for 20, the distance lies strictly between 10 and 20, so the
            // zoom eases rather than jumps.
            Assert.InRange(mid, 10.01f, 19.99f);
            Assert.True(Frames(() => Math.Abs(Vector3.Distance(cam.position, hero.cached_transform.position) - 20) < 0.01f, 100));

            hero.CameraZoom(500, 0.1f, false);
            // A request of 500 settles at m_fMaxZoom, so the zoom is clamped.
            Assert.True(Frames(() => Math.Abs(Vector3.Distance(cam.position, hero.cached_transform.position) - control.m_fMaxZoom) < 0.01f, 100));
            World.NoErrors();
        }

        // A stage as the scene holds it: its controller moves the main camera onto the player, and the cut-scene rig waits,
        // inactive, until a cut scene starts it, so nothing is paused.
        [Fact]
        public void TheStageCameraFollowsThePlayerAndTheCutSceneRigWaits()
        {
            StagePlay.StartStage();
            CameraControl control = CameraMng.Inst.controller;
            Assert.Same(CameraMng.Inst.main, control.Target_Camera);
            Assert.True(StagePlay.Wait(() => control.Target != null));
            Engine.RunFrames(2);
            Transform cam = CameraMng.Inst.main.transform;
            // The camera lands on the controller's eye position. The next check rules out both
            // being at the origin.
            Near(control.m_vEyePos, cam.position);
            Assert.NotEqual(Vector3.zero, cam.position);
            CameraForCutScene rig = CameraMng.Inst.cutscene;
            // Two more frames show that nothing starts the cut-scene rig on its own.
            Engine.RunFrames(2);
            Assert.False(rig.gameObject.activeSelf);
            Assert.False(PlayerControllerMng.Inst.is_cut_scene);
            World.NoErrors();
        }

        [Fact]
        public void CutScenePausesAiAndRestoresIt()
        {
            CameraControl control = Rig();
            Character boss = Create(3002, false, 1);
            boss.name = "GoblinKing";
            AIController ai = boss.ai_controller;
            Assert.True(ai.gameObject.activeSelf);

            var go = new GameObject("CutScene");
            // Kept inactive so the inspector fields and info are set before activation starts the
            // cut scene.
            go.SetActive(false);
            CameraForCutScene cut = go.AddComponent<CameraForCutScene>();
            Host.Boot.FillInspectorFields(go, cut);
            cut.info.target = boss.gameObject;
            cut.info.keep_time = 1f;
            cut.info.fieldOfView = 45f;
            Camera cam = CameraMng.Inst.main;
            // Activation starts the cut scene at once. The checks below run with no frame in
            // between: AI off, cut-scene flag on, controller off, camera parented under the dummy
            // camera with the set field of view, and the boss banner named after the boss.
            go.SetActive(true);

            Assert.False(ai.gameObject.activeSelf);
            Assert.True(PlayerControllerMng.Inst.is_cut_scene);
            Assert.False(control.gameObject.activeSelf);
            Assert.Same(cut.DummyCamera.transform, cam.transform.parent);
            Assert.Equal(45f, cam.fieldOfView);
            var banner = UIMng.Inst.GetUI<UIBossCutScene>(UIMng.UIID.BOSS_CUT_SCENE);
            Assert.True(banner.gameObject.activeInHierarchy);
            Assert.Equal("GoblinKing", banner.txt_name.text);

            // With a one-second keep time, the rig turns its own object off within 200 frames, and
            // each paused part is restored. The banner hides within 10 frames after that.
            Assert.True(Frames(() => !go.activeSelf, 200));
            Assert.True(ai.gameObject.activeSelf);
            Assert.False(PlayerControllerMng.Inst.is_cut_scene);
            Assert.True(control.gameObject.activeSelf);
            Assert.Null(cam.transform.parent);
            Assert.True(Frames(() => !banner.gameObject.activeInHierarchy, 10));
            World.NoErrors();
        }

        [Fact]
        public void ShakeMovesTheCameraAndSettles()
        {
            CameraControl control = Rig();
            GameDataMng.Inst.cur_player_id = Pid;
            Character hero = Create(101, true, 1);
            control.Target = hero.gameObject;
            Engine.RunFrames(2);
            Transform cam = CameraMng.Inst.main.transform;
            // Rest position after two frames of following; the shake is measured against it.
            Vector3 rest = cam.position;

            hero.CameraShaking(2, 10f, 0.5f, 1f, Vector3.up);
            float most = 0;
            // Tracks the largest offset seen in any frame. It passes once the camera has moved
            // more than 0.1 and m_vShake is back to zero.
            Assert.True(Frames(() =>
            {
                most = Math.Max(most, (cam.position - rest).magnitude);
                return most > 0.1f && control.m_vShake == Vector3.zero;
            }, 200));
            Assert.InRange(most, 0.1f, 1f);
            // One further frame puts the camera back at rest.
            Engine.RunFrames(1);
            Near(rest, cam.position);
            World.NoErrors();
        }

        // A cut scene with neither a clip nor a keep time turns itself off at once and pauses nothing.
        [Fact]
        public void CutSceneWithoutClipOrTimeDoesNotStart()
        {
            CameraControl control = Rig();
            Character boss = Create(3002, false, 1);
            var go = new GameObject("CutScene");
            go.SetActive(false);
            CameraForCutScene cut = go.AddComponent<CameraForCutScene>();
            Host.Boot.FillInspectorFields(go, cut);
            cut.info.target = boss.gameObject;
            cut.info.keep_time = 0f;
            go.SetActive(true);
            // Checked with no frame run, so the rig turned itself off during its own activation.
            Assert.False(go.activeSelf);
            Assert.True(boss.ai_controller.gameObject.activeSelf);
            Assert.False(PlayerControllerMng.Inst.is_cut_scene);
            Assert.True(control.gameObject.activeSelf);
            Assert.Null(CameraMng.Inst.main.transform.parent);
            World.NoErrors();
        }
    }
}
