using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job14_StagePlay
    {
        // The sub-stage prefab's enemy markers (CreateEnemy components), placed as the prefab holds them; the stand-in's
        // sub-stage prefab is a blank placeholder.
        internal static List<Enemy> PlaceEnemies(params int[] creatures)
        {
            GameObject sub = SingletonBase<StageMng>.Inst.GetCurSubStage().gameObject;
            for (int i = 0; i < creatures.Length; i++)
            {
                var go = new GameObject("CreateEnemy" + i);
                go.transform.parent = sub.transform;
                go.transform.position = new Vector3(3 + i, 0, 5);
                go.SetActive(false);
                CreateEnemy marker = go.AddComponent<CreateEnemy>();
                marker.creature_table_index = creatures[i];
                marker.creature_level = 1;
                go.SetActive(true);
            }
            EnemyMng enemies = SingletonBase<EnemyMng>.Inst;
            Assert.True(StagePlay.Wait(() => enemies.GetEnemys().Count + enemies.GetBosses().Count == creatures.Length, 60));
            return enemies.GetEnemys().Concat(enemies.GetBosses()).ToList();
        }

        // `attacker` swings until `victim` dies (the hero through the attack button's PlayerController.Attack_E); in each
        // swing the engine reports the victim's collider inside the attacker's attack box.
        internal static void KillBySwings(Character attacker, Character victim)
        {
            PlayerControllerMng mng = SingletonBase<PlayerControllerMng>.Inst;
            Assert.True(StagePlay.Wait(() => mng.cur != null && mng.cur.player != null, 60));
            PlayerController control = (PlayerController)mng.cur;
            Collider body = victim.GetComponentInChildren<Collider>();
            for (int swing = 0; swing < 60 && !victim.IsDie(); swing++)
            {
                Assert.True(StagePlay.Wait(() => attacker.IsAttackPossible(), 60));
                if (attacker == control.player.character)
                    control.Attack_E();
                else
                    Assert.True(attacker.Attack_E());
                StagePlay.Wait(() => false, 5);
                attacker.attackbox.SendMessage("OnTriggerEnter", body);
            }
            Assert.True(victim.IsDie());
        }

        static Character Hero()
        {
            PlayerControllerMng mng = SingletonBase<PlayerControllerMng>.Inst;
            Assert.True(StagePlay.Wait(() => mng.cur != null && mng.cur.player != null, 60));
            return mng.cur.player.character;
        }

        static UIAdventureResult Result()
        {
            return SingletonBase<UIMng>.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
        }

        [Fact]
        public void TheStageLoadsItsPlayerAndEnemiesAndTheLastKillWins()
        {
            StagePlay.StartStage();
            // The signed-in player's avatar (creature 101) is created and controlled.
            PlayerControllerBase cur = SingletonBase<PlayerControllerMng>.Inst.cur;
            Assert.NotNull(cur);
            Assert.True(StagePlay.Wait(() => cur.player != null, 60));
            Assert.Equal(101u, cur.player.character.info.tb_creature.dwID);
            Assert.False(cur.player.character.IsDie());

            List<Enemy> enemies = PlaceEnemies(3001, 3001);
            Assert.All(enemies, e => Assert.Equal(3001u, e.character.info.tb_creature.dwID));
            Assert.NotNull(Result());

            KillBySwings(Hero(), enemies[0].character);
            StagePlay.Wait(() => false, 10);
            Assert.False(SingletonBase<EnemyMng>.Inst.is_all_die);
            Assert.False(Result().is_show);

            KillBySwings(Hero(), enemies[1].character);
            Assert.True(StagePlay.Wait(() => Result().is_show, 60));
            Assert.True(Result().is_win);
            World.NoErrors();
        }

        // Once play has started, the battle HUD hands the player's input to the hero: its joystick moves him, its attack
        // button attacks.
        [Fact]
        public void TheHudsJoystickMovesTheHeroAndItsAttackButtonAttacks()
        {
            StagePlay.StartStage();
            Character hero = SingletonBase<PlayerControllerMng>.Inst.cur.player.character;
            float z = hero.cached_transform.position.z;
            var player = new Host.Actions();
            player.Add("stick joystic 0 1");
            World.Pump(() => false, 10, 1, player);
            Assert.True(hero.cached_transform.position.z > z + 0.1f, "at " + hero.cached_transform.position);
            player.Add("stick joystic 0 0");
            player.Add("send PlayerControllerInfo Attack_E");
            Assert.True(World.Pump(() => hero.IsAttack(), 10, 1, player));
            World.NoErrors();
        }

        // A boss's death in a stage takes the other enemies with it, so the stage is won at once.
        [Fact]
        public void TheBossDeathKillsTheRestAndWins()
        {
            StagePlay.StartStage();
            List<Enemy> enemies = PlaceEnemies(3001, 3002);
            Enemy boss = enemies.Single(e => e.boss);
            Enemy goblin = enemies.Single(e => !e.boss);
            KillBySwings(Hero(), boss.character);
            Assert.True(StagePlay.Wait(() => Result().is_show, 60));
            Assert.True(goblin.character.IsDie());
            Assert.True(Result().is_win);
        }

        // The hero's death at the goblin king's hands, with the enemy alive, ends the stage as lost.
        [Fact]
        public void TheHerosDeathLosesTheStage()
        {
            StagePlay.StartStage();
            Character hero = Hero();
            Enemy king = PlaceEnemies(3002)[0];
            KillBySwings(king.character, hero);
            Assert.True(StagePlay.Wait(() => Result().is_show, 120));
            Assert.False(Result().is_win);
            Assert.False(SingletonBase<EnemyMng>.Inst.is_all_die);
        }
    }
}
