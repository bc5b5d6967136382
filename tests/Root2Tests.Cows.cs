/*
 * Drives the A20 cows and corrals controller through one wrong drag, one right drag and the
 * left-over question. Every scene object the controller reads is built here and written into its
 * fields by name before the controller is activated. After that the test acts only through pointer
 * callbacks, the submit button and screen.Submit. After each answer it checks the statement id,
 * the step counter, the UI lock and the progress bar.
 */
using System.Linq;
using Contents.Tools;
using Core.Contents;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The cows and corrals activity on the same activity screen.
public partial class Root2Tests
{
    [Fact]
    public void A20_checks_the_cows_dragged_into_the_corral_then_asks_the_cows_left_over()
    {
        Keyboard();
        var screen = ActivityScreen();
        new GameObject("sound").AddComponent<SoundManager>();
        var a20 = OnScreen<A20_controller>(screen);
        Pack(a20, 0, 0, 0);
        // Structs builds an array of the named nested type from name/value pairs, and GetValue(0)
        // takes its single element. With one step and one help per hyperstep, the wrong drop below
        // is expected to leave a second try on step 1.
        Set(a20, "_hyperstepsAppletParameters", Structs(typeof(Applet), "HyperstepsAppletParameters",
            new object[] { "_maxSteps", new[] { 1, 1 }, "_maxHelps", new[] { 1, 1 } }).GetValue(0));
        var herd = new GameObject("cows q1").transform;
        var cows = Enumerable.Range(0, 3).Select(i =>
        {
            var cow = new GameObject("cow " + i, typeof(RectTransform));
            cow.transform.SetParent(herd);
            cow.transform.position = new Vector3(10 * i, -20, 0);
            cow.AddComponent<ProDraggable>();
            return cow.AddComponent<A20.Cow>();
        }).ToArray();
        var corralObject = new GameObject("corral", typeof(RectTransform));
        // Kept inactive while its components are added, so Unity defers the Corral's Awake and
        // OnEnable until the sign text and the seven inner places are set. It is switched on only
        // after a20 itself is active.
        corralObject.SetActive(false);
        corralObject.AddComponent<Image>();
        var corral = corralObject.AddComponent<A20.Corral>();
        Set(corral, "_signText", Make<TextMeshProUGUI>("sign", corralObject.transform));
        // Inner places sit at (i, 1, 0). The first, (0, 1, 0), is where the first cow dropped into
        // the corral ends up.
        Set(corral, "_innerPositions", Enumerable.Range(0, 7).Select(i => { var t = new GameObject("place " + i).transform; t.position = new Vector3(i, 1, 0); return t; }).ToArray());
        var goals = Enumerable.Range(0, 3).Select(i => { var t = new GameObject("goal " + i).transform; t.position = new Vector3(i, 0, 0); return t; }).ToArray();
        var counter = Make<TextMeshProUGUI>("counter", new GameObject("counter panel", typeof(RectTransform)).transform);
        var total = Make<TextMeshProUGUI>("total", new GameObject("total panel", typeof(RectTransform)).transform);
        var panelQ2 = new GameObject("panel q2");
        new GameObject("panel q2 text").transform.SetParent(panelQ2.transform);
        // 3 active cows and 1 active corral that takes 2 cows, so once the corral is full 3 - 2 =
        // 1 cow is left over, which is the answer typed at the end.
        Set(a20, "_statements", Structs(typeof(A20_controller), "Statement", new object[] { "_activeCows", 3, "_activeCorrals", 1, "_vaquesCorrals", 2 }));
        Set(a20, "_cows", cows);
        Set(a20, "_corrals", new[] { corral });
        Set(a20, "_boxesGoals", goals);
        Set(a20, "_soundEfects", new[] { new AudioClip() });
        Set(a20, "_vaquesQ1", herd);
        Set(a20, "_vaquesQ2", new GameObject("cows q2").transform);
        Set(a20, "_counterHelp2", counter);
        Set(a20, "_totalCows", total);
        Set(a20, "_panelQ2", panelQ2);
        Set(a20, "_handClickAnimationHelp2", new GameObject("hand click"));
        Set(a20, "_animationCowDragDrop", new GameObject("hand drag"));
        Set(a20, "_goalSize", 1f);
        a20.gameObject.SetActive(true);
        corralObject.SetActive(true);
        Runtime.RunFrames(1);

        // 3 cows, one corral of 2.
        Assert.Equal("S90", screen.Statement);
        Assert.Equal("3", total.text);
        Assert.True(cows.All(c => c.gameObject.activeSelf));

        // Drag presses the cow's ProDraggable, moves the cow onto the first box goal and releases
        // it, so the controller sees a release at goals[0].
        void Drag(int cow)
        {
            var draggable = cows[cow].GetComponent<ProDraggable>();
            draggable.OnPointerDown(new PointerEventData(null));
            cows[cow].transform.position = goals[0].position;
            draggable.OnPointerUp(new PointerEventData(null));
        }
        // One cow is not a full corral of 2.
        Drag(0);
        // The cow released at the box goal was moved onto the corral's first inner place.
        Assert.Equal(new Vector3(0, 1, 0), cows[0].transform.position);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 4f));
        Assert.Equal(1, a20.CurrentStep);

        // Two cows fill it; then the question is how many are left over.
        Drag(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();
        // The second statement appears first, and only then does the UI unlock for typing the
        // left-over count.
        Assert.True(Runtime.RunUntil(() => screen.Statement == "S91", 2f));
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 4f));
        screen.Submit("1");
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));
    }
}
