using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Contents.AppletControllers.C44;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.GridGenerators;
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Tools;
using Core.Contents;
using Core.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// D3, the pin-board area activity: its statement generated and a right and a wrong answer checked.
public class Applets5Tests
{
    public Applets5Tests()
    {
        Runtime.Reset();
        Existing.Clear();
        Core.Others.SessionController.RebootState();
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(new Core.TranslationModule.Entities.TextTranslatorEntity[0], new Core.TranslationModule.Entities.TextTranslatorComposedEntity[0]);
    }

    // ---- helpers: a scene's objects as the scene file holds them ----

    private static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
    {
        { typeof(TMP_Text), typeof(TextMeshProUGUI) },
        { typeof(Graphic), typeof(Image) },
        { typeof(MaskableGraphic), typeof(Image) },
    };

    /// <summary>Components an object of that type carries beside it, which it reads in Awake.</summary>
    private static readonly Dictionary<Type, Type[]> With = new Dictionary<Type, Type[]>
    {
        { typeof(GPPoint), new[] { typeof(Image), typeof(BoxCollider2D) } },
        { typeof(GPVertex), new[] { typeof(Image), typeof(Contents.Tools.ProDraggable) } },
        { typeof(GPShape), new[] { typeof(CanvasGroup), typeof(PolygonCollider2D) } },
        { typeof(GPTool), new[] { typeof(Image), typeof(Contents.Tools.ProDraggable) } },
        { typeof(Core.UI.UIAutosizeComponent), new[] { typeof(TextMeshProUGUI), typeof(Core.TranslationModule.Components.TextTranslator), typeof(Core.TranslationModule.Components.SoundTranslator) } },
        { typeof(Core.UI.Components.UIStatementTextComponent), new[] { typeof(TextMeshProUGUI), typeof(Core.TranslationModule.Components.TextTranslator), typeof(Core.TranslationModule.Components.SoundTranslator), typeof(Animator) } },
    };

    /// <summary>The scene's one-of-a-kind objects: every reference of their type is to the same one.</summary>
    private static readonly Type[] Shared =
    {
        typeof(GPGeoplaController), typeof(GPGridController), typeof(GPShapeGeneratorPro), typeof(Contents.Widgets.Geopla.Others.GPDeselectableZone),
        typeof(ActivityUI), typeof(Applet), typeof(Contents.Tools.SmartDraggAnimationController),
    };

    /// <summary>Parts of other screens, left unset.</summary>
    private static readonly Type[] Skip = { typeof(Applet), typeof(NumericKeyBoard), typeof(GPVector2) };

    /// <summary>Objects of the scene: a reference of their type goes to them.</summary>
    private static readonly List<Component> Existing = new List<Component>();

    private static T Build<T>(int depth = 3) where T : Component => (T)BuildOf(typeof(T), null, depth);

    private static Component BuildOf(Type type, Transform parent, int depth, bool template = false)
    {
        var go = new GameObject(type.Name, typeof(RectTransform));
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        foreach (var extra in With.Where(w => w.Key.IsAssignableFrom(type)).SelectMany(w => w.Value))
            if (go.GetComponent(extra) == null) go.AddComponent(extra);
        var component = go.AddComponent(type);
        if (!template && Shared.Any(t => t.IsAssignableFrom(type))) Existing.Add(component);
        Fill(component, go.transform, depth);
        // A template stays inactive, as prefabs do: its copies wake up.
        go.SetActive(!template);
        return component;
    }

    /// <summary>Sets a component's unset serialized references: to an object of the scene of that type, else to a new one.</summary>
    private static void Fill(object target, Transform parent, int depth)
    {
        for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                var value = field.GetValue(target);
                // The references of a serializable class are set too.
                if (value != null && field.FieldType.IsClass && field.FieldType.IsDefined(typeof(SerializableAttribute)) && !(value is UnityEngine.Object) && !(value is Array) && !(value is string) && !field.FieldType.IsGenericType)
                    Fill(value, parent, depth);
                // So are those of a serializable struct of the game.
                if (value != null && field.FieldType.IsValueType && field.FieldType.Assembly == typeof(Applet).Assembly && field.FieldType.IsDefined(typeof(SerializableAttribute)))
                {
                    Fill(value, parent, depth);
                    field.SetValue(target, value);
                }
                if (value is UnityEngine.Object obj ? obj != null : value != null && !(value is Array a && a.Length == 0)) continue;
                var fieldType = field.FieldType;
                if (fieldType == typeof(GameObject))
                {
                    var child = new GameObject(field.Name, typeof(RectTransform));
                    child.transform.SetParent(parent, false);
                    field.SetValue(target, child);
                }
                else if (fieldType == typeof(Transform) || fieldType == typeof(RectTransform))
                {
                    var child = new GameObject(field.Name, typeof(RectTransform));
                    child.transform.SetParent(parent, false);
                    field.SetValue(target, child.transform);
                }
                else if (Existing.FirstOrDefault(e => fieldType.IsInstanceOfType(e) && e != target) is Component existing)
                {
                    field.SetValue(target, existing);
                }
                else if (typeof(Component).IsAssignableFrom(fieldType) && !Skip.Any(t => t.IsAssignableFrom(fieldType)) && depth > 0)
                {
                    var concrete = Concrete.TryGetValue(fieldType, out var c) ? c : fieldType;
                    var template = field.Name.Contains("emplate") || field.Name.Contains("refab");
                    if (!concrete.IsAbstract) field.SetValue(target, BuildOf(concrete, parent, depth - 1, template));
                }
                else if (fieldType.IsArray && typeof(Component).IsAssignableFrom(fieldType.GetElementType()) && !fieldType.GetElementType().IsAbstract && depth > 0)
                {
                    var array = Array.CreateInstance(fieldType.GetElementType(), 1);
                    array.SetValue(BuildOf(fieldType.GetElementType(), parent, depth - 1), 0);
                    field.SetValue(target, array);
                }
                else if (fieldType.IsArray && value == null)
                {
                    field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                }
                else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(target, Activator.CreateInstance(fieldType));
                }
            }
        }
    }

    private static FieldInfo FieldOf(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null) return field;
        }
        throw new MissingFieldException(name);
    }

    private static void Set(object target, string name, object value) => FieldOf(target.GetType(), name).SetValue(target, value);

    private static T Get<T>(object target, string name) => (T)FieldOf(target.GetType(), name).GetValue(target);

    private static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

    /// <summary>The statement range of each pack and the steps and helps of a statement, as the applet's scene sets them.</summary>
    private static void Scene(Applet applet, int steps, int helps, params (int min, int max)[] packs)
    {
        var packType = typeof(Applet).GetNestedType("Pack", BindingFlags.NonPublic);
        var array = Array.CreateInstance(packType, packs.Length);
        for (int i = 0; i < packs.Length; i++)
        {
            object pack = Activator.CreateInstance(packType);
            Set(pack, "_minStatement", packs[i].min);
            Set(pack, "_maxStatement", packs[i].max);
            array.SetValue(pack, i);
        }
        Set(applet, "_packs", array);
        object parameters = Get<object>(applet, "_nonHyperstepsAppletParameters");
        Set(parameters, "_maxSteps", steps);
        Set(parameters, "_maxHelps", helps);
        Set(applet, "_nonHyperstepsAppletParameters", parameters);
    }

    /// <summary>The geoplane widget: a board laid out by its grid generators, the shape templates and its tools.</summary>
    private static GPGeoplaController Geoplane()
    {
        var geopla = new GameObject("geopla", typeof(RectTransform));
        geopla.SetActive(false);
        var controller = geopla.AddComponent<GPGeoplaController>();
        Existing.Add(controller);
        var p = geopla.transform;
        var grid = (GPGridController)BuildOf(typeof(GPGridController), p, 3);
        var max = new GameObject("max").transform;
        max.position = new Vector3(6, 6, 0);
        Set(grid, "_gridBounds", new[] { new GameObject("min").transform, max });
        Set(controller, "_gridController", grid);
        // The generators' panel is closed in an activity: SetGrid lays out the board.
        // Its selector panel is closed when the tools lock.
        var panel = new GameObject("generators panel", typeof(RectTransform));
        panel.transform.SetParent(p);
        var generators = new GPGridGenerator[] { (GPGridGenerator)BuildOf(typeof(GPOrtogonalGridGenerator), panel.transform, 0, true) };
        Set(controller, "_gridGenerators", generators);
        var generator = (GPShapeGeneratorPro)BuildOf(typeof(GPShapeGeneratorPro), p, 4);
        var vertex = (GPVertex)BuildOf(typeof(GPVertex), null, 2, true);
        Set(generator, "_vertexTemplate", new[] { vertex, vertex });
        Set(controller, "_shapeGenerator", generator);
        foreach (var (field, type) in new[] { ("_colorsTool", typeof(GPColorsTool)), ("_shapeInstantiatorTool", typeof(GPShapeInstantiatorsTool)), ("_gpPinTool", typeof(GPPinTool)),
            ("_gpShapeRemoverTool", typeof(GPShapeRemoverTool)), ("_distanceVisualizerTool", typeof(GPDistanceVisualizerTool)), ("_gridGeneratorsTool", typeof(GPGridGeneratorsTool)), ("_symmetryTool", typeof(GPSymmetryTool)) })
            Set(controller, field, BuildOf(type, p, 4));
        // The colour buckets, in the order of their colours.
        var colors = Get<GPColorsTool>(controller, "_colorsTool");
        Set(colors, "_colors", new[] { Color.red, Color.yellow, Color.green, Color.blue, Color.white }.Select((color, i) =>
        {
            var bucket = (GPColoringTool)BuildOf(typeof(GPColoringTool), colors.transform, 1);
            bucket.MaterialAndColor = new GPColorsTool.MaterialAndColor { Color = color };
            bucket.BucketColor = (GPColorsTool.BucketColors)i;
            return bucket;
        }).ToArray());
        // The pin tray holds three pins.
        var pinTool = Get<GPPinTool>(controller, "_gpPinTool");
        Set(pinTool, "_gpPins", Enumerable.Range(0, 3).Select(i => (GPPin)BuildOf(typeof(GPPin), Get<Transform>(pinTool, "_gpPinsParent"), 2)).ToArray());
        Set(controller.GetType().GetField("_gridGeneratorsTool", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller), "_gridGeneratorSelectors", generators);
        Fill(controller, p, 2);
        geopla.SetActive(true);
        return controller;
    }

    /// <summary>The activity screen; its own start (manipulative zone, tutorial) is not played.</summary>
    private static ActivityUI Screen()
    {
        var ui = Build<ActivityUI>(3);
        ui.enabled = false;
        // The character's expressions after an answer play between these two points.
        var inputs = Get<object>(ui, "_expressionsInputs");
        Set(inputs, "_positionsRange", new[] { new GameObject("from").transform, new GameObject("to").transform });
        ui.GetUIComponent<Core.UI.Components.UICharacterExpressionsComponent>().Inputs = inputs;
        var help = ui.GetUIComponent<Core.UI.Components.UIHelpComponentPro>();
        var character = new GameObject("help character");
        character.SetActive(false);
        character.AddComponent<Core.UI.Others.HelpCharacterAnimationController>();
        Set(help, "_characterAnimators", new[] { character.AddComponent<Animator>() });
        help.Inputs = Get<object>(ui, "_helpProInputs");
        // The sounds of a right and a wrong answer.
        var audios = new GameObject("audios");
        audios.SetActive(false);
        Set(audios.AddComponent<AppletAudiosWrapper>(), "_correctClips", new[] { new AudioClip(), new AudioClip() });
        Set(audios.GetComponent<AppletAudiosWrapper>(), "_errorClips", new[] { new AudioClip() });
        audios.SetActive(true);
        return ui;
    }

    private static bool LastResult(Applet applet) => (bool)typeof(Applet).GetProperty("LastResult", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(applet);
    /// <summary>An applet of the geoplane on its activity screen, as its scene holds it.</summary>
    private static T GeoplaneApplet<T>(GPGeoplaController geopla, string field) where T : Applet
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        go.SetActive(false);
        var applet = go.AddComponent<T>();
        Existing.Add(applet);
        Set(applet, field, geopla);
        Set(applet, "_activityUI", Screen());
        return applet;
    }

    [Fact]
    public void D3BiggerOfTheTwoPolygonsIsRightAndTheSmallerWrong()
    {
        var geopla = Geoplane();
        var d3 = GeoplaneApplet<Contents.AppletControllers.D3.D3Controller>(geopla, "_geopla");
        // One statement: two random polygons, the bigger to pick.
        Set(d3, "_statements", new[] { new Contents.AppletControllers.D3.D3Controller.Statement
        {
            statementType = Contents.AppletControllers.D3.D3Controller.StatementType.TwoPolygons,
            variationType = Contents.AppletControllers.D3.D3Controller.VariationType.NoConvexe,
        } });
        Fill(d3, d3.transform, 3);
        // The grid overlay's button icons, one per mode.
        Set(Get<GPGridVisualizerTool>(d3, "_gridVisualiser"), "_stateIcons", new[] { new Sprite(), new Sprite(), new Sprite() });
        Scene(d3, 2, 2, (0, 0));
        d3.gameObject.SetActive(true);
        Runtime.RunFrames(2);

        Assert.Equal("S1796", d3.UI.GetUIComponent<Core.UI.Components.UIStatementTextComponent>().Translator.Id);
        Assert.Equal(2, geopla.Shapes.Count);
        var small = geopla.Shapes.OrderBy(s => s.CalculateAreaOfShape()).First();
        var big = geopla.Shapes.Single(s => s != small);
        Assert.True(big.CalculateAreaOfShape() > small.CalculateAreaOfShape());

        // Wrong: the smaller one picked.
        small.Select();
        Runtime.RunFrames(1);
        d3.OnSubmitButtonClick();
        Assert.False(LastResult(d3));

        // Right: the bigger one.
        small.Deselect();
        big.Select();
        Runtime.RunFrames(1);
        d3.OnSubmitButtonClick();
        Assert.True(LastResult(d3));
    }
}
