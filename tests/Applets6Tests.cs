using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Contents;
using Core.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using Contents.AppletControllers.Fair;

// Fair F1: the shapes puzzle; a pack's grid is filled by dragging its pieces onto free cells.
public class Applets6Tests : IDisposable
{
    public Applets6Tests()
    {
        Runtime.Reset();
        Existing.Clear();
        Core.Others.SessionController.RebootState();
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(new Core.TranslationModule.Entities.TextTranslatorEntity[0], new Core.TranslationModule.Entities.TextTranslatorComposedEntity[0]);
    }

    // An open fair session makes every later applet start on the fair's pack.
    public void Dispose() => Core.Game.Fair.FairSession.IsFairSessionActive = false;

    // ---- helpers: a scene's objects as the scene file holds them (as in Applets3Tests) ----

    private static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
    {
        { typeof(TMP_Text), typeof(TextMeshProUGUI) },
        { typeof(Graphic), typeof(Image) },
        { typeof(MaskableGraphic), typeof(Image) },
    };

    /// <summary>Components an object of that type carries beside it, which it reads in Awake.</summary>
    private static readonly Dictionary<Type, Type[]> With = new Dictionary<Type, Type[]>
    {
        { typeof(Core.UI.UIAutosizeComponent), new[] { typeof(TextMeshProUGUI), typeof(Core.TranslationModule.Components.TextTranslator), typeof(Core.TranslationModule.Components.SoundTranslator) } },
        { typeof(Core.UI.Components.UIStatementTextComponent), new[] { typeof(TextMeshProUGUI), typeof(Core.TranslationModule.Components.TextTranslator), typeof(Core.TranslationModule.Components.SoundTranslator), typeof(Animator) } },
    };

    /// <summary>The scene's one-of-a-kind objects: every reference of their type is to the same one.</summary>
    private static readonly Type[] Shared = { typeof(ActivityUI), typeof(Applet), typeof(Contents.Tools.SmartDraggAnimationController) };

    /// <summary>Parts of other screens, left unset.</summary>
    private static readonly Type[] Skip = { typeof(Applet), typeof(NumericKeyBoard) };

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

    /// <summary>A piece of one cell, at a place of the board; fixed pieces are given with the puzzle.</summary>
    private static FairGeometryPiece Piece(Transform board, Vector3 place, bool fixedPiece)
    {
        var go = new GameObject("piece", typeof(RectTransform));
        go.SetActive(false);
        go.transform.SetParent(board, false);
        go.transform.localPosition = place;
        var cell = new GameObject("cell", typeof(RectTransform), typeof(Image));
        cell.transform.SetParent(go.transform, false);
        var piece = go.AddComponent<FairGeometryPiece>();
        Set(piece, "_draggable", go.GetComponent<Contents.Tools.ProDraggable>() ?? go.AddComponent<Contents.Tools.ProDraggable>());
        Set(piece, "_pieceTransform", go.transform);
        Set(piece, "_childPieces", new[] { cell.transform });
        Set(piece, "_childPiecesImages", new[] { cell.GetComponent<Image>() });
        Set(piece, "_staticPiece", fixedPiece);
        go.SetActive(true);
        return piece;
    }

    /// <summary>The player drags a piece to a place of the board and lets it go.</summary>
    private static void Drop(FairGeometryPiece piece, Vector3 place)
    {
        piece.OnPointerDown(null);
        piece.transform.localPosition = place;
        piece.OnPointerUp(null);
    }

    [Fact]
    public void FairShapesPuzzleIsSolvedOnlyWhenEveryCellIsFilled()
    {
        new GameObject("sound").AddComponent<SoundManager>();
        Core.Game.Fair.FairSession.UpdateFairSessionAttributes(1, new List<int> { 1 }, 'G');
        Core.Game.Fair.FairSession.IsFairSessionActive = true;
        // Pack 0: a row of three cells, the first covered by a fixed piece; two pieces to place.
        var go = new GameObject("F1", typeof(RectTransform));
        go.SetActive(false);
        var f1 = go.AddComponent<F1Controller>();
        Existing.Add(f1);
        var board = new GameObject("board", typeof(RectTransform));
        board.transform.SetParent(go.transform, false);
        var grid = Enumerable.Range(0, 3).Select(i =>
        {
            var cell = new GameObject("grid " + i, typeof(RectTransform)).transform;
            cell.SetParent(board.transform, false);
            cell.localPosition = new Vector3(i, 0, 0);
            return cell;
        }).ToArray();
        var pieces = new[] { Piece(board.transform, Vector3.zero, true), Piece(board.transform, new Vector3(0, -3, 0), false), Piece(board.transform, new Vector3(1, -3, 0), false) };
        var packType = typeof(F1Controller).GetNestedType("GeometryPack", BindingFlags.NonPublic);
        var pack = Activator.CreateInstance(packType);
        Set(pack, "panel", board);
        Set(pack, "grid", grid);
        Set(pack, "pieces", pieces);
        var packs = Array.CreateInstance(packType, 1);
        packs.SetValue(pack, 0);
        Set(f1, "_geometryPacks", packs);
        Set(f1, "_pieceColors", new[] { Color.red, Color.blue, Color.green });
        Set(f1, "_activityUI", Screen());
        Fill(f1, go.transform, 3);
        Scene(f1, 1, 1, (0, 0));
        go.SetActive(true);
        Runtime.RunFrames(2);

        // The statement: the pack's board shown, no moves of a par of two, the fixed piece grey.
        var movements = Get<TextMeshProUGUI>(f1, "_movementsText");
        Assert.True(board.activeSelf);
        Assert.Equal("0/2", movements.text);
        Assert.Equal(Color.grey, Get<Image[]>(pieces[0], "_childPiecesImages")[0].color);
        var effect = Get<GameObject>(f1, "_completionEffect");

        // Wrong: onto the fixed piece's cell; the piece goes home and no move counts.
        Drop(pieces[1], Vector3.zero);
        Assert.Equal(new Vector3(0, -3, 0), pieces[1].transform.localPosition);
        Assert.Equal("0/2", movements.text);

        // One piece placed: a cell still empty, not solved.
        Drop(pieces[1], new Vector3(1.1f, 0.1f, 0));
        Assert.Equal(new Vector3(1, 0, 0), pieces[1].transform.localPosition);
        Assert.Equal("1/2", movements.text);
        Assert.False(LastResult(f1));
        Assert.False(effect.activeSelf);

        // Right: the last cell filled in par.
        Drop(pieces[2], new Vector3(2, 0, 0));
        Assert.Equal("2/2", movements.text);
        Assert.True(LastResult(f1));
        Assert.True(effect.activeSelf);
    }
}
