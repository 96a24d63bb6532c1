/*
 * Tests for effect packs fired through FXMng: delayed units, scale and offset, pooling on
 * collection, particle replays, a late-targeted follow camera, a prefab colour ramp, stop-motion
 * copies of a character's parts, and effects fired from an animation trigger. Setup starts a fresh
 * world and registers a prefab factory under a fixed path, and Warrior builds on it to add tables
 * and a character. Frames pumps engine frames until a condition holds. Every test ends with
 * World.NoErrors, so any logged error fails it.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job21_Effects
    {
        /// <summary>
        /// Resource path of the pack prefab that Setup registers and FirePack loads; the ramp test
        /// appends "_ramp" so that its prefab does not clash with this one.
        /// </summary>
        const string Path_ = "Fx/FxPacks/Test/fxPack_td";

        /// <summary>
        /// Runs at most `frames` frames and checks `done` before each, plus once after the last, so
        /// 60 frames means up to 61 checks; a condition already true returns without running a
        /// frame.
        /// </summary>
        static bool Frames(Func<bool> done, int frames = 600)
        {
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                Engine.RunFrames(1);
            }
            // This final check covers the state left by the last frame, which the loop never
            // tests.
            return done();
        }

        // A fresh world with the asset catalogue the patch leaves, and an effect pack prefab of one mesh unit.
        static void Setup(bool reusable)
        {
            string dir = World.Fresh(false);
            World.StoreCatalogue(dir);
            // A factory is registered rather than an object, so the captured `reusable` flag fixes
            // the pack's pooling for this test.
            Resources.RegisterPrefab(Path_, () =>
            {
                var unit = new GameObject("mesh");
                unit.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Custom/Fx"));
                unit.AddComponent<csFxMeshEffector>();
                var go = new GameObject("fxPack_td");
                csFxPack pack = go.AddComponent<csFxPack>();
                // Decides whether Collection pools the pack or lets it go, as
                // CollectionPoolsOnlyReusablePacks checks.
                pack.REUSABLE = reusable;
                pack.FxDuration = 1f;
                pack.FXLIST = new[] { new csFxUnit { FxUnit = unit, StartDelay = 0.1f, PositionOffset = new Vector3(0, 1, 0) } };
                return go;
            });
        }

        [Fact]
        public void PackPlaysScalesAndIsCollectedToItsPool()
        {
            Setup(true);
            // The last argument is the scale: the unit instance gets localScale (2,2,2).
            csFxPack pack = FXMng.Inst.FirePack(Path_, new Vector3(5, 0, 0), Vector3.zero, 2f);
            Assert.NotNull(pack);
            Assert.Equal(new Vector3(5, 0, 0), pack.transform.position);
            csFxUnit unit = pack.FXLIST[0];

            Engine.RunFrames(1);
            Assert.False(unit.bFired);
            Assert.True(Frames(() => unit.bFired));
            Assert.True(unit.bInstantiated);
            Transform mesh = unit.FxUnitInstantiated.transform;
            Assert.Same(pack.transform, mesh.parent);
            Assert.Equal(new Vector3(2, 2, 2), mesh.localScale);
            Assert.Equal(new Vector3(0, 2, 0), mesh.localPosition);

            // After FxDuration (1 s) the pack turns itself off and sits under an object named
            // "FXPool", its mesh unit turned off too.
            Assert.True(Frames(() => !pack.gameObject.activeSelf));
            Assert.Equal("FXPool", pack.transform.parent.name);
            Assert.False(mesh.gameObject.activeSelf);

            // Firing the same path again returns the pooled instance, detached from the pool,
            // moved and reset: bFired is false again and scale 1 gives localScale one, so the
            // earlier scale of 2 does not carry over.
            csFxPack again = FXMng.Inst.FirePack(Path_, new Vector3(0, 0, 3), Vector3.zero, 1f);
            Assert.Same(pack, again);
            Assert.True(again.gameObject.activeInHierarchy);
            Assert.Null(again.transform.parent);
            Assert.Equal(new Vector3(0, 0, 3), again.transform.position);
            Assert.False(unit.bFired);
            Assert.True(Frames(() => unit.bFired));
            Assert.True(mesh.gameObject.activeSelf);
            Assert.Equal(Vector3.one, mesh.localScale);
            World.NoErrors();
        }

        // A particle unit of a reusable pack plays its particles each time the pack is fired, also after its collection
        // stopped it and turned it off.
        [Fact]
        public void AParticleUnitPlaysAgainWhenItsPackIsFiredAgain()
        {
            World.StoreCatalogue(World.Fresh(false));
            // A path of its own, so this particle pack does not clash with Setup's mesh pack.
            const string path = "Fx/FxPacks/Test/fxPack_ps";
            Resources.RegisterPrefab(path, () =>
            {
                var unit = new GameObject("particles");
                unit.AddComponent<ParticleSystem>();
                unit.AddComponent<csFxShurikenEffector>();
                var go = new GameObject("fxPack_ps");
                csFxPack pack = go.AddComponent<csFxPack>();
                pack.REUSABLE = true;
                pack.FxDuration = 1f;
                pack.FXLIST = new[] { new csFxUnit { FxUnit = unit, StartDelay = 0.1f } };
                return go;
            });
            // The second pass fires the pack that the first pass's collection stopped and pooled;
            // the "fire " message tells which pass failed.
            for (int fire = 0; fire < 2; fire++)
            {
                csFxPack pack = FXMng.Inst.FirePack(path, Vector3.zero, Vector3.zero, 1f);
                csFxUnit unit = pack.FXLIST[0];
                Assert.True(Frames(() => unit.bFired));
                Assert.True(unit.FxUnitInstantiated.GetComponent<ParticleSystem>().isPlaying, "fire " + fire);
                Assert.True(Frames(() => !pack.gameObject.activeSelf));
            }
            World.NoErrors();
        }

        // An effect's follow camera placed with no target waits for one; given its target later, it follows it, 3 m above
        // and 3 m behind.
        [Fact]
        public void AFollowCameraGivenItsTargetLaterFollowsIt()
        {
            World.Fresh(false);
            var go = new GameObject("fx camera");
            go.AddComponent<Camera>();
            csFxCamera follow = go.AddComponent<csFxCamera>();
            // Two frames with no target cover the waiting state before the target is given.
            Engine.RunFrames(2);
            Transform target = new GameObject("target").transform;
            target.position = new Vector3(10, 0, 0);
            follow.target = target;
            Engine.RunFrames(150);
            // The expected spot is the target's (10,0,0) plus (0,3,-3), reached within 0.01 after
            // 150 frames.
            Assert.True(Vector3.Distance(new Vector3(10, 3, -3), go.transform.position) < 0.01f, go.transform.position.ToString());
            World.NoErrors();
        }

        // A mesh unit's colour ramp, held in the pack's prefab, colours the unit that the pack plays.
        [Fact]
        public void ColourRampOfThePrefabColoursTheUnit()
        {
            World.StoreCatalogue(World.Fresh(false));
            Resources.RegisterPrefab(Path_ + "_ramp", () =>
            {
                var unit = new GameObject("mesh");
                unit.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Custom/Fx"));
                unit.AddComponent<csFxMeshEffector>().ColorSetting.colorGradient.SetKeys(
                    new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.red, 1f) }, new[] { new GradientAlphaKey(1f, 0f) });
                var go = new GameObject("fxPack_td_ramp");
                go.AddComponent<csFxPack>().FXLIST = new[] { new csFxUnit { FxUnit = unit } };
                return go;
            });
            csFxUnit fired = FXMng.Inst.FirePack(Path_ + "_ramp", Vector3.zero).FXLIST[0];
            Assert.True(Frames(() => fired.bFired));
            // Extra frames after firing give the effector time to write the ramp colour into the
            // material.
            Engine.RunFrames(2);
            Material material = fired.FxUnitInstantiated.GetComponent<MeshRenderer>().material;
            // The colour property name is read from the material itself, so the check follows
            // whatever property the shader uses.
            Assert.Equal(Color.red, material.GetColor(csFxUTIL.GetColorPropertyName(material)));
            World.NoErrors();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CollectionPoolsOnlyReusablePacks(bool reusable)
        {
            Setup(reusable);
            csFxPack pack = FXMng.Inst.FirePack(Path_, Vector3.zero);
            Engine.RunFrames(2);
            // Collection is called directly instead of waiting out FxDuration.
            pack.Collection();
            Engine.RunFrames(1);
            // A collected pack that is not reusable is destroyed by the next frame, so Unity's
            // overloaded `!=` makes the reference compare equal to null.
            Assert.Equal(reusable, pack != null);
            csFxPack next = FXMng.Inst.FirePack(Path_, Vector3.zero);
            Assert.Equal(reusable, ReferenceEquals(pack, next));
            World.NoErrors();
        }

        // With the tables loaded, a warrior (creature 101) whose art at `path` is an object that `art` fills, as the engine's
        // asset holds it.
        static Character Warrior(string path, Action<GameObject> art)
        {
            // Setup(true) also registers the effect pack that the trigger test fires.
            Setup(true);
            // The tables are loaded once and then reused by later tests.
            if (!TableManager.Inst.IsOpen())
            {
                TableManager.Inst.SetupPreLoadTables();
                TableManager.Inst.Open("Table");
            }
            Resources.RegisterPrefab(path, () =>
            {
                // The object takes the last path segment as its name, so
                // "Character/Warrior/Warrior_Part10" gives "Warrior_Part10".
                var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                art(go);
                return go;
            });
            return CharacterMng.Inst.CreateCharacter(101, false, 1, 0, 1, 1, 0, false, false);
        }

        // A hit's frozen copy: one per part with a skinned mesh, placed on the part, faded out and collected back for reuse.
        [Fact]
        public void StopMotionCopiesEachPartAndIsCollected()
        {
            Character c = Warrior("Character/Warrior/Warrior_Part10", go =>
            {
                go.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Custom/Character"));
                go.AddComponent<CharacterPart>().boneNames = new string[0];
            });
            c.cached_transform.position = new Vector3(3, 0, 1);
            CharacterPart part = c.parts[CharacterParts.PART_TYPE.WEAPON_R];
            Assert.NotNull(part);

            // The stop-motion material that Entity/Common/Materials/StopMotion.mat holds.
            StopMotionEffectMng.Inst.materials[0] = new Material(Shader.Find("Custom/StopMotion"));
            StopMotionEffectMng.Inst.Fire(c, 0, 0.5f);
            StopMotionEffect[] effects = UnityEngine.Object.FindObjectsOfType<StopMotionEffect>();
            // FindObjectsOfType returns active objects only, so exactly one copy means one for the
            // single skinned part.
            StopMotionEffect effect = Assert.Single(effects);
            Assert.True(effect.gameObject.activeInHierarchy);
            Assert.Equal(part.transform.position, effect.transform.position);
            Assert.True(Frames(() => !effect.gameObject.activeSelf, 60));

            // The second Fire turns the same copy back on at once and no second copy appears,
            // showing it came from the pool.
            StopMotionEffectMng.Inst.Fire(c, 0, 0.5f);
            Assert.True(effect.gameObject.activeSelf);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<StopMotionEffect>());
            World.NoErrors();
        }

        // An animation event's effect (an FX trigger through Character.TriggerFire) on a character that runs no skill
        // charge plays at the trigger's full scale.
        [Fact]
        public void AnAnimationEventsEffectOutsideAChargeIsFullScale()
        {
            // The warrior's bone prefab holds its animator.
            Character c = Warrior("Character/Warrior/Warrior", go => go.AddComponent<Animator>());
            // The trigger string holds '+'-separated key:value pairs; scale:2 is why the unit's
            // localScale is (2,2,2) below.
            c.SendMessage("TriggerFire", "type:2+fxPath:" + Path_ + "+scale:2+duration:1+quality:3");
            csFxPack pack = World.Find<csFxPack>();
            Assert.NotNull(pack);
            csFxUnit unit = pack.FXLIST[0];
            Assert.True(Frames(() => unit.bFired));
            Assert.Equal(new Vector3(2, 2, 2), unit.FxUnitInstantiated.transform.localScale);
            World.NoErrors();
        }
    }
}
