/*
 * Tests a set of game components inside a running test scene: object pooling, cinematic sequences
 * and the cinematic director, sprite lookup by category, vertical arithmetic helpers, the
 * chronometer, polygon generators, session and scene flow, character blinking, unit conversions
 * and two activity controllers. Each test builds its GameObjects in code, writes their private
 * serialized fields by name through Set and reads them through Get, then advances simulated time
 * with Runtime.RunFrames or Runtime.RunUntil before asserting. Non-public types and methods are
 * reached through reflection. Some tests change static state such as event listeners, the fetched
 * flag or Time.timeScale, and put it back in finally blocks or at the end of the test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CategorizedSprite;
using CategorizedSprite.Categories;
using Cinematic.Director;
using Cinematic.Director.Events;
using Core.EventManager;
using ObjectPoolerNamespace;
using Utils;
using Utils.PolygonGenerators;
using UnityEngine;
using Xunit;

public partial class RootTests : SceneTest
{
    /// <summary>
    /// xUnit creates a new instance of the class for every test, so this constructor calls
    /// Runtime.Reset once before each test.
    /// </summary>
    public RootTests()
    {
        Runtime.Reset();
    }

    [Fact]
    public void Object_pooler_hands_out_and_takes_back_objects()
    {
        var prefab = new GameObject("Bubble");
        // The pool list is written before any frame runs, so the pooler sees it on its first
        // frame.
        var pooler = new GameObject("Pooler").AddComponent<ObjectPoolerTool>();
        var pool = new ObjectPoolerTool.Pool { _tag = "Red", _prefab = prefab, _size = 2 };
        Set(pooler, "_pools", new List<ObjectPoolerTool.Pool> { pool });
        // One frame lets the pooler fill the pool with _size copies of the prefab, all inactive,
        // as the next two asserts check.
        Runtime.RunFrames(1);

        Assert.Equal(2, pool._objectPool.Count);
        Assert.All(pool._objectPool, o => Assert.False(o.activeSelf));

        // Spawning takes one object out of the pool, activates it and places it at the given
        // position.
        var first = pooler.SpownFromPool("Red", new Vector3(1, 2, 0), Quaternion.identity, false);
        Assert.True(first.activeSelf);
        Assert.Equal(new Vector3(1, 2, 0), first.transform.position);
        // One of the two objects has been handed out, so one is left in the pool.
        Assert.Single(pool._objectPool);

        // Despawn deactivates the object and puts it back, bringing the count back to 2.
        pooler.Despawn("Red", first);
        Assert.False(first.activeSelf);
        Assert.Equal(2, pool._objectPool.Count);
        // A tag with no pool gives null rather than throwing.
        Assert.Null(pooler.SpownFromPool("Green", Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void Cinematic_sequence_plays_its_phases_with_music_and_objects_then_asks_for_the_next_sequence()
    {
        // The SoundManager is created first because the music assertions look for the clip among
        // its AudioSource components.
        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        var launcher = new GameObject("Director").AddComponent<CinematicEventLauncher>();
        var music = new CinematicMusicController(null);
        var theme = new AudioClip { name = "theme", length = 10f };
        var shown = new GameObject("Shown");

        // The first phase starts the theme, activates Shown, waits one second, then moves on to
        // the next phase.
        var first = new CinematicPhase();
        Set(first, "_backgroundMusic", true);
        Set(first, "_backgroundMusicToPlay", theme);
        var toActivate = new CinematicPhase.GameObjectList { shown };
        Set(first, "_gameObjectsToActivate", toActivate);
        Set(first, "_postWaitTimeInSeconds", 1f);
        Set(first, "_event", CinematicEventLauncher.OnFinishEventType.NextPhase);

        // The second phase fades the music out over half a second and ends by raising the
        // next-sequence event.
        var second = new CinematicPhase();
        Set(second, "_stopsBackgroundMusic", CinematicPhase.YesNo.Yes_FadeOut);
        Set(second, "_backgroundMusicFadeOutTime", 0.5f);
        Set(second, "_event", CinematicEventLauncher.OnFinishEventType.NextSequence);

        // Every list the test did not set is given an empty one, so neither phase carries a null
        // list. The activate list already given to the first phase is kept.
        foreach (var phase in new[] { first, second })
        {
            foreach (var list in new[] { "_gameObjectsToActivate", "_gameObjectsToDeactivate" })
                if (Get(phase, list) == null) Set(phase, list, new CinematicPhase.GameObjectList());
            Set(phase, "_characters", new CinematicPhase.CharacterAndLayerList());
        }

        var sequence = new CinematicSequence();
        Set(sequence, "_phases", new CinematicSequence.CinematicPhaseList { first, second });
        Set(sequence, "_objectsToActivateDuringThisSequence", new CinematicSequence.GameObjectList());
        Set(sequence, "_objectsToDeactivateAtThisSequenceStart", new CinematicSequence.GameObjectList());

        bool sequenceEnded = false;
        // The listener records that NextSequenceEvent was raised. It is removed in the finally
        // block because EventManager is static, and a leftover listener would outlive this test.
        EventManager.EventDelegate<NextSequenceEvent> onEnd = e => sequenceEnded = true;
        EventManager.AddListener(onEnd);
        try
        {
            // Setup must come before Play. After Setup, Shown is inactive even though the first
            // phase will turn it on later.
            sequence.Setup(launcher, music, launcher, 0);
            Assert.False(shown.activeSelf);

            sequence.Play();
            Runtime.RunFrames(1);
            // After one frame the sequence is in its first phase: Shown is active and the theme
            // plays on one of the SoundManager's sources.
            Assert.Equal(0, sequence.CurrentPhaseIndex);
            Assert.True(shown.activeSelf);
            Assert.Contains(sound.GetComponents<AudioSource>(), s => s.clip == theme && s.isPlaying);

            // The first phase's one-second wait ends well within the three-second limit, and the
            // sequence moves to index 1.
            Assert.True(Runtime.RunUntil(() => sequence.CurrentPhaseIndex == 1, 3f));
            // Shown is inactive again once the first phase is over.
            Assert.False(shown.activeSelf);

            // Ending the second phase raises NextSequenceEvent, which sets sequenceEnded.
            Assert.True(Runtime.RunUntil(() => sequenceEnded, 3f));
            // The second phase fades the music out over half a second, then stops it.
            Assert.True(Runtime.RunUntil(() => !sound.GetComponents<AudioSource>().Any(s => s.clip == theme && s.isPlaying), 1f));
        }
        finally
        {
            // Runs even when an assert fails, so the static event list never keeps this test's
            // delegate.
            EventManager.RemoveListener(onEnd);
        }
    }

    [Fact]
    public void Categorized_sprite_library_finds_sprites_by_category_and_criteria()
    {
        // Local helper that builds a sprite carrying the given category objects.
        CategorizedSprite.CategorizedSprite Tagged(params SpriteCategory[] categories)
        {
            var sprite = new CategorizedSprite.CategorizedSprite();
            sprite.Categories.AddRange(categories);
            return sprite;
        }

        var apple = Tagged(new FruitSpriteCategory(), new ColorSpriteCategory());
        var pear = Tagged(new FruitSpriteCategory());
        var car = Tagged(new VehicleSpriteCategory());
        var library = ScriptableObject.CreateInstance<CategorizedSpriteLibrary>();
        Set(library, "_categorizedSprites", new List<CategorizedSprite.CategorizedSprite> { apple, pear, car });

        // Lookup matches by category type. Only apple and pear carry a fruit category, and they
        // come back in library order.
        Assert.Equal(new[] { apple, pear }, library.GetSpritesByCategory<FruitSpriteCategory>());
        // Asking for the base SpriteCategory matches every sprite, since each category derives
        // from it.
        Assert.Equal(new[] { apple, pear, car }, library.GetSpritesByCategory<SpriteCategory>());
        // A category no sprite carries gives an empty result, not null.
        Assert.Empty(library.GetSpritesByCategory<AnimalSpriteCategory>());

        // A search criteria is a delegate that copies the sprites it accepts from input into
        // result. This one keeps those that also carry a colour category.
        var coloured = new SpriteSearchCriteria((input, result) =>
            result.AddRange(input.FindAll(x => x.Categories.Exists(c => c is ColorSpriteCategory))));
        // The criteria narrows the fruit matches: of apple and pear, only apple has a colour
        // category.
        Assert.Equal(new[] { apple }, library.GetSpritesByCategory<FruitSpriteCategory>(coloured));
    }

    [Fact]
    public void Categorized_sprite_gives_its_sprite_to_every_caller_of_a_load()
    {
        var sprite = new CategorizedSprite.CategorizedSprite();
        // The sprite's target asset is set by key before any load starts.
        Set(sprite, "_targetSprite", new UnityEngine.AddressableAssets.AssetReference("apple"));
        var loaded = new List<Sprite>();
        // Two loads are started before the frame that completes the asset, and a third starts
        // afterwards. All three callbacks must receive a non-null sprite.
        sprite.LoadAsync(loaded.Add);
        sprite.LoadAsync(loaded.Add);
        Runtime.RunFrames(1);
        sprite.LoadAsync(loaded.Add);
        Assert.Equal(3, loaded.Count(s => s != null));
    }

    [Fact]
    public void Vertical_operations_find_the_carries_and_borrows_digit_by_digit()
    {
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        // The helper type is found by name in the assembly that holds SoundManager, because it is
        // not public and cannot be named in code.
        var utils = typeof(SoundManager).Assembly.GetType("OperacionsVerticals.Utils");
        // Call invokes the first static non-public method with the given name and the same number
        // of parameters as arguments passed.
        object Call(string name, params object[] args) => utils.GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
            .First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(null, args);

        // Operation codes the assertions compare against, one per operation type.
        int suma = 0, resta = 1, restaPortant = 2, sumaPortant = 3;
        // 58 + 7: the units give 8 + 7 = 15, a carry, so the addition becomes a carrying addition.
        Assert.Equal(sumaPortant, Call("GetOperationType", new[] { "58", "7" }, suma));
        // 52 + 7: 2 + 7 = 9 needs no carry, so it stays a plain addition.
        Assert.Equal(suma, Call("GetOperationType", new[] { "52", "7" }, suma));
        // Decimals are checked digit by digit too: 5 + 7 = 12 in the tenths carries.
        Assert.Equal(sumaPortant, Call("GetOperationType", new[] { "1.5", "2.7" }, suma));
        // 150 + 50: the units give 0 + 0, but the tens give 5 + 5 = 10, so a carry beyond the
        // units digit still counts.
        Assert.Equal(sumaPortant, Call("GetOperationType", new[] { "150", "50" }, suma));
        // 58 − 7: 8 ≥ 7 needs no borrow, so it stays a plain subtraction.
        Assert.Equal(resta, Call("GetOperationType", new[] { "58", "7" }, resta));
        // 52 − 7: 2 < 7 forces a borrow, giving a subtraction with borrowing.
        Assert.Equal(restaPortant, Call("GetOperationType", new[] { "52", "7" }, resta));

        // IsRestaPortant has two out parameters. Reflection writes their values back into slots 1
        // and 2 of the args array, which is why the array is kept and read after the call.
        var args = new object[] { new[] { "100", "1" }, null, null };
        // 100 − 1: the units give 0 < 1, a borrow. The tens then need 0 minus the borrowed 1, a
        // second borrow, so the flag array is {true, true}.
        Assert.True((bool)Call("IsRestaPortant", args));
        Assert.Equal(new[] { true, true }, (bool[])args[1]);
        Assert.False((bool)args[2]);

        // For 3 − 5, where the second number is larger, the flag at index 2 comes back true, while
        // 100 − 1 left it false.
        args = new object[] { new[] { "3", "5" }, null, null };
        Assert.True((bool)Call("IsRestaPortant", args));
        Assert.True((bool)args[2]);
    }

    [Fact]
    public void Chronometer_fills_over_its_time_stops_while_paused_and_times_out()
    {
        // The chronometer is given a fill image, an arrow pivot and an animator before it runs.
        // The fill image's fillAmount is what the test watches.
        var chronometer = new GameObject("Chronometer").AddComponent<Chronometer>();
        var fill = new GameObject("Fill").AddComponent<UnityEngine.UI.Image>();
        Set(chronometer, "_fillImage", fill);
        Set(chronometer, "_arrowPivot", new GameObject("Arrow", typeof(RectTransform)).GetComponent<RectTransform>());
        Set(chronometer, "_chronometerAnimator", chronometer.gameObject.AddComponent<Animator>());
        int timeOuts = 0;
        // Counts every time-out so the test can check that exactly one fires.
        chronometer.OnTimeOutEvent += () => timeOuts++;

        // With a two-second timer, the fill passes one half after about a second of simulated
        // time.
        chronometer.PlayTimer(2f);
        Runtime.RunUntil(() => fill.fillAmount >= 0.5f, 5f);
        chronometer.PauseTimer();
        // One frame after pausing lets any pending update settle before the paused value is
        // recorded.
        Runtime.RunFrames(1);
        float pausedFill = fill.fillAmount;
        // A further 120 frames leave the fill unchanged and fire no time-out.
        Runtime.RunFrames(120);
        Assert.Equal(pausedFill, fill.fillAmount);
        Assert.Equal(0, timeOuts);

        // Passing false resumes the timer. About half of the time is left, so the time-out arrives
        // within the 1.5-second limit.
        chronometer.PauseTimer(false);
        Assert.True(Runtime.RunUntil(() => timeOuts == 1, 1.5f));
        // The timer then winds back to empty by itself.
        Assert.True(Runtime.RunUntil(() => fill.fillAmount <= 0.05f, 1.5f));
    }

    [Fact]
    public void Polygon_generators_place_rectangles_and_right_triangles_on_the_grid_points()
    {
        // Builds a columns × rows grid of points 10 units apart, indexed [x][y]. For example,
        // Grid(4, 4) spans 0 to 30 on both axes.
        Vector2[][] Grid(int columns, int rows)
        {
            var grid = new Vector2[columns][];
            for (int x = 0; x < columns; x++)
            {
                grid[x] = new Vector2[rows];
                for (int y = 0; y < rows; y++) grid[x][y] = new Vector2(10 * x, 10 * y);
            }
            return grid;
        }
        // Checks for a right angle at vertex i by taking the edges to the previous and next
        // vertices, wrapping at the ends, and testing that their dot product is about zero. For
        // example, (0,10) − (0,0) and (10,0) − (0,0) give 0.
        bool RightAngleAt(Vector2[] p, int i)
        {
            var a = p[(i + p.Length - 1) % p.Length] - p[i];
            var b = p[(i + 1) % p.Length] - p[i];
            return Mathf.Approximately(Vector2.Dot(a, b), 0f);
        }

        IPolygonGenerator rectangle = new RectangleGenerator();
        IPolygonGenerator triangle = new TriangleRectangleGenerator();
        // Twenty runs, so that different random picks by the generators are all checked against
        // the same rules.
        for (int run = 0; run < 20; run++)
        {
            var grid = Grid(4, 4);
            var r = rectangle.Generate(grid);
            Assert.Equal(4, r.Length);
            // Every corner of the rectangle is one of the grid points.
            Assert.All(r, v => Assert.Contains(v, grid.SelectMany(c => c)));
            Assert.True(Enumerable.Range(0, 4).All(i => RightAngleAt(r, i)));
            // Adjacent sides differ in length, so the rectangle is never a square.
            Assert.NotEqual(Vector2.Distance(r[0], r[1]), Vector2.Distance(r[1], r[2]));

            // On a 3 × 2 grid the triangle has exactly one right angle.
            var t = triangle.Generate(Grid(3, 2));
            Assert.Equal(3, t.Length);
            Assert.Single(Enumerable.Range(0, 3), i => RightAngleAt(t, i));
        }
        // A 2 × 2 grid allows only one rectangle, a square, and Generate throws on it.
        Assert.ThrowsAny<System.Exception>(() => rectangle.Generate(Grid(2, 2)));
    }

    [Fact]
    public void Polygon_generators_give_the_asked_shape_on_narrow_grids()
    {
        // Same grid as in the previous test, built with LINQ.
        Vector2[][] Grid(int columns, int rows) => Enumerable.Range(0, columns)
            .Select(x => Enumerable.Range(0, rows).Select(y => new Vector2(10 * x, 10 * y)).ToArray()).ToArray();
        // Counts distinct side lengths, rounded to two decimals so float noise does not split
        // equal sides. For example, sides 10, 10 and 14.14 give 2.
        int DifferentSides(Vector2[] p) =>
            Enumerable.Range(0, 3).Select(i => System.Math.Round(Vector2.Distance(p[i], p[(i + 1) % 3]), 2)).Distinct().Count();

        // Thirty runs cover the generators' random choices on grids only a few points wide.
        for (int run = 0; run < 30; run++)
        {
            // The octagon keeps all eight vertices on both an odd and an even number of rows.
            Assert.Equal(8, new OctagonGenerator().Generate(Grid(3, 5)).Length);
            Assert.Equal(8, new OctagonGenerator().Generate(Grid(3, 6)).Length);
            Assert.Equal(2, DifferentSides(new TriangleIsoscelesGenerator().Generate(Grid(6, 3))));
            Assert.Equal(2, DifferentSides(new TriangleIsoscelesGenerator().Generate(Grid(4, 6))));
            var obtuse = new TriangleObtusangleGenerator().Generate(Grid(2, 4));
            // The triangle is obtuse when at some vertex the two edges leaving it have a negative
            // dot product, that is, an angle over 90°.
            Assert.Contains(Enumerable.Range(0, 3), i => Vector2.Dot(obtuse[(i + 1) % 3] - obtuse[i], obtuse[(i + 2) % 3] - obtuse[i]) < 0);
            // A scalene triangle has three different side lengths.
            Assert.Equal(3, DifferentSides(new TriangleScalaneGenerator().Generate(Grid(3, 3))));
        }
    }

    [Fact]
    public void Testing_session_restarts_its_activity_and_the_activity_manager_returns_to_the_scene_it_came_from()
    {
        // The session sits under a container object, so destroying the container later removes the
        // session with it.
        var container = new GameObject("TestingSessionContainer");
        var session = new GameObject("TestingSession").AddComponent<TestingSession>();
        session.transform.SetParent(container.transform);
        // One frame lets the session register itself as TestingSession.Instance.
        Runtime.RunFrames(1);
        Assert.Same(session, TestingSession.Instance);

        // Restarting right after starting reloads the same activity scene and keeps pack 2.
        session.StartActivity("A11", 2);
        session.RestartActivity();
        Assert.True(Runtime.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "A11", 3f));
        Assert.Equal(2, session.ActivityPack);

        // The quit button of the activity closes the session and marks the return from it.
        ActivityManagerController._fromActivity = false;
        new GameObject("Quit").AddComponent<TestingQuit>().BackToTesterScene();
        Runtime.RunFrames(1);
        // Compared with == because Unity's overloaded equality reports a destroyed object as null,
        // while Assert.Null would still see a live C# reference.
        Assert.True(container == null);
        Assert.True(ActivityManagerController._fromActivity);

        // The manager returns to LastScene, so it is set to a known scene name.
        ActivityManagerController.LastScene = "Home";
        var managerObject = new GameObject("ActivityManager");
        // The object is made inactive before the component is added, so the component's Awake does
        // not run and only GoLogin is exercised.
        managerObject.SetActive(false);
        managerObject.AddComponent<ActivityManagerController>().GoLogin();
        // The active scene is already Home with no frame run, and the from-activity flag has been
        // cleared.
        Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(ActivityManagerController._fromActivity);
        // LastScene is static, so it is cleared to keep it out of later tests.
        ActivityManagerController.LastScene = string.Empty;
    }

    [Fact]
    public void Cinematic_director_reads_the_offline_texts_plays_a_dialog_then_the_next_sequence_stops_while_paused_and_ends_on_its_scene()
    {
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();

        // Builds a phase with empty object and character lists. The dialog flag is on only when an
        // id is given, and each phase ends by asking for the next sequence.
        CinematicPhase Phase(float postWait, string dialog)
        {
            var phase = new CinematicPhase();
            Set(phase, "_gameObjectsToActivate", new CinematicPhase.GameObjectList());
            Set(phase, "_gameObjectsToDeactivate", new CinematicPhase.GameObjectList());
            Set(phase, "_characters", new CinematicPhase.CharacterAndLayerList());
            Set(phase, "_postWaitTimeInSeconds", postWait);
            Set(phase, "_dialog", dialog != null);
            Set(phase, "_dialogIdToPlay", dialog);
            Set(phase, "_event", CinematicEventLauncher.OnFinishEventType.NextSequence);
            return phase;
        }
        // Builds a one-phase sequence that activates the given objects while it plays.
        CinematicSequence Sequence(CinematicPhase phase, params GameObject[] shownDuringIt)
        {
            var sequence = new CinematicSequence();
            Set(sequence, "_phases", new CinematicSequence.CinematicPhaseList { phase });
            var shown = new CinematicSequence.GameObjectList();
            foreach (var go in shownDuringIt) shown.Add(go);
            Set(sequence, "_objectsToActivateDuringThisSequence", shown);
            Set(sequence, "_objectsToDeactivateAtThisSequenceStart", new CinematicSequence.GameObjectList());
            return sequence;
        }

        // Texts not fetched yet: the texts service can't be reached, so the director starts on
        // their offline copies.
        var isFetched = typeof(Core.TranslationModule.TranslationsAPIHandler).GetField("_isFetched", BindingFlags.Static | BindingFlags.NonPublic);
        // Cleared inside the try block's reach and set back to true in finally, because the flag
        // is static.
        isFetched.SetValue(null, false);
        try
        {
            // The director's fields are written after AddComponent but before any frame runs.
            var director = new GameObject("Director").AddComponent<CinematicDirector>();
            string said = null;
            // Every text the director's translator shows is recorded in said.
            director.GetComponent<Core.TranslationModule.Components.TextTranslator>().OnTextIsUpdated += text => said = text;
            var first = Sequence(Phase(0f, "S4632"));
            var scenery = new GameObject("Scenery");
            // The second sequence waits one second and turns on Scenery while it plays.
            var second = Sequence(Phase(1f, null), scenery);
            Set(director, "_sequences", new CinematicDirector.CinematicSequenceList { first, second });
            // After the last sequence the director loads Home.
            Set(director, "_sceneOnFinish", "Home");
            Set(director, "_showDebugSequenceAndPhaseText", false);

            // The first sequence says its dialog, then hands over to the second one.
            Assert.True(Runtime.RunUntil(() => said == "Help", 2f));
            // Scenery turning on shows that the second sequence has started.
            Assert.True(Runtime.RunUntil(() => scenery.activeSelf, 2f));

            // Pausing sets the time scale to 0, so 200 frames pass without the one-second wait
            // ending or Home loading.
            director.Pause();
            Assert.Equal(0f, Time.timeScale);
            Runtime.RunFrames(200);
            Assert.NotEqual("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            // Play sets the time scale back to 1. The wait then ends and Home loads.
            director.Play();
            Assert.True(Runtime.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Home", 2f));
            Assert.Equal(1f, Time.timeScale);
        }
        finally
        {
            // Restores both statics even if an assert failed.
            isFetched.SetValue(null, true);
            Time.timeScale = 1;
        }
    }

    [Fact]
    public void Characters_blinking_on_their_own_keep_their_own_pace()
    {
        // Builds a character with a single face and auto-blink on. It returns the face's
        // closed-eyes object, which starts inactive. A range whose two ends are equal fixes the
        // time between blinks.
        GameObject ClosedEyes(float secondsBetweenBlinks)
        {
            var character = new GameObject("Character").AddComponent<Cinematic.CharacterDirector>();
            var faces = character.gameObject.AddComponent<Cinematic.CharacterFaceDirector>();
            var face = new GameObject("Face").AddComponent<Cinematic.CharacterFace>();
            var closed = new GameObject("Closed");
            closed.SetActive(false);
            Set(face, "_faceGameObject", face.gameObject);
            Set(face, "_eyesOpenGameObject", new GameObject("Open"));
            Set(face, "_eyesClosedGameObject", closed);
            Set(faces, "_characterFaces", new List<Cinematic.CharacterFace> { face });
            Set(character, "_characterFaceDirector", faces);
            Set(character, "_isAutoBlinkEnabled", true);
            Set(character, "_timeBetweenBlinksRange", new MyBox.RangedFloat(secondsBetweenBlinks, secondsBetweenBlinks));
            return closed;
        }

        // A quick blinker's blinks don't put off a slower one's.
        ClosedEyes(1f);
        var slow = ClosedEyes(2f);
        // The slow character must still close its eyes within four seconds.
        Assert.True(Runtime.RunUntil(() => slow.activeSelf, 4f));
    }

    [Fact]
    public void Unit_conversions_turn_lengths_masses_capacities_and_surfaces_into_other_units()
    {
        // 125 cm ÷ 100 = 1.25 m.
        Assert.Equal(1.25f, ConversionController.ConvertLongitudeTo(125, LongitudeUnits.cm, LongitudeUnits.m));
        // 2 passes give 1.5 m, so one pass is 0.75 m here.
        Assert.Equal(1.5f, ConversionController.ConvertLongitudeTo(2, LongitudeUnits.passes, LongitudeUnits.m));
        // 2.5 kg × 1000 = 2500 g.
        Assert.Equal(2500f, ConversionController.ConvertMassTo(2.5f, MassUnits.kg, MassUnits.g));
        // 35 cl ÷ 100 = 0.35 l.
        Assert.Equal(0.35f, ConversionController.ConvertVolumeTo(35, CapacityUnits.cl, CapacityUnits.l));
        // 3 m² × 10,000 = 30,000 cm².
        Assert.Equal(30000f, ConversionController.ConvertSurfaceTo(3, SurfaceUnits.m2, SurfaceUnits.cm2));
        // Without a target unit the quantity is left as it is.
        Assert.Equal(7f, ConversionController.ConvertMassTo(7, MassUnits.kg, MassUnits.none));
    }

    [Fact]
    public void Number_line_activity_generates_jump_statements_whose_solution_follows_the_pack_direction()
    {
        var activity = new GameObject("A39").AddComponent<A39Controller>();
        var type = typeof(A39Controller);
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        // PackInfo and Statement are private nested types, so they are reached and created through
        // reflection.
        var packType = type.GetNestedType("PackInfo", BindingFlags.NonPublic);
        var statementType = type.GetNestedType("Statement", BindingFlags.NonPublic);
        var pack = System.Activator.CreateInstance(packType);
        packType.GetField("_packType", flags).SetValue(pack, 1);
        packType.GetField("_range", flags).SetValue(pack, new Vector2Int(10, 99));
        packType.GetField("_jumpType", flags).SetValue(pack, 1);
        // The packs array must have PackInfo's exact element type, hence Array.CreateInstance
        // rather than object[].
        var packs = System.Array.CreateInstance(packType, 1);
        packs.SetValue(pack, 0);
        Set(activity, "_packInfos", packs);

        for (int run = 0; run < 20; run++)
        {
            // A fresh one-slot statements array each run, so every run generates a new statement.
            Set(activity, "_statements", System.Array.CreateInstance(statementType, 1));
            // GenerateRandomStatement fills the statement. SetStatementValues then copies it into
            // the activity's working fields, which is why it runs second.
            type.GetMethod("GenerateRandomStatement", flags).Invoke(activity, null);
            type.GetMethod("SetStatementValues", flags).Invoke(activity, null);

            // A subtraction pack takes the smaller number away from the larger, hop by hop.
            var statement = ((System.Array)Get(activity, "_statements")).GetValue(0);
            int start = (int)statementType.GetProperty("StartNumber").GetValue(statement);
            int solution = (int)statementType.GetProperty("Solution").GetValue(statement);
            var jumps = ((System.Array)statementType.GetProperty("Jumps").GetValue(statement)).Cast<object>().ToList();
            var jumpType = jumps[0].GetType();
            // Every jump goes in the subtraction direction.
            Assert.All(jumps, j => Assert.Equal(Contents.Widgets.NumericLine.NumericLineController.Operator.Substraction, jumpType.GetProperty("Direction").GetValue(j)));
            // The solution is the start minus the sum of the jumps. For example, start 50 with
            // jumps of 10 and 5 gives 35.
            Assert.Equal(start - jumps.Sum(j => (int)jumpType.GetProperty("Value").GetValue(j)), solution);
            // The result never goes below zero or above the starting number.
            Assert.InRange(solution, 0, start);
            // After SetStatementValues, _operationResult holds the solution and _currentOperand is
            // 1.
            Assert.Equal(solution, (int)Get(activity, "_operationResult"));
            Assert.Equal(1, (int)Get(activity, "_currentOperand"));
        }
    }

    [Fact]
    public void Sorting_activity_swaps_a_dropped_panel_into_place_and_accepts_only_the_right_order()
    {
        var activity = new GameObject("B1").AddComponent<B1Controller>();
        var screen = new GameObject("activity screen").AddComponent<Core.UI.ActivityUI>();
        // The activity screen is disabled, so only the controller's own logic runs.
        screen.enabled = false;
        Set(activity, "_activityUI", screen);
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        // Invokes a non-public instance method of the activity by name.
        object Call(string name, params object[] args) => typeof(B1Controller).GetMethod(name, flags).Invoke(activity, args);

        var panels = new UnityEngine.UI.Image[4];
        var numbers = new GameObject[4];
        var slots = new Vector3[4];
        // Four draggable panels, four number objects and four slots placed 100 units apart on x.
        for (int i = 0; i < 4; i++)
        {
            panels[i] = new GameObject("panel " + i).AddComponent<UnityEngine.UI.Image>();
            panels[i].gameObject.AddComponent<Contents.Tools.ProDraggable>();
            numbers[i] = new GameObject("number " + i);
            slots[i] = new Vector3(100 * i, 0, 0);
        }
        var statementType = typeof(B1Controller).GetNestedType("Statement", BindingFlags.NonPublic);
        var statements = System.Array.CreateInstance(statementType, 1);
        var statement = System.Activator.CreateInstance(statementType);
        // Four empty sprite slots, one per panel.
        statementType.GetField("_panelSprites").SetValue(statement, new Sprite[4]);
        statements.SetValue(statement, 0);
        Set(activity, "_statements", statements);
        Set(activity, "_panels", panels);
        Set(activity, "_numberPanels", numbers);
        Set(activity, "_initialPanelPositions", slots);

        // The first two pictures start swapped.
        var sorting = new[] { panels[1].gameObject, panels[0].gameObject, panels[2].gameObject, panels[3].gameObject };
        // Each object in the sorting stands in its slot, so position and order match.
        for (int i = 0; i < 4; i++) sorting[i].transform.position = slots[i];
        Set(activity, "_actualSorting", sorting);
        // Panels 1 and 0 are out of order, so the result is rejected.
        Assert.False((bool)Call("IsResultOk"));

        // The pupil drags the picture in the first slot onto the second one.
        Call("OnPanelPointerDown", panels[1].gameObject);
        // Picking up a panel hides every number.
        Assert.All(numbers, n => Assert.False(n.activeSelf));
        // The panel is dropped one unit off slot 1, near it but not exactly on it.
        panels[1].transform.position = slots[1] + new Vector3(1, 0, 0);
        // Releasing the panel snaps it into slot 1 and moves panel 0, which was there, to the slot
        // it left, then shows the numbers again.
        Call("OnPanelPointerUp", panels[1].gameObject);

        Assert.All(numbers, n => Assert.True(n.activeSelf));
        Assert.Equal(slots[0], panels[0].transform.position);
        Assert.Equal(slots[1], panels[1].transform.position);
        // After the swap the panels stand in order, so the result is accepted.
        Assert.True((bool)Call("IsResultOk"));
    }
}
