/*
 * Plays a series of activity controllers the way a pupil would and checks what they show. Each
 * test builds the objects a scene would hold and writes them into the controller's private
 * serialized fields by name. It then activates the controller and advances the runtime frame by
 * frame or by simulated seconds, asserting on texts, colours, sprites and the progress bar.
 * Structs, Pack and OnScreen configure a controller, and Tile, Translator, Input, Key and Box
 * build the parts it drives. VerticalOperations assembles the vertical operations gadget, which
 * two tests use. Most tests follow one order: a wrong answer, then EndExpression to reach the help
 * step or the next statement, then a right answer that fills the bar.
 */
using System.Linq;
using System.Reflection;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The activity controllers at the root of src/ played on an activity screen as their scenes hold them.
public partial class Root2Tests : SceneTest
{
    public Root2Tests()
    {
        // xUnit creates a new instance for every test, so resetting the runtime and the session
        // here gives each test a clean start, free of objects, coroutines or session state from
        // the test before.
        Runtime.Reset();
        Core.Others.SessionController.RebootState();
        // English is selected before the texts are loaded, so the engTraduction value of each
        // entity is the one the translators read.
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        // Registers a translation for every id the controllers announce or receive, each rendered
        // as "text " followed by its id. A statement id or T id used below that is missing from
        // this list has no release text.
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(
            new[] { "S12", "S13", "S59", "S103", "S106", "S324", "S801", "S673", "S3980", "S56", "T1", "T2", "T3" }
                .Select(id => new Core.TranslationModule.Entities.TextTranslatorEntity { id = id, engTraduction = "text " + id }).ToArray(), null);
    }

    /// <summary>An array of a controller's private serialized struct, each entry's fields set by name.</summary>
    private static System.Array Structs(System.Type owner, string typeName, params object[][] fieldsAndValues)
    {
        // Looks for the nested type on the controller first, public or not. If the controller does
        // not declare it, falls back to the non-public nested types of Applet, where structs such
        // as Pack and HyperstepsAppletParameters are declared. If neither has it, type is null and
        // CreateInstance below throws.
        var type = owner.GetNestedType(typeName, BindingFlags.NonPublic | BindingFlags.Public) ?? typeof(Applet).GetNestedType(typeName, BindingFlags.NonPublic);
        // The array is created with the struct as its element type, not object, so it can be
        // written into a field of that exact array type.
        var array = System.Array.CreateInstance(type, fieldsAndValues.Length);
        for (int i = 0; i < fieldsAndValues.Length; i++)
        {
            // The default instance is held as object, so each field write below lands on the same
            // boxed value before SetValue stores it in the array.
            object entry = System.Activator.CreateInstance(type);
            // Each inner array alternates field name and value, so f steps by two. For example, {
            // "_Num1", 7, "_Num2", 3 } makes two Set calls on one entry. An inner array of odd
            // length would read past its end.
            for (int f = 0; f < fieldsAndValues[i].Length; f += 2)
                Set(entry, (string)fieldsAndValues[i][f], fieldsAndValues[i][f + 1]);
            array.SetValue(entry, i);
        }
        return array;
    }

    /// <summary>The pack the applet plays (its first and last statement) and the steps of each statement.</summary>
    private static void Pack(Applet applet, int min, int max, int steps)
    {
        // A single pack spanning statements min to max. Pack(x, 0, 1, …) plays two statements, and
        // Pack(x, 0, 0, …) plays one.
        Set(applet, "_packs", Structs(typeof(Applet), "Pack", new object[] { "_minStatement", min, "_maxStatement", max }));
        // The non-hypersteps parameters are read, changed and written back as a whole, so only
        // _maxSteps differs from what the applet already held.
        object parameters = Get(applet, "_nonHyperstepsAppletParameters");
        Set(parameters, "_maxSteps", steps);
        Set(applet, "_nonHyperstepsAppletParameters", parameters);
    }

    /// <summary>An applet of type T on an inactive object, wired to the screen; Start runs when it is activated.</summary>
    private static T OnScreen<T>(Screen screen) where T : Applet
    {
        // The object is made inactive before the component is added. Unity does not run Awake or
        // Start on an inactive object, so every field can be set first, and activating it later
        // starts the applet with its wiring in place.
        var owner = new GameObject(typeof(T).Name);
        owner.SetActive(false);
        var applet = owner.AddComponent<T>();
        // _activityUI is the link between the applet and the screen whose statement, bar, submit
        // button and locks the tests inspect.
        Set(applet, "_activityUI", screen.UI);
        return applet;
    }

    /// <summary>A tile as the tomato activities have them: a picture under a holder, with its label and button.</summary>
    private static GameObject Tile(string name)
    {
        // The picture sits under a holder, as in the scenes. The holder itself is not returned;
        // callers work with the tile, whose children are the label and the button.
        var holder = new GameObject(name + " holder", typeof(RectTransform));
        var tile = Make<Image>(name, holder.transform).gameObject;
        tile.AddComponent<Animator>();
        Make<TextMeshProUGUI>("label", tile.transform);
        Make<Button>("button", tile.transform);
        return tile;
    }

    /// <summary>
    /// Only active tiles are read, and their labels are sorted, so the comparison does not depend
    /// on which tile received which number.
    /// </summary>
    private static string[] Labels(GameObject[] tiles) =>
        tiles.Where(t => t.activeSelf).Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text).OrderBy(s => s).ToArray();

    /// <summary>
    /// A label object with a TextMeshProUGUI and the TextTranslator that writes into it; translated
    /// text is later read back through AttachedText.
    /// </summary>
    private static TextTranslator Translator(string name)
    {
        var label = new GameObject(name, typeof(RectTransform));
        label.AddComponent<TextMeshProUGUI>();
        return label.AddComponent<TextTranslator>();
    }

    private static QuavezoInputField Input(string name)
    {
        var input = new GameObject(name, typeof(RectTransform));
        // The object stays inactive while _attachedText is set, so the field's own Awake runs, on
        // reactivation, with its text component already assigned.
        input.SetActive(false);
        var field = input.AddComponent<QuavezoInputField>();
        Set(field, "_attachedText", Make<TextMeshProUGUI>(name + " text", input.transform));
        input.SetActive(true);
        return field;
    }

    [Fact]
    public void A10_asks_the_two_questions_of_a_problem_in_turn_and_checks_each_typed_number()
    {
        var screen = ActivityScreen();
        var a10 = OnScreen<A10Controller>(screen);
        Pack(a10, 0, 0, 0);
        // Structs returns an array, and GetValue(0) takes its one struct out to assign it as a
        // single value. Both step and help arrays hold two zeros, one per question.
        Set(a10, "_hyperstepsAppletParameters", Structs(typeof(Applet), "HyperstepsAppletParameters",
            new object[] { "_maxSteps", new[] { 0, 0 }, "_maxHelps", new[] { 0, 0 } }).GetValue(0));
        var question = Translator("question");
        var picture = Make<Image>("picture");
        var questionSpace = new GameObject("questions");
        var input = Input("answer");
        var background = Make<Image>("answer background");
        // The voice object carries the text translator together with the two sound translator
        // components the controller's _soundTextTranslator can reach.
        var voice = Translator("voice").gameObject;
        voice.AddComponent<SoundTranslator>();
        voice.AddComponent<SoundTextTranslator>();
        Set(a10, "_enunciatTextBoxPreguntes", question);
        Set(a10, "_imatgeEnunciatEspai", picture);
        Set(a10, "_preguntesRespostesTextEspai", questionSpace);
        Set(a10, "_preguntesRespostesImatgeEspai", Make<Image>("question picture"));
        Set(a10, "_inputResult", input);
        // T1 is the problem text shown over the picture. The two questions come from the statement
        // below.
        Set(a10, "_enunciatGeneral", "T1");
        Set(a10, "_soundTextTranslator", voice.GetComponent<SoundTextTranslator>());
        Set(a10, "_inputBackground", background);
        Set(a10, "_statements", Structs(typeof(A10Controller), "statement",
            new object[] { "_enunciatPrimerStatement", "T2", "_enunciatSegonStatement", "T3", "_numeroPrimerStatement", 4, "_numeroSegonStatement", 9 }));
        a10.gameObject.SetActive(true);
        // One frame lets Start run after activation, so the statement is already on screen when
        // checked.
        Runtime.RunFrames(1);

        // The problem is told over its picture, then the first question replaces it.
        Assert.Equal("T1", screen.Statement);
        Assert.True(picture.gameObject.activeSelf);
        // Waits up to seven simulated seconds for the question area to appear and the UI to
        // unlock, which is when typing is allowed.
        Assert.True(Runtime.RunUntil(() => questionSpace.activeSelf && !screen.UI.IsLocked, 7f));
        Assert.False(picture.gameObject.activeSelf);
        Assert.Equal("Text T2", question.AttachedText.text);

        // A wrong number on the last try turns red, then the right one is shown in green.
        input.AttachedText.text = "5";
        // Pressing submit with null pointer data reaches the same handler a tap would.
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.red, background.color);
        // 5 is wrong for a question whose answer is 4, so the box turns red. Within three seconds
        // the controller writes 4 itself and turns the background green.
        Assert.True(Runtime.RunUntil(() => background.color == Color.green, 3f));
        Assert.Equal("4", input.AttachedText.text);
        Assert.True(Runtime.RunUntil(() => background.color == Color.white, 3f));
        // A question answered only after being shown its result adds nothing to the bar.
        Assert.Equal(0f, screen.Bar.TotalProgress);

        // The second question follows and its right answer fills the bar.
        screen.EndExpression();
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 1f));
        Assert.Equal("Text T3", question.AttachedText.text);
        input.AttachedText.text = "9";
        screen.UI.SubmitButton.OnPointerClick(null);
        // The right answer turns green at once, before the bar fills on the frames that follow.
        Assert.Equal(Color.green, background.color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 3f));
    }

    [Fact]
    public void A11_counts_the_tapped_tomatoes_checks_the_typed_result_and_helps_in_the_order_of_the_statement()
    {
        var screen = ActivityScreen();
        var a11 = OnScreen<A11Controller>(screen);
        // Pack with one step per statement: step 0 is the plain question and step 1 the help
        // asserted below.
        Pack(a11, 0, 0, 1);
        // Four tiles for a three-number statement. The tiles start hidden, so any tile the
        // controller leaves unused stays hidden, as tiles[3] does below.
        var tiles = Enumerable.Range(0, 4).Select(i => Tile("tomato " + i)).ToArray();
        foreach (var tile in tiles) tile.SetActive(false);
        // Three help quotes, each with three animated text parts. The third part of the first
        // quote holds the running count checked below.
        var quotes = Enumerable.Range(0, 3).Select(i =>
        {
            var quote = new GameObject("quote " + i, typeof(RectTransform));
            for (int c = 0; c < 3; c++) Make<TextMeshProUGUI>("part " + c, quote.transform).gameObject.AddComponent<Animator>();
            quote.SetActive(false);
            return quote;
        }).ToArray();
        // The feedback image is placed first among the input field's children, where it lies
        // behind the typed text.
        var feedback = Make<Image>("feedback", screen.UI.InputField.transform);
        feedback.transform.SetAsFirstSibling();
        var arrow = new GameObject("arrow");
        // The green sprite is kept so the help step can be checked for marking a tomato with it.
        var green = new Sprite();
        Set(a11, "_tomatoes", tiles);
        Set(a11, "_helpQuotes", quotes);
        Set(a11, "_arrowAnimation", arrow);
        Set(a11, "_inputFieldImage", feedback);
        Set(a11, "_tomatoeRed", new Sprite());
        Set(a11, "_tomatoeGreen", green);
        Set(a11, "_statement", Structs(typeof(A11Controller), "statement",
            new object[] { "_statementText", "T1", "_numText", new[] { "2", "2", "3" }, "_result", "7" }));
        a11.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        Assert.Equal("T1", screen.Statement);
        Assert.Equal(new[] { "2", "2", "3" }, Labels(tiles));
        Assert.False(tiles[3].activeSelf);

        // The side box counts each tapped number; a second tap on a tomato takes it back.
        int two = System.Array.FindIndex(tiles, t => t.GetComponentInChildren<TextMeshProUGUI>().text == "2");
        a11.SelectNumber(two);
        // Selects the other tile labelled 2. After two taps the count reads 2, and tapping the
        // first tile again brings it back to 1.
        a11.SelectNumber(tiles.Select((t, i) => i).First(i => i != two && tiles[i].GetComponentInChildren<TextMeshProUGUI>().text == "2"));
        Assert.Equal("2", quotes[0].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text);
        a11.SelectNumber(two);
        Assert.Equal("1", quotes[0].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text);
        Assert.False(quotes[1].activeSelf);

        // A wrong sum turns the box red and lets go of the tomatoes.
        screen.Submit("6");
        Assert.Equal(Color.red, feedback.color);
        // After a wrong sum, each of the three used tiles is back to white, deselected.
        Assert.All(tiles.Take(3), t => Assert.Equal(Color.white, t.GetComponent<Image>().color));
        Assert.True(Runtime.RunUntil(() => feedback.color == Color.white, 2f));

        // The help step marks the first tomato of the statement's order and points the arrow at it.
        screen.EndExpression();
        Assert.Equal(1, a11.CurrentStep);
        Assert.True(arrow.activeSelf);
        // The first tomato found with a 2 is the one marked with the green sprite, matching the
        // first number of the statement.
        Assert.Same(green, tiles[two].GetComponent<Image>().sprite);

        screen.Submit("7");
        Assert.Equal(Color.green, feedback.color);
        Assert.True(screen.Bar.TotalProgress > 0f);
    }

    [Fact]
    public void A17_checks_the_typed_difference_and_its_help_breaks_the_subtracted_eggs()
    {
        var screen = ActivityScreen();
        var a17 = OnScreen<A17Controller>(screen);
        Pack(a17, 0, 0, 1);
        // Row n holds n eggs, so the row for a number k sits at index k − 1.
        var eggs = Enumerable.Range(1, 20).Select(n =>
        {
            var row = new GameObject(n + " eggs", typeof(RectTransform));
            for (int i = 0; i < n; i++) Make<Image>("egg " + i, row.transform);
            return row;
        }).ToArray();
        var result = Make<TextMeshProUGUI>("result");
        var count = Make<TextMeshProUGUI>("count");
        var box = Make<Image>("result box");
        var broken = new[] { new Sprite(), new Sprite(), new Sprite() };
        var right = new Sprite();
        var wrong = new Sprite();
        var helpEggs = new GameObject("help eggs");
        Set(a17, "_statements", Structs(typeof(A17Controller), "statement", new object[] { "_Num1", 7, "_Num2", 3 }));
        Set(a17, "_eggHelps", eggs);
        Set(a17, "_helpEggsParent", helpEggs);
        Set(a17, "_helpGameObject", new GameObject("help"));
        Set(a17, "_textNum1", Make<TextMeshProUGUI>("first"));
        Set(a17, "_textNum2", Make<TextMeshProUGUI>("second"));
        Set(a17, "_textResult", result);
        Set(a17, "_textResultInput", Input("result input"));
        Set(a17, "_statementObject", new GameObject("statement object"));
        Set(a17, "_imageBoxResult", box);
        Set(a17, "_helpText", count);
        Set(a17, "_ouTrencat1", broken[0]);
        Set(a17, "_ouTrencat2", broken[1]);
        Set(a17, "_ouTrencat3", broken[2]);
        Set(a17, "_requadre", new Sprite());
        Set(a17, "_requadreCorrecte", right);
        Set(a17, "_requadreIncorrecte", wrong);
        a17._handClickAnimation = new GameObject("hand");
        a17.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // S324 is the statement the controller announces for this activity. It is not set in the
        // statement struct.
        Assert.Equal("S324", screen.Statement);
        // The help counter starts at the number to take away (3), and only the row for 7 (index 6)
        // is shown.
        Assert.Equal("3", count.text);
        Assert.Equal(new[] { 6 }, Enumerable.Range(0, 20).Where(i => eggs[i].activeSelf));

        // The result is written straight into _textResult's text. 5 is wrong for 7 − 3, so the box
        // shows the incorrect frame.
        result.text = "5";
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Same(wrong, box.sprite);

        // The help shows the seven eggs; each tap breaks one and counts down from the three to take away.
        screen.EndExpression();
        Assert.True(Runtime.RunUntil(() => helpEggs.activeSelf && !screen.UI.IsLocked, 3f));
        Assert.Equal("S59", screen.Statement);
        // Tapping egg 0 twice and then egg 4 takes the count from 3 to 2 to 1. The second tap on
        // egg 0 does not count, because that egg is already broken.
        a17.OnEggSelected(0);
        a17.OnEggSelected(0);
        a17.OnEggSelected(4);
        Assert.Equal("1", count.text);
        // The tapped egg in the row of seven now shows one of the three broken egg sprites.
        Assert.Contains(eggs[6].transform.GetChild(4).GetComponent<Image>().sprite, broken);

        result.text = "4";
        // A condition that never holds just lets 3.1 simulated seconds pass, so the submit below
        // comes after the help's timing.
        Runtime.RunUntil(() => false, 3.1f);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Same(right, box.sprite);
        Assert.True(screen.Bar.TotalProgress > 0f);
    }

    [Fact]
    public void A23_hides_apples_under_spots_after_the_tutorial_and_helps_with_the_missing_addend()
    {
        var screen = ActivityScreen();
        var a23 = OnScreen<A23Controller>(screen);
        Pack(a23, 0, 0, 1);
        // Five apple objects, shown or hidden by the statement's mask.
        var apples = Enumerable.Range(0, 5).Select(i => new GameObject("apple " + i)).ToArray();
        var spots = new GameObject("spots");
        spots.AddComponent<Animation>();
        // A spot is an image under the shared spots object, with a badge text inside.
        GameObject Spot(string name)
        {
            var spot = Make<Image>(name, spots.transform).gameObject;
            Make<TextMeshProUGUI>("badge", spot.transform);
            return spot;
        }
        var first = Spot("spot 1");
        var second = Spot("spot 2");
        var background = Make<Image>("input background");
        var operationHelp = new GameObject("operation help");
        var total = Make<TextMeshProUGUI>("total");
        var addend = Make<TextMeshProUGUI>("first operand");
        var post = Make<TextMeshProUGUI>("post");
        Set(a23, "_applesGameObject", apples);
        Set(a23, "_spots", spots);
        Set(a23, "_postText", post);
        Set(a23, "_postContainer", new GameObject("post container"));
        Set(a23, "_soCauNeu", new AudioClip());
        Set(a23, "_inputFieldBackground", background);
        Set(a23, "_operationHelpContainer", operationHelp);
        Set(a23, "_totalSumText", total);
        Set(a23, "_firstOperandText", addend);
        // Mask 1,0,1,1,0 shows apples 0, 2 and 3. There are 7 apples in all and the answer is 3.
        // _demanaTotal false means the missing part is asked, not the total.
        Set(a23, "_statements", Structs(typeof(A23Controller), "statement", new object[]
        {
            "_taca1", first, "_taca2", second, "_pomesActives", "1,0,1,1,0", "_numTotalPomes", 7, "_respostaPomes", 3,
            "_demanaTotal", false, "_enunciatText", "quantes pomes hi ha sota la taca?"
        }));
        a23.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // The statement comes once the tutorial closes.
        screen.Tutorial.gameObject.SetActive(true);
        screen.Tutorial.gameObject.SetActive(false);
        Assert.Equal("S103", screen.Statement);
        Assert.Equal(new[] { true, false, true, true, false }, apples.Select(a => a.activeSelf));
        Assert.Equal("7", post.text);
        Assert.True(first.activeSelf && second.activeSelf);
        // The UI unlocks within three seconds, once the spots are in place.
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 3f));

        // A wrong count turns red and is cleared after two seconds.
        screen.Submit("4");
        Assert.Equal(Color.red, background.color);
        Assert.True(Runtime.RunUntil(() => screen.UI.InputField.Text == "" && background.color == Color.white, 3f));

        // The help writes the sum with the apples in sight: 7 = 4 + ?.
        screen.EndExpression();
        // The help fills the operation: total 7, and first operand 4, which is 7 minus the answer
        // 3.
        Assert.True(operationHelp.activeSelf);
        Assert.Equal("7", total.text);
        Assert.Equal("4", addend.text);

        screen.Submit("3");
        Assert.Equal(Color.green, background.color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 3f));
    }

    [Fact]
    public void A25_walks_to_the_product_in_the_grid_writes_a_right_cell_and_ignores_a_filled_one()
    {
        var screen = ActivityScreen();
        var a25 = OnScreen<A25Controller>(screen);
        Pack(a25, 0, 1, 1);
        // Builds three labels named name + 0 to name + 2, used for the top and left legends.
        TextMeshProUGUI[] Labels3(string name) => Enumerable.Range(0, 3).Select(i => Make<TextMeshProUGUI>(name + i)).ToArray();
        var selectors = Enumerable.Range(0, 6).Select(i => Make<Image>("selector " + i)).ToArray();
        // The grid is kept so cells can be checked by row and column. Cell r,c sits at (100·c,
        // −100·r), so the hand's position identifies the cell it points at.
        var cells = new Transform[3, 3];
        var rows = Structs(typeof(A25Controller), "RowCells", Enumerable.Range(0, 3).Select(r => new object[]
        {
            "_columns", Enumerable.Range(0, 3).Select(c =>
            {
                var cell = Make<Image>($"cell {r},{c}").transform;
                cell.position = new Vector3(100 * c, -100 * r, 0);
                Make<TextMeshProUGUI>("value", cell);
                return cells[r, c] = cell;
            }).ToArray()
        }).ToArray());
        var statement = Make<TextMeshProUGUI>("statement");
        var hand = new GameObject("hand");
        // Legends 1, 2 and 3 on both axes with multiplication, so cell r,c holds (r + 1) × (c +
        // 1). Two statements follow this pack.
        Set(a25, "_packParameters", Structs(typeof(A25Controller), "PackParameters", new object[]
        {
            "_topLegends", new[] { 1, 2, 3 }, "_lefLegends", new[] { 1, 2, 3 }, "_operationType", '*', "_statementsLength", 2
        }));
        Set(a25, "_selectors", selectors);
        Set(a25, "_cells", rows);
        Set(a25, "_statementField", statement);
        Set(a25, "_operationLegend", Make<TextMeshProUGUI>("operation"));
        Set(a25, "_resultField", Make<TextMeshProUGUI>("result"));
        // Targets 6 and 4: 6 is cell 1,2 or 2,1, and 4 is cell 1,1.
        Set(a25, "_statements", new[] { 6, 4 });
        Set(a25, "_topLegends", Labels3("top "));
        Set(a25, "_leftLegends", Labels3("left "));
        Set(a25, "_handTutorial", hand);
        a25.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        // Reads the value label inside a cell.
        string Cell(int r, int c) => cells[r, c].GetChild(0).GetComponent<TextMeshProUGUI>().text;

        // The first statement shows the way: along the row of 2 and down the column of 3, to 2 x 3.
        Assert.Equal("6", statement.text);
        Assert.True(Runtime.RunUntil(() => hand.activeSelf, 5f));
        // The tutorial hand stops at cell 1,2, row legend 2 and column legend 3, whose product is
        // 6.
        Assert.Equal(cells[1, 2].position, hand.transform.position);
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 3f));

        // 1 x 1 is wrong; after the help step, 3 x 2 is right and is written in its cell.
        a25.SelectCell("0,0");
        Assert.Equal(new Color(255f, 0f, 0f, 0.5f), selectors[0].color);
        Assert.Equal("", Cell(0, 0));
        screen.EndExpression();
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 10f));
        // Cell 2,1 is 3 × 2 = 6. After the help step it is accepted and written.
        a25.SelectCell("2,1");
        Assert.Equal("6", Cell(2, 1));
        Assert.True(screen.Bar.TotalProgress > 0f);

        // The next statement keeps the written cell, which takes no more answers.
        screen.EndExpression();
        Assert.Equal("4", statement.text);
        // Lets 2.5 simulated seconds pass before the next statement accepts taps.
        Runtime.RunUntil(() => false, 2.5f);
        // Cell 2,1 already holds 6 from the last statement, so a second tap leaves it unchanged.
        // Cell 1,1 = 2 × 2 then takes 4.
        a25.SelectCell("2,1");
        Assert.Equal("6", Cell(2, 1));
        a25.SelectCell("1,1");
        Assert.Equal("4", Cell(1, 1));
    }

    [Fact]
    public void X1_shows_the_picture_for_its_countdown_then_asks_about_it_and_shows_it_again_for_the_next_question()
    {
        var screen = ActivityScreen();
        var x1 = OnScreen<X1Controller>(screen);
        // Two statements and no extra steps.
        Pack(x1, 0, 1, 0);
        var picture = new GameObject("picture");
        picture.SetActive(false);
        var container = new GameObject("questions");
        var questions = new[] { new GameObject("question 0"), new GameObject("question 1") };
        var fill = Make<Image>("fill");
        // Two question blocks. The second has no questions, and both statements use the first
        // block.
        Set(x1, "_questionBlocks", Structs(typeof(X1Controller), "Questions",
            new object[] { "_questionsContainer", container, "_questions", questions },
            new object[] { "_questionsContainer", new GameObject("other questions"), "_questions", new GameObject[0] }));
        // Both statements show the same picture, asking question 0 and then question 1.
        Set(x1, "_statements", Structs(typeof(X1Controller), "Statements",
            new object[] { "_statement", picture, "_questionBlock", X1Controller.QuestionBlock.FirstBlock, "_numQuestion", 0 },
            new object[] { "_statement", picture, "_questionBlock", X1Controller.QuestionBlock.FirstBlock, "_numQuestion", 1 }));
        var explanation = new GameObject("explanation");
        Set(x1, "_explanation", explanation);
        Set(x1, "_explanationText", Make<TextMeshProUGUI>("explanation text"));
        Set(x1, "_counterStart", new GameObject("counter start"));
        Set(x1, "_counterTextStart", Make<TextMeshProUGUI>("counter start text"));
        Set(x1, "_counterStatement", new GameObject("counter"));
        Set(x1, "_counterTextStatement", Make<TextMeshProUGUI>("counter text"));
        Set(x1, "_lupa", new GameObject("magnifier"));
        Set(x1, "_counterFilled", fill);
        x1.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        Assert.Equal("S801", screen.Statement);
        // Nothing is shown before the countdown starts.
        Assert.False(container.activeSelf || questions[0].activeSelf);

        // After 3-2-1 the picture is shown for thirty seconds, then hidden for the first question.
        x1.StartCountdown();
        // The 3-2-1 countdown is over within four seconds, when the picture appears with the
        // explanation hidden.
        Assert.True(Runtime.RunUntil(() => picture.activeSelf, 4f));
        Assert.False(explanation.activeSelf);
        // 25 seconds later the picture is still up. It leaves within ten more, giving the thirty
        // seconds of the first viewing.
        Runtime.RunUntil(() => false, 25f);
        Assert.True(picture.activeSelf);
        Assert.True(Runtime.RunUntil(() => questions[0].activeSelf, 10f));
        Assert.False(picture.activeSelf);

        // A wrong answer ends the statement; the next question's picture shows for four seconds only.
        x1.SubmitResult(false);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        // The next statement shows the picture again at once. Its question follows within five
        // seconds, since this second viewing is the four-second one.
        screen.EndExpression();
        Assert.True(picture.activeSelf);
        Assert.False(questions[0].activeSelf);
        Assert.True(Runtime.RunUntil(() => questions[1].activeSelf, 5f));
        x1.SubmitResult(true);
        Assert.True(screen.Bar.TotalProgress > 0f);
    }

    [Fact]
    public void B2_marks_the_chosen_shadow_its_help_hides_two_wrong_choices_and_the_next_figure_follows()
    {
        var screen = ActivityScreen();
        var b2 = OnScreen<B2Controller>(screen);
        Pack(b2, 0, 1, 1);
        // Four answer buttons, each with its own image for the standard, correct and incorrect
        // sprites.
        var buttons = Enumerable.Range(0, 4).Select(i => Make<Button>("button " + i)).ToArray();
        var buttonImages = buttons.Select(b => b.gameObject.AddComponent<Image>()).ToArray();
        var figures = new[] { new GameObject("figure 0"), new GameObject("figure 1") };
        foreach (var figure in figures) figure.SetActive(false);
        // Two sets of four choice pictures, one per figure. Each has its own sprite, so the drawn
        // shadow can be matched to its choice.
        var choices = Enumerable.Range(0, 2).Select(s => Enumerable.Range(0, 4).Select(i =>
        {
            var image = Make<Image>($"choice {s}.{i}");
            image.sprite = new Sprite();
            return image;
        }).ToArray()).ToArray();
        var shadow = Make<Image>("shadow");
        Sprite grey = new Sprite(), right = new Sprite(), wrong = new Sprite(), standard = new Sprite();
        // Both statements have answer 2 and share one shadow object. Each has its own figure,
        // choice pictures and choices parent.
        Set(b2, "_statements", Structs(typeof(B2Controller), "Statement", Enumerable.Range(0, 2).Select(s => new object[]
        {
            "_statementAnswer", 2, "_shadowBall", shadow.gameObject, "_shadowBallImage", shadow, "_choiceImages", choices[s],
            "_figure", figures[s], "_choices", new GameObject("choices " + s)
        }).ToArray()));
        Set(b2, "_greyBg", grey);
        Set(b2, "_buttonsObjects", buttons.Select(b => b.gameObject).ToArray());
        Set(b2, "_choiceButtons", buttons);
        Set(b2, "_buttonImages", buttonImages);
        Set(b2, "_buttonCorrect", right);
        Set(b2, "_buttonIncorrect", wrong);
        Set(b2, "_buttonStandard", standard);
        b2.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        Assert.Equal("S673", screen.Statement);
        Assert.True(figures[0].activeSelf);
        // Before any choice the shadow shows the grey background sprite.
        Assert.Same(grey, shadow.sprite);

        // A wrong choice shows red for a moment; the help then hides two of the other wrong ones.
        b2.ManageResult(0);
        Assert.Same(wrong, buttonImages[0].sprite);
        Assert.False(buttons[1].interactable);
        Assert.True(Runtime.RunUntil(() => buttonImages[0].sprite == standard, 2f));
        // The help leaves the right button (2) visible and hides two others, along with their
        // choice pictures.
        screen.EndExpression();
        Assert.True(buttons[2].gameObject.activeSelf);
        Assert.Equal(2, buttons.Count(b => !b.gameObject.activeSelf));
        Assert.Equal(2, choices[0].Count(c => !c.enabled));

        // The right one draws the shadow with the chosen picture.
        b2.ManageResult(2);
        Assert.Same(right, buttonImages[2].sprite);
        Assert.Same(choices[0][2].sprite, shadow.sprite);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 3f));

        // The next figure comes with every choice back.
        screen.EndExpression();
        Assert.False(figures[0].activeSelf);
        Assert.True(figures[1].activeSelf);
        Assert.All(buttons, b => Assert.True(b.gameObject.activeSelf));
        Assert.Same(grey, shadow.sprite);
    }

    /// <summary>A button of the vertical operations keyboard: its picture and the mark shown while it is enabled.</summary>
    private static Button Key(string name, Transform parent)
    {
        // The key carries an image and a child named mark.
        var key = Make<Button>(name, parent);
        key.gameObject.AddComponent<Image>();
        new GameObject("mark").transform.SetParent(key.transform);
        return key;
    }

    /// <summary>A typing box of the vertical operations: its digits, layout and button.</summary>
    private static OperacionsVerticals.SquareKeyboardInput Box(string name, Transform parent)
    {
        // A typing box with its digit text, layout element, rect transform and button, each
        // assigned to the private field that holds it.
        var box = Make<OperacionsVerticals.SquareKeyboardInput>(name, parent);
        Set(box, "_tmp", Make<TextMeshProUGUI>("digits", box.transform));
        Set(box, "_layoutElement", box.gameObject.AddComponent<LayoutElement>());
        Set(box, "_rt", box.GetComponent<RectTransform>());
        Set(box, "_button", box.gameObject.AddComponent<Button>());
        return box;
    }

    /// <summary>The vertical operations gadget as its scenes hold it, on an inactive object: keyboard, operand rows, borrow boxes.</summary>
    internal static OperacionsVerticals.SumaVertical_Controller VerticalOperations()
    {
        // A SoundManager object is added to the scene before the gadget is built.
        new GameObject("SoundManager").AddComponent<SoundManager>();
        var prefabs = new GameObject("prefabs").transform;
        // The prefabs parent is inactive, so the templates under it never start on their own. Only
        // the copies the gadget makes from them are active.
        prefabs.gameObject.SetActive(false);

        // An operand row: its typing box and the base-ten blocks of its thousands, hundreds, tens and units.
        var unit = Make<OperacionsVerticals.B10Unit>("unit", prefabs);
        Set(unit, "_mainImage", unit.gameObject.AddComponent<Image>());
        Set(unit, "_crossedImage", new GameObject("crossed"));
        Set(unit, "_moveController", unit.gameObject.AddComponent<Contents.Tools.SmartMoveAnimationController>());
        // The base-ten unit template is itself inactive.
        unit.gameObject.SetActive(false);
        var row = Make<OperacionsVerticals.AdjustableInput>("row", prefabs);
        row.gameObject.AddComponent<Animator>();
        var rowBox = Box("box", row.transform);
        var blocks = new GameObject("b10", typeof(RectTransform));
        blocks.transform.SetParent(row.transform);
        // Four blocks, for thousands, hundreds, tens and units. Each fills a grid with copies of
        // the unit template.
        Set(row, "_b10Blocs", Enumerable.Range(0, 4).Select(i =>
        {
            var block = Make<OperacionsVerticals.AdjustableinputBlock>("block " + i, blocks.transform);
            Set(block, "_prefab", unit.gameObject);
            Set(block, "_grid", block.gameObject.AddComponent<GridLayoutGroup>());
            return block;
        }).ToArray());
        Set(row, "_inputField", rowBox);
        Set(row, "_input", rowBox.Tmp);
        Set(row, "_rt", row.GetComponent<RectTransform>());
        Set(row, "_base10", blocks);
        Set(row, "_nextStepBtn", new GameObject("next step"));
        Set(row, "_clakSound", new AudioClip { length = 0.2f });
        Set(row, "_penSound", new AudioClip { length = 0.2f });
        Set(row, "_nextStepBtnImage", Make<Image>("next step image", row.transform));

        // The borrow boxes above the first operand.
        var lines = Make<OperacionsVerticals.InputLines>("line", prefabs);
        var cipher = Make<OperacionsVerticals.CrossedCipher>("cipher", lines.transform);
        Set(cipher, "_crossed", new GameObject("crossed cipher"));
        Set(lines, "_input", Box("line box", lines.transform));
        Set(lines, "_cross", new GameObject("cross"));
        Set(lines, "_background", lines.gameObject.AddComponent<Image>());
        Set(lines, "_crossedCipherAttached", cipher);
        // The manager of the borrow boxes, with parents for two floors and a decimal separator for
        // each.
        var linesManager = Make<OperacionsVerticals.InputLinesManager>("lines", prefabs);
        Set(linesManager, "_rt", linesManager.GetComponent<RectTransform>());
        Set(linesManager, "_inputsFloor1Parent", new GameObject("floor 1").transform);
        Set(linesManager, "_inputsFloor2Parent", new GameObject("floor 2").transform);
        Set(linesManager, "_inputLinesPrefab", lines);
        Set(linesManager, "_canvas", linesManager.gameObject.AddComponent<Canvas>());
        Set(linesManager, "_decimalSeparatorFloor1", new GameObject("separator 1"));
        Set(linesManager, "_decimalSeparatorFloor2", new GameObject("separator 2"));

        var gadgetObject = new GameObject("vertical sum", typeof(RectTransform));
        // The gadget object starts inactive, so callers can set options such as FreeGadget before
        // it starts.
        gadgetObject.SetActive(false);
        var gadget = gadgetObject.AddComponent<OperacionsVerticals.SumaVertical_Controller>();
        var keyboard = Make<OperacionsVerticals.SquaredKeyboard>("keyboard", gadgetObject.transform);
        // The seven keyboard keys, each made by Key and written into the field of the same name.
        foreach (var key in new[] { "_sumaBtn", "_restaBtn", "_resultBtn", "_resetBtn", "_backBtn", "_b10Btn", "_commaBtn" })
            Set(keyboard, key, Key(key, keyboard.transform));
        Set(keyboard, "_rt", keyboard.GetComponent<RectTransform>());
        Set(keyboard, "_caretBlink", Make<RectTransform>("caret", gadgetObject.transform));
        Set(keyboard, "_arrow", Make<RectTransform>("arrow", gadgetObject.transform));
        // The result button controller wraps keyboard.Result_btn, so it must come after the keys
        // are assigned.
        var resultButton = Make<OperacionsVerticals.ResultBtnController>("result button", keyboard.transform);
        Set(resultButton, "_attachedButton", keyboard.Result_btn);
        Set(keyboard, "_resultBtnController", resultButton);
        // The operator sign starts hidden. Laying out an operation shows it, as the sum test
        // checks.
        var sign = Make<TextMeshProUGUI>("operator", gadgetObject.transform);
        sign.gameObject.SetActive(false);
        var whitePanel = Make<Canvas>("white panel", gadgetObject.transform);
        Set(gadget, "_canvas", gadgetObject.AddComponent<Canvas>());
        Set(gadget, "_rt", gadgetObject.GetComponent<RectTransform>());
        Set(gadget, "_inputPrefab", row.gameObject);
        Set(gadget, "_keyboard", keyboard);
        Set(gadget, "_separatorPrefab", Make<Image>("separator", prefabs).gameObject);
        Set(gadget, "_operator", sign.GetComponent<RectTransform>());
        Set(gadget, "_whitePanel", whitePanel.GetComponent<RectTransform>());
        Set(gadget, "_inputLinesManagerPrefab", linesManager);
        var draggable = gadgetObject.AddComponent<DraggableGameObject>();
        // Dragging is disabled from the start.
        draggable.enabled = false;
        Set(gadget, "_drggable", draggable);
        return gadget;
    }

    /// <summary>The pupil selects the result row, types the digits on the keyboard and presses =.</summary>
    private static void TypeResult(OperacionsVerticals.SumaVertical_Controller gadget, string digits)
    {
        // Activates the result row's input. Any digits from an earlier try are erased one by one
        // until its text is empty, so each call types a fresh number.
        gadget.Bloc3.InputField.ActivateInputField();
        while (gadget.Bloc3.Text.text != "") gadget.Keyboard.EreaseLastNumberFromResult();
        foreach (var digit in digits) gadget.Keyboard.AddNumberToTextField(digit.ToString());
        // Result acts as the = key. It checks the typed number and raises OnResult.
        gadget.Keyboard.Result();
    }

    [Fact]
    public void Vertical_sum_is_laid_out_with_a_box_per_digit_of_the_result_and_checks_the_typed_result()
    {
        var gadget = VerticalOperations();
        var gadgetObject = gadget.gameObject;
        var keyboard = gadget.Keyboard;
        var sign = gadget.Operator.GetComponent<TextMeshProUGUI>();
        gadget.FreeGadget = false;
        gadgetObject.SetActive(true);
        // Waits for the gadget's start-up before laying out an operation.
        Assert.True(Runtime.RunUntil(() => gadget.IsStarted, 1f));

        // 27 + 45 = 72: the operands are written and locked, with a box for each digit of the result.
        gadget.InitializeOperation(0, new[] { 27, 45 }, true);
        // InitializeOperation lays out 27 + 45 in a coroutine. A null InitializeCoroutine means
        // the layout is done.
        Assert.True(Runtime.RunUntil(() => gadget.InitializeCoroutine == null, 2f));
        Assert.Equal(new[] { "27", "45" }, gadget.AInputsB1.Select(a => a.Text.text));
        Assert.All(gadget.AInputsB1, a => Assert.True(a.InputField.Locked));
        Assert.True(sign.gameObject.activeSelf);
        Assert.Equal("+", sign.text);
        // 72 has two digits, so two result boxes are made.
        Assert.Equal(2, ((System.Collections.IList)Get(gadget, "_inputsB2")).Count);
        Assert.NotNull(gadget.Bloc3);

        var results = new System.Collections.Generic.List<(bool, float)>();
        // Records each check as (result, value); the check sum argument is ignored.
        gadget.OnResult += (result, value, checkSum) => results.Add((result, value));
        TypeResult(gadget, "62");
        TypeResult(gadget, "72");
        // 62 is reported wrong and 72 right, in the order typed.
        Assert.Equal(new[] { (false, 62f), (true, 72f) }, results);
    }

    [Fact]
    public void Act45_lays_out_its_sum_checks_the_typed_result_and_helps_with_the_base_ten_blocks()
    {
        var screen = ActivityScreen();
        var gadget = VerticalOperations();
        var act45 = OnScreen<Act45_Controller>(screen);
        Pack(act45, 0, 1, 0);
        // An initialized operation with fixed statements: 27 + 41 first, then 58 − 31.
        Set(act45, "_packInfoA45", Structs(typeof(Act45_Controller), "PackInfoA45", new object[] { "_initializedOperation", true, "_isRndStatement", false }));
        Set(act45, "_statements", Structs(typeof(Act45_Controller), "Statement",
            new object[] { "_ops", new[] { 27, 41 }, "_operation", Act45_Controller.Operation.Suma },
            new object[] { "_ops", new[] { 58, 31 }, "_operation", Act45_Controller.Operation.Resta }));
        Set(act45, "_sumaVertical", gadget);
        // The gadget is activated before the controller, so it is already starting when the
        // controller hands it the first operation.
        gadget.gameObject.SetActive(true);
        act45.gameObject.SetActive(true);

        // The first statement lays out 27 + 41 and opens the tutorial.
        Assert.True(Runtime.RunUntil(() => gadget.Bloc3 != null && gadget.InitializeCoroutine == null, 3f));
        // Two more frames let the tutorial open after the layout.
        Runtime.RunFrames(2);
        Assert.Equal(new[] { "27", "41" }, gadget.AInputsB1.Select(a => a.Text.text));
        Assert.True(screen.Tutorial.gameObject.activeSelf);
        Assert.Equal(2, act45.MaxSteps);

        // A wrong result leaves the bar empty; the first help lays the sum out again with its blocks.
        TypeResult(gadget, "58");
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, act45.CurrentStep);
        // The help lays the sum out again, waiting until both operand rows show their base-ten
        // blocks.
        Assert.True(Runtime.RunUntil(() => gadget.InitializeCoroutine == null && gadget.AInputsB1.Count == 2 && gadget.AInputsB1.All(a => a.B10.activeSelf), 5f));
        Assert.Equal(new[] { "27", "41" }, gadget.AInputsB1.Select(a => a.Text.text));

        TypeResult(gadget, "68");
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));
    }

    [Fact]
    public void A69_asks_the_product_of_two_shown_factors_and_checks_the_typed_one()
    {
        var screen = ActivityScreen();
        var a69 = OnScreen<A69Controller>(screen);
        Pack(a69, 0, 0, 1);
        // Factors from 2 to 10 with multipliers 1, and box 0 (the product) hidden. The help texts
        // are T1 and T2.
        var pack = new A69PackInfo();
        foreach (var (field, value) in new (string, object)[]
        {
            ("_hiddenInputs", new[] { 0 }), ("_minFactor", 2), ("_maxFactor", 10), ("_firstFactorMultiplier", 1),
            ("_secondFactorMultiplier", 1), ("_helpType", A69PackInfo.HelpType.Regular), ("_firstHelpId", "T1"), ("_secondHelpId", new[] { "T2" })
        }) Set(pack, field, value);
        // Three boxes: box 0 for the product and boxes 1 and 2 for the factors.
        var boxes = Enumerable.Range(0, 3).Select(i => Input("box " + i)).ToArray();
        var backgrounds = boxes.Select(b => b.gameObject.AddComponent<Image>()).ToArray();
        Set(a69, "_packsInfo", new[] { pack });
        Set(a69, "_multiplicativeBoxInputs", Structs(typeof(A69Controller), "MultiplicativeBoxInput",
            Enumerable.Range(0, 3).Select(i => new object[] { "_inputField", boxes[i], "_image", backgrounds[i] }).ToArray()));
        Set(a69, "_ballsContainer", Make<GridLayoutGroup>("balls"));
        Set(a69, "_ballPrefab", new GameObject("ball"));
        a69.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // The product box is empty and the only one to type in; the factors are shown, locked.
        Assert.Equal("S3980", screen.Statement);
        Assert.Equal("", boxes[0].Text);
        Assert.True(boxes[0].interactable);
        Assert.False(boxes[1].interactable || boxes[2].interactable);
        // The product is computed from the factors the controller wrote, whichever they are.
        int product = int.Parse(boxes[1].Text) * int.Parse(boxes[2].Text);
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        // Types a value, runs one frame, then presses submit.
        void Answer(int value)
        {
            boxes[0].Text = value.ToString();
            Runtime.RunFrames(1);
            screen.UI.SubmitButton.OnPointerClick(null);
        }
        // One more than the product is always wrong.
        Answer(product + 1);
        Assert.Equal(Color.red, backgrounds[0].color);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 1f));
        Answer(product);
        Assert.Equal(Color.green, backgrounds[0].color);
        Assert.True(screen.Bar.TotalProgress > 0f);
    }

    [Fact]
    public void A14_leaves_the_asked_number_empty_and_checks_the_typed_one()
    {
        var screen = ActivityScreen();
        var a14 = OnScreen<A14Controller>(screen);
        Pack(a14, 0, 0, 1);
        var cases = Enumerable.Range(0, 3).Select(i => Input("case " + i)).ToArray();
        // Uses the box's own Image if it has one, otherwise adds one.
        var backgrounds = cases.Select(c => c.GetComponent<Image>() ?? c.gameObject.AddComponent<Image>()).ToArray();
        // Numbers 3, 5 and 8, with case 2 (the 8) left empty for the pupil to type.
        Set(a14, "_statements", Structs(typeof(A14Controller), "Statement", new object[] { "_num", new[] { 3, 5, 8 }, "_activeCase", 2 }));
        Set(a14, "_caseInput", cases.Select(c => c.AttachedText).ToArray());
        Set(a14, "_inputsView", new GameObject("inputs"));
        Set(a14, "_helpView", new GameObject("help"));
        Set(a14, "_bossa1", new GameObject[0]);
        Set(a14, "_bossa2", new GameObject[0]);
        Set(a14, "_totalHelp", new GameObject("total help").transform);
        Set(a14, "_numberPanels", new Image[0]);
        a14.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        Assert.Equal("S56", screen.Statement);
        Assert.Equal(new[] { "3", "5", "" }, cases.Select(c => c.AttachedText.text));
        Assert.True(cases[2].enabled);
        Assert.False(cases[0].enabled || cases[1].enabled);

        // A wrong number turns red and locks the box for a moment.
        cases[2].AttachedText.text = "7";
        // One frame lets the controller read the typed text before submitting.
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.red, backgrounds[2].color);
        // After a wrong number the box stays locked until the red feedback ends.
        Assert.True(cases[2].IsLocked);
        Assert.True(Runtime.RunUntil(() => !cases[2].IsLocked && !screen.UI.IsLocked, 2f));
        Assert.Equal(0f, screen.Bar.TotalProgress);

        cases[2].AttachedText.text = "8";
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.green, backgrounds[2].color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 1f));
    }

    [Fact]
    public void A14_help_splits_a_three_digit_number_in_hundreds_tens_and_units()
    {
        var screen = ActivityScreen();
        var a14 = OnScreen<A14Controller>(screen);
        Pack(a14, 0, 0, 1);
        // One help is allowed for this pack; the parameters are read, changed and written back as
        // a whole.
        object parameters = Get(a14, "_nonHyperstepsAppletParameters");
        Set(parameters, "_maxHelps", 1);
        Set(a14, "_nonHyperstepsAppletParameters", parameters);
        var cases = Enumerable.Range(0, 3).Select(i => Input("case " + i)).ToArray();
        cases.ToList().ForEach(c => c.gameObject.AddComponent<Image>());
        // Numbers 3, 347 and 350, with case 0 asked, so the help splits 347 and 350.
        Set(a14, "_statements", Structs(typeof(A14Controller), "Statement", new object[] { "_num", new[] { 3, 347, 350 }, "_activeCase", 0 }));
        Set(a14, "_caseInput", cases.Select(c => c.AttachedText).ToArray());
        Set(a14, "_inputsView", new GameObject("inputs"));
        Set(a14, "_helpView", new GameObject("help"));
        // Nineteen hidden bags per number, each with a hidden label.
        GameObject[] Bags(string name) => Enumerable.Range(0, 19).Select(i =>
        {
            var bag = Make<Image>(name + i).gameObject;
            Make<TextMeshProUGUI>("label", bag.transform).gameObject.SetActive(false);
            bag.SetActive(false);
            return bag;
        }).ToArray();
        Set(a14, "_bossa1", Bags("bag a"));
        Set(a14, "_bossa2", Bags("bag b"));
        var total = Make<GridLayoutGroup>("total help").transform;
        Set(a14, "_totalHelp", total);
        Set(a14, "_numberPanels", new Image[0]);
        a14.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // 347 and 350 are drawn as a hundreds label, one bag of 10 per ten and one bag per unit.
        var help = screen.UI.GetUIComponent<UIHelpComponentPro>();
        // The help character is waited for until idle and then clicked, which opens the help.
        Assert.True(Runtime.RunUntil(() => help.CurrentState == UIHelpComponentPro.State.idle, 5f));
        help.OnCharacterClick(null);
        // Every child of the total help counts as the number on its label, read before the first
        // '<', or as 1 if it has no shown label. For 347: one label of 300, four bags of 10 and
        // seven of 1.
        var bags = total.Cast<Transform>().Select(b => b.GetChild(0).gameObject.activeSelf ? int.Parse(b.GetChild(0).GetComponent<TextMeshProUGUI>().text.Split('<')[0]) : 1);
        // 347 gives 1 + 4 + 7 = 12 children and 350 gives 1 + 5 = 6, 18 in all. Their values add
        // up to 697.
        Assert.Equal(347 + 350, bags.Sum());
        Assert.Equal(1 + 4 + 7 + 1 + 5, bags.Count());
    }
}
