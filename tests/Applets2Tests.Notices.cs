using Contents.AppletControllers.TELDAFEN;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using Xunit;

// The notices of TELDAFEN (A35): its checks post them through the scene's notifications container.
public partial class Applets2Tests
{
    [Fact]
    public void A35WrongFase0SumIsToldByANoticeOnTopOfTheContainer()
    {
        var screen = new Screen("S126", "S323", "S1289");
        Core.TranslationModule.Dictionaries.TextTranslationDictionary.TextTranslations["S1289"] =
            new Core.TranslationModule.Entities.TextTranslatorEntity { id = "S1289", engTraduction = "Check the result" };
        var keyboard = Keyboard();
        // Pack 0 with one fase-0 attempt: the child writes a sum of their own first.
        var (controller, _) = A35(screen, 1);

        // The container and its notice prefab: a translated text and the animator that drops it.
        var container = Make<global::TELDAFEN.NotificationsContainerController>("notifications");
        var prefab = new GameObject("notice", typeof(RectTransform));
        prefab.SetActive(false);
        prefab.AddComponent<TextMeshProUGUI>();
        prefab.AddComponent<TextTranslator>();
        prefab.AddComponent<SoundTranslator>();
        var notice = prefab.AddComponent<NotificationMessageController>();
        Set(notice, "_translator", prefab.AddComponent<SoundTextTranslator>());
        Set(notice, "_animator", prefab.AddComponent<Animator>());
        prefab.SetActive(true);
        Set(container, "_notificationPrefab", prefab);
        Make<TextMeshProUGUI>("older notice", container.transform);
        controller.gameObject.SetActive(true);
        Runtime.RunFrames(2);
        Assert.True(Runtime.RunUntil(() => controller.IsReady, 10f));

        // 3 + 4 = 8 written and submitted: the notice of a wrong result comes first in the container.
        Type(keyboard, "348");
        Assert.True(Runtime.RunUntil(() => !screen.UI.SubmitButton.IsLocked, 10f));
        screen.UI.SubmitButton.OnPointerClick(null);
        Runtime.RunFrames(1);
        Assert.Equal(2, container.transform.childCount);
        var shown = container.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        Assert.Equal("Check the result", shown.text);
        Assert.True(controller.IsFase0);
    }

    [Fact]
    public void A35RepeatedFase0SubtractionIsToldAndWipedForAnotherTry()
    {
        var screen = new Screen("S127", "S1294");
        var keyboard = Keyboard();
        // Pack 0 as subtractions, with one fase-0 attempt.
        var (controller, input) = A35(screen, 1);
        ((A35Controller.PackInfo[])Get(controller, "_packsInfo"))[0]._operationType = A35Controller.OperationType.Subtraction;
        var container = Make<global::TELDAFEN.NotificationsContainerController>("notifications");
        var prefab = new GameObject("notice", typeof(RectTransform));
        prefab.SetActive(false);
        prefab.AddComponent<TextMeshProUGUI>();
        prefab.AddComponent<TextTranslator>();
        prefab.AddComponent<SoundTranslator>();
        var notice = prefab.AddComponent<NotificationMessageController>();
        Set(notice, "_translator", prefab.AddComponent<SoundTextTranslator>());
        Set(notice, "_animator", prefab.AddComponent<Animator>());
        prefab.SetActive(true);
        Set(container, "_notificationPrefab", prefab);
        controller.gameObject.SetActive(true);
        Runtime.RunFrames(2);
        Assert.True(Runtime.RunUntil(() => controller.IsReady, 10f));
        // 5 - 3 was the starting operation of an earlier statement.
        ((System.Collections.Generic.List<float[]>)Get(controller, "_usedF0Operations")).Add(new float[] { 5, 3 });

        // 5 - 3 = 2 written again: only the notice of a repeated operation, the fields are wiped
        // and, the attempt used, they open again.
        Type(keyboard, "532");
        Assert.True(Runtime.RunUntil(() => !screen.UI.SubmitButton.IsLocked, 10f));
        screen.UI.SubmitButton.OnPointerClick(null);
        Runtime.RunFrames(1);
        Assert.Equal(1, container.transform.childCount);
        Assert.Equal("S1294", container.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Runtime.RunSeconds(3.5f);
        Assert.All(input.Inputs.Values, box => Assert.Equal("", box.Text));
        Assert.False(input.Inputs[InputCase.InputId.op1].InputField.IsLocked);
        Assert.True(controller.IsFase0);
    }
}
