using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job16_AI
    {
        // The hero and a goblin `distance` in front of it; the goblin's AI is what CharacterMng gives a monster (AIController
        // with an AISkill for its one skill, 3001: 3 m, cool time 3 s).
        static Character Goblin(float distance, out Character hero)
        {
            StagePlay.StartStage();
            PlayerControllerMng mng = SingletonBase<PlayerControllerMng>.Inst;
            Assert.True(StagePlay.Wait(() => mng.cur != null && mng.cur.player != null, 60));
            hero = mng.cur.player.character;
            Character goblin = Job14_StagePlay.PlaceEnemies(3001)[0].character;
            goblin.Warp(hero.cached_transform.position + new Vector3(0, 0, distance), Vector3.back);
            return goblin;
        }

        // The engine reports the hero's collider inside the goblin's sight sphere.
        static void See(Character goblin, Character hero)
        {
            goblin.sight.SendMessage("OnTriggerEnter", hero.GetComponentInChildren<Collider>());
        }

        [Fact]
        public void AMonsterChasesATargetInSightAndUsesItsSkillInRangeThenWaitsItsCoolTime()
        {
            Character hero;
            Character goblin = Goblin(10f, out hero);
            StagePlay.Wait(() => false, 15);
            Assert.False(goblin.IsMove());
            Assert.Equal(10f, goblin.cached_transform.position.z, 3);

            See(goblin, hero);
            Assert.True(StagePlay.Wait(() => goblin.sight.Target == hero, 30));
            Assert.True(StagePlay.Wait(() => goblin.IsMove(), 30));
            Assert.True(StagePlay.Wait(() => goblin.IsSkill(), 150));
            float z = goblin.cached_transform.position.z;
            Assert.True(z < 4f && z > 0f, "stopped at " + z);

            // After the cast the skill cools down for 3 s (90 frames): no second cast before that.
            Assert.True(StagePlay.Wait(() => !goblin.IsSkill(), 90));
            Assert.False(StagePlay.Wait(() => goblin.IsSkill(), 30));
            World.NoErrors();
        }

        // A monster given a scene's patrol instead (EnemyAI with three points, a short wait; the first is where it stands)
        // walks to each of the other points in turn and back to the first.
        [Fact]
        public void APatrollingMonsterWalksToEachWaypointInTurn()
        {
            Character hero;
            Character goblin = Goblin(10f, out hero);
            goblin.ai_controller.enabled = false;
            EnemyAI ai = goblin.gameObject.AddComponent<EnemyAI>();
            ai.sight = goblin.sight;
            ai.patrolWaitTime = 0.1f;
            ai.patrolWayPoints = new Transform[3];
            Vector3[] at = { Vector3.zero, new Vector3(4f, 0, 0), new Vector3(0, 0, 4f) };
            for (int i = 0; i < 3; i++)
            {
                ai.patrolWayPoints[i] = new GameObject("point" + i).transform;
                ai.patrolWayPoints[i].position = goblin.cached_transform.position + at[i];
            }
            var reached = new System.Collections.Generic.List<int>();
            StagePlay.Wait(() =>
            {
                for (int i = 0; i < 3; i++)
                    if (Vector3.Distance(goblin.cached_transform.position, ai.patrolWayPoints[i].position) < 0.3f && (reached.Count == 0 || reached[reached.Count - 1] != i))
                        reached.Add(i);
                return reached.Count >= 4;
            }, 900);
            Assert.Equal(new[] { 0, 1, 2, 0 }, reached);
        }

        // A skill set to hp 50% is kept until the monster's own hp falls to half.
        [Fact]
        public void ASkillHeldForLowHpWaitsUntilTheMonsterIsHurt()
        {
            Character hero;
            Character goblin = Goblin(2f, out hero);
            AISkill ai = goblin.ai_controller.GetComponent<AISkill>();
            ai.skill_infos[0].hp_percent = 0.5f;
            See(goblin, hero);
            Assert.True(StagePlay.Wait(() => goblin.sight.Target == hero, 30));
            // The hero fights back, so the goblin's hp at each cast is recorded.
            var at = new System.Collections.Generic.List<float>();
            goblin.On_Skill += (c, slot, book, combo, index) => at.Add(c.info.ability.hp_percent);
            StagePlay.Wait(() => false, 30);
            if (goblin.info.ability.hp_percent > 0.5f)
                goblin.HP_Apply(null, -(int)(goblin.info.ability.hp_max * 0.6f));
            Assert.True(StagePlay.Wait(() => at.Count > 0, 60));
            Assert.All(at, hp => Assert.True(hp <= 0.5f, "cast at hp " + hp));
        }
    }
}
