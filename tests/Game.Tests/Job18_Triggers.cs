using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job18_Triggers
    {
        static Character Hero()
        {
            StagePlay.StartStage();
            PlayerControllerMng mng = SingletonBase<PlayerControllerMng>.Inst;
            Assert.True(StagePlay.Wait(() => mng.cur != null && mng.cur.player != null, 60));
            return mng.cur.player.character;
        }

        // A trigger volume of the stage (TriggerControlledObject: shows its targets), as the scene holds it.
        static TriggerControlledObject Volume(GameObject target, TriggerControlledBase.STATE state)
        {
            var go = new GameObject("Trigger");
            go.SetActive(false);
            go.AddComponent<BoxCollider>();
            TriggerControlledObject t = go.AddComponent<TriggerControlledObject>();
            t.m_Target = new[] { target };
            t.m_active = true;
            t.m_delay = 0.5f;
            t.state = (int)state;
            go.SetActive(true);
            return t;
        }

        [Fact]
        public void AVolumeFiresOnceWhenTheHeroEntersAndAppliesAfterItsDelay()
        {
            Character hero = Hero();
            var door = new GameObject("Door");
            door.SetActive(false);
            TriggerControlledObject t = Volume(door, 0);
            // TriggerMng numbers the volumes as they load; peers name a trigger by that number.
            Assert.Same(t, SingletonBase<TriggerMng>.Inst.Find(t.m_sequence_id));
            Collider body = hero.GetComponentInChildren<Collider>();

            t.SendMessage("OnTriggerEnter", body);
            Assert.False(t.enabled);
            StagePlay.Wait(() => false, 5);
            Assert.False(door.activeSelf);
            Assert.True(StagePlay.Wait(() => door.activeSelf, 30));

            // Once only: a later contact, or the same sequence fired by a peer, does nothing.
            door.SetActive(false);
            t.SendMessage("OnTriggerStay", body);
            SingletonBase<TriggerMng>.Inst.OnTrigger(t.m_sequence_id);
            StagePlay.Wait(() => false, 30);
            Assert.False(door.activeSelf);
            World.NoErrors();
        }

        // A volume for after the stage is cleared stays shut during the fight and opens with the result (StageComplete runs
        // when the GAME_END reply has come).
        [Fact]
        public void AStageCompleteVolumeOpensOnlyAfterTheResult()
        {
            StagePlay.StartStage();
            var exit = new GameObject("Exit");
            exit.SetActive(false);
            TriggerControlledObject t = Volume(exit, TriggerControlledBase.STATE.STAGE_COMPLETE_ENABLE);
            Assert.False(t.enabled);
            PlayerControllerMng mng = SingletonBase<PlayerControllerMng>.Inst;
            Assert.True(StagePlay.Wait(() => mng.cur != null && mng.cur.player != null, 60));
            Collider body = mng.cur.player.character.GetComponentInChildren<Collider>();
            t.SendMessage("OnTriggerEnter", body);
            StagePlay.Wait(() => false, 30);
            Assert.False(exit.activeSelf);

            UIAdventureResult result = Job17_StageResult.Win();
            Assert.False(t.enabled);
            result.ui_item_selects[0].OnClick();
            StagePlay.Wait(() => false, 10);
            result.OnClickSelectOK();
            Assert.True(StagePlay.Wait(() => t.enabled, 300));
            t.SendMessage("OnTriggerEnter", body);
            Assert.True(StagePlay.Wait(() => exit.activeSelf, 30));
        }

        // An animation event's string builds its trigger (cached per string) and fires it: on the character's clip
        // (Character.TriggerFire) and on a cutscene clip (CameraForCutSceneTriggerListener).
        [Fact]
        public void AnAnimationEventStringBuildsItsTriggerAndFiresIt()
        {
            Character hero = Hero();
            const string attack = "type:22+time:0.2+user:1+target_type:0+ignore_possible:True";
            var built = AnimationTriggerMng.Create(attack) as AnimationTriggerCommandAttack;
            Assert.NotNull(built);
            Assert.Equal(0.2f, built.time);
            Assert.Equal(AnimationTriggerBase.USER.PLAYER, built.user);
            Assert.True(built.ignore_possible);
            Assert.Same(built, AnimationTriggerMng.Create(attack));
            Assert.Null(AnimationTriggerMng.Create("type:9+time:1"));
            Assert.Equal("22", AnimationTriggerMng.GetType(built.stringParameter()));

            hero.SendMessage("TriggerFire", attack);
            Assert.True(hero.IsAttack());

            // From a cutscene clip there is no firing character: the trigger names its target (the player at index 0).
            StagePlay.Wait(() => !hero.IsAttack(), 60);
            var listener = new GameObject("CutScene").AddComponent<CameraForCutSceneTriggerListener>();
            listener.SendMessage("TriggerFire", "type:22+target_type:1+player_index:0+team_id:0+sequence_id:0+ignore_possible:True");
            Assert.True(hero.IsAttack());
            World.NoErrors();
        }
    }
}
