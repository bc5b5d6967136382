using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Contents.AppletControllers.A3.Components;
using Contents.Motors.Commons;
using Contents.Motors.MSU;
using Contents.Motors.Shared;
using Core.TranslationModule.Components;
using Core.UI;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Motors (second half, rest): the multiple-choice motor, probability and the vertical operations.
public class Motors3Tests
{
    public Motors3Tests()
    {
        Runtime.Reset();
    }

    private static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }

    private static object Call(object target, string method, params object[] arguments) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, arguments);

    private static T Inactive<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    private static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>The answer button prefab of the multiple-choice motor.</summary>
    private static GameObject MsuButtonPrefab()
    {
        var button = Inactive<MSUButton>("answer button");
        var go = button.gameObject;
        var animations = go.AddComponent<MSUButtonAnimations>();
        object clips = GetFieldValue(animations, "_animationClips");
        Set(clips, "_hideAnimationClip", new AnimationClip());
        Set(clips, "_correctAnimationClip", new AnimationClip());
        Set(animations, "_animationClips", clips);
        var colors = ScriptableObject.CreateInstance<ButtonColorConfiguration>();
        Set(button, "_instantiationParent", Make<RectTransform>("content", go.transform));
        Set(button, "_textField", Make<TextMeshProUGUI>("text", go.transform));
        Set(button, "_image", Make<Image>("image", go.transform));
        Set(button, "_buttonAnimations", animations);
        Set(button, "_button", go.AddComponent<Button>());
        Set(button, "_animator", go.AddComponent<Animator>());
        Set(button, "_buttonImage", go.AddComponent<Image>());
        Set(button, "_colorConfiguration", colors);
        go.SetActive(true);
        return go;
    }

    private static object GetFieldValue(object target, string field)
    {
        var type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            type = type.BaseType;
        }
        return info.GetValue(target);
    }

    /// <summary>Numbers drawn as dice (one die per face up to six) or as hands.</summary>
    private static NumberAsSprites NumberSprites()
    {
        var sprites = Make<NumberAsSprites>("number as sprites");
        var dice = Inactive<NumberAsDices>("dice");
        var die = Inactive<DiceController>("die", dice.transform);
        Set(die, "_dotsList", Enumerable.Range(0, 7).Select(i => Make<Image>("dot" + i, die.transform)).ToArray());
        Set(die, "_parentImage", die.gameObject.AddComponent<Image>());
        Set(die, "_diceRectTransform", die.GetComponent<RectTransform>());
        Set(dice, "_referenceDice", die);
        Set(dice, "_horizontalLayout", Make<HorizontalLayoutGroup>("row", dice.transform));
        Set(dice, "_verticalLayout", Make<VerticalLayoutGroup>("column", dice.transform));
        Set(dice, "parentTransform", dice.GetComponent<RectTransform>());
        Set(sprites, "_numberAsDice", dice.gameObject);
        var hands = Inactive<NumberAsHands>("hands");
        Set(hands, "_horizontalLayout", Make<HorizontalLayoutGroup>("row", hands.transform));
        var hand = Inactive<Image>("hand", hands.transform);
        Set(hands, "_referenceImage", hand);
        Set(hands, "_numberRepresentations", Enumerable.Range(0, 6).Select(n =>
        {
            var representation = new NumberRepresentation();
            Set(representation, "_numberValue", n);
            Set(representation, "_numberAsSprite", new List<Sprite> { Sprite.Create(null, new Rect(), Vector2.zero) });
            return representation;
        }).ToList());
        Set(sprites, "_numberAsHands", hands.gameObject);
        return sprites;
    }

    /// <summary>The activity screen pieces the motor locks while its buttons animate.</summary>
    private static ActivityUI LockableUI()
    {
        var ui = Inactive<ActivityUI>("activity ui");
        foreach (var button in new[] { "_audioButton", "_submitButton", "_manipulativeZoneButton", "_tutorialButton" })
            Set(ui, button, Make<UIComponent>(button));
        Set(ui, "_pauseComponent", Inactive<UIPauseComponent>("pause"));
        Set(ui, "_helpComponentPro", Inactive<UIHelpComponentPro>("help"));
        Set(ui, "_inputField", Inactive<QuavezoInputField>("input"));
        Set(ui, "_uiTransitionPanelComponent", Inactive<UITransitionPanelComponent>("transition"));
        return ui;
    }

    [Fact]
    public void MultipleChoiceMotorAsksANumberShowsItAsDiceOnTheButtonsAndChecksTheTappedOne()
    {
        var controller = Inactive<MSUController>("msu");
        typeof(MSUController).GetProperty("CurrentVariation").SetValue(controller, 735);
        Set(controller, "_activityUI", LockableUI());
        var statementObject = new GameObject("statement");
        statementObject.AddComponent<TextMeshProUGUI>();
        var translator = statementObject.AddComponent<TextTranslator>();
        statementObject.AddComponent<SoundTranslator>();
        Set(controller, "_statementTextComponent", statementObject.AddComponent<UIStatementTextComponent>());
        var dependencies = Make<MSUDependencies>("dependencies");
        var template = new GameObject("text template");
        template.AddComponent<TextMeshProUGUI>();
        var display = new GameObject("display").transform;
        Set(dependencies, "_motorController", controller);
        Set(dependencies, "_textTemplate", template);
        Set(dependencies, "_displayZone", display);
        Set(dependencies, "_numberAsSprites", NumberSprites());
        var buttonsObject = new GameObject("buttons");
        var templates = buttonsObject.AddComponent<MSUButtonTemplates>();
        Set(templates, "_answerButtonTemplate01B", MsuButtonPrefab());
        var buttons = buttonsObject.AddComponent<MSUButtonHandler>();
        object squared = new MSUButtonHandler.LayoutParent();
        var layout = new GameObject("squared layout");
        Set(squared, "_gameObject", layout);
        Set(squared, "_transform", layout.transform);
        Set(buttons, "_squaredParent", squared);
        Set(buttons, "_buttonTemplates", templates);
        Set(controller, "_buttonsHandler", buttons);
        Set(controller, "_backgroundHandler", Make<MSUBackgroundHandler>("background"));
        Set(controller, "_dependencies", dependencies);
        Set(controller, "_pauseButton", Make<Button>("pause button"));
        Set(controller, "_widgetsButton", Make<Button>("widgets button"));
        Call(controller, "InitializeScripts");
        Call(controller, "AddListeners");
        var manager = (MSUVariationsManager)GetFieldValue(controller, "_variationsManager");
        var loaded = false;
        manager.InitializeVariation(() => loaded = true);
        Assert.True(loaded);

        // Variation 735: a number from 1 to 3 written in the middle, three buttons of dice.
        void NextStatement()
        {
            Call(controller, "ResetLastStatement");
            Call(controller, "UpdateCurrentStatement");
            Call(controller, "ApplyStepsConfiguration");
            Call(controller, "GenerateVariation");
            Call(controller, "ApplyStatementText");
        }
        NextStatement();
        var shown = display.GetComponentInChildren<TextMeshProUGUI>().text;
        var asked = int.Parse(shown);
        Assert.InRange(asked, 1, 3);
        Assert.Equal("C417", translator.Id);
        Assert.Equal(new[] { TextTranslator.ValueToId(asked) }, translator.Parameters);
        var current = controller.CurrentButtons;
        Assert.Equal(3, current.Count);
        int Dots(MSUButton button) => button.InstantiationParent.GetComponentsInChildren<DiceController>()
            .Sum(d => GetFieldValue(d, "_dotsList") is Image[] dots ? dots.Count(i => i.enabled) : 0);
        Assert.Equal(3, current.Select(Dots).Distinct().Count());
        var right = current.Single(b => b.Id == controller.CorrectId);
        Assert.Equal(asked, Dots(right));

        // A wrong tap: the tapped button fails and leaves the game, the others stay.
        var wrong = current.First(b => b != right);
        wrong.GetComponent<Button>().onClick.Invoke();
        Assert.False((bool)GetFieldValue(controller, "_lastResult"));
        Assert.True(wrong.Animator.IsTriggerSet("FailHide"));
        Assert.DoesNotContain(wrong, controller.CurrentButtons);
        Assert.True(controller.UI.IsLocked);

        // Taps while the buttons animate are not taken.
        right.GetComponent<Button>().onClick.Invoke();
        Assert.False((bool)GetFieldValue(controller, "_lastResult"));

        // The right tap once the animation is over.
        controller.UI.UnLock();
        right.GetComponent<Button>().onClick.Invoke();
        Assert.True((bool)GetFieldValue(controller, "_lastResult"));
        Assert.True(right.Animator.IsTriggerSet("Correct"));

        // The next statement asks another number, now shown with hands.
        controller.UI.UnLock();
        NextStatement();
        var next = int.Parse(display.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.NotEqual(asked, next);
        Assert.Equal(new[] { TextTranslator.ValueToId(next) }, translator.Parameters);
        Assert.Equal(3, controller.CurrentButtons.Count);
        Assert.Empty(controller.CurrentButtons.SelectMany(b => b.InstantiationParent.GetComponentsInChildren<DiceController>()));
    }
}
