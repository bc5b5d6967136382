using System.Linq;
using System.Reflection;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using Contents.AppletControllers.DistributionDivision;
using Contents.Tools;
using Contents.Widgets.RectangularMultiplicationModel;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using OperacionsVerticals;
using OperacionsVerticals.Options;
using OperacionsVerticals.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The vertical operations widget of the manipulative zone: its tools lay out an operation of each
// kind, its options add operations and show the base-10 blocks. (The zoom option only scales the
// active operation, so it is not tested.)
public partial class RootTests
{
    /// <summary>
    /// The widget as the zone holds it: the operation template (the gadget of Root2Tests), the
    /// origins of each kind, the multiplication and division templates; the zone it listens to.
    /// </summary>
    private static OperacionsVeticalsGlobal_Controller VerticalOpsWidget()
    {
        // The zone, whose clicks outside the operations the widget listens to.
        var zone = new GameObject("zone");
        zone.SetActive(false);
        typeof(ManipulativeZoneController).GetProperty("Instance").SetValue(null, zone.AddComponent<ManipulativeZoneController>());

        var gadget = Root2Tests.VerticalOperations();
        gadget.gameObject.AddComponent<DraggableBounds>();
        gadget.DraggableComponent.EnableDragTrash = true;
        var operation = new GameObject("vertical operation", typeof(RectTransform));
        Set(operation.AddComponent<VerticalOpsManager>(), "_operationTemplate", gadget);

        // The division as its prefab holds it: the written division (dividend, divisor and the
        // template of its steps, as A70's scene has it) and the rows of its steps.
        var prefabs = new GameObject("prefabs").transform;
        prefabs.gameObject.SetActive(false);
        T Operand<T>(string name) where T : DDOperand => Applets2Tests.A70Operand<T>(name);
        var division = Make<DDWidget>("division", prefabs);
        var written = Make<DDOperationController>("written division", division.transform);
        var step = Operand<DDInteractiveOperand>("step");
        step.gameObject.SetActive(false);
        Set(written, "_operandTemplate", step.gameObject);
        Set(written, "_separatorTemplate", new GameObject("separator"));
        Set(written, "_remaindersColumn", Make<RectTransform>("remainders", written.transform));
        Set(written, "_coefficientsColumn", Make<RectTransform>("coefficients", written.transform));
        foreach (var name in new[] { "_dividend", "_divisor" })
        {
            var operand = Operand<DDOperand>(name);
            operand.transform.SetParent(written.transform);
            Set(written, name, operand);
        }
        var line = Make<Image>("remainder line", written.transform);
        Set(written, "_remainderLine", line.transform);
        Set(written, "_remainderLineImage", line);
        Set(written, "_canvas", written.gameObject.AddComponent<Canvas>());
        Set(division, "_operationController", written);
        Set(division, "_remaindersLayoutElement", Make<LayoutElement>("remainders row", division.transform));
        Set(division, "_coefficientsLayoutElement", Make<LayoutElement>("coefficients row", division.transform));
        Set(division, "_draggableGameObject", division.gameObject.AddComponent<DraggableGameObject>());
        // The rectangular multiplication's own table is set up in the A116 test; here its template only.
        var multiplication = new GameObject("multiplication", typeof(RectTransform));
        multiplication.SetActive(false);
        multiplication.AddComponent<RectangularMultiplicationModelScheme>();

        var widgetObject = new GameObject("vertical operations", typeof(RectTransform));
        widgetObject.SetActive(false);
        var widget = widgetObject.AddComponent<OperacionsVeticalsGlobal_Controller>();
        Set(widget, "_widgetRootGameObject", widgetObject);
        Set(widget, "_verticalOpsPrefab", operation);
        Set(widget, "_divisionsPrefab", division);
        Set(widget, "_rectangularMultiplicationPrefab", multiplication.GetComponent<RectangularMultiplicationModelScheme>());
        foreach (var origin in new[] { "_originPosition", "_multiplicationsOriginPosition", "_divisionsOriginPosition", "_upRight_bounds", "_downLeft_bounds" })
            Set(widget, origin, Make<RectTransform>(origin, widgetObject.transform));
        widgetObject.SetActive(true);
        return widget;
    }

    /// <summary>A tool of the widget as the tool panel issues it (ToolController.InstantiateTool).</summary>
    private static T Tool<T>(ToolController tools, IWidget widget) where T : BaseTool
    {
        var toolObject = new GameObject(typeof(T).Name, typeof(RectTransform));
        toolObject.transform.SetParent(tools.ToolsLayoutParent.transform);
        toolObject.AddComponent<ProDraggable>();
        var tool = toolObject.AddComponent<T>();
        Set(tool, "_rootGameObject", toolObject);
        tool.Init(tools, tool, widget);
        return tool;
    }

    /// <summary>The tool dragged out of the panel and dropped on the board.</summary>
    private static void DragOut(BaseTool tool)
    {
        var draggable = tool.GetComponent<ProDraggable>();
        var pointer = new PointerEventData(null);
        draggable.OnPointerDown(pointer);
        draggable.OnBeginDrag(pointer);
        draggable.OnEndDrag(pointer);
    }

    /// <summary>An option button of the widget as the options panel issues it (OptionsController.InstantiateOption).</summary>
    private static T Option<T>(IWidget widget) where T : BaseOption
    {
        var optionObject = new GameObject(typeof(T).Name, typeof(RectTransform));
        var option = optionObject.AddComponent<T>();
        Set(option, "_rootGameObject", optionObject);
        Set(option, "_button", WithEvents(optionObject.AddComponent<Button>()));
        Set(option, "_optionButtonConfiguration", ScriptableObject.CreateInstance<OptionButtonConfiguration>());
        option.Init(null, widget, null, option, null);
        return option;
    }

    /// <summary>The operation laid out by the widget once its gadget has started.</summary>
    private static SumaVertical_Controller Started(VerticalOpsManager manager)
    {
        Assert.True(Runtime.RunUntil(() => manager.VerticalOperation != null && manager.VerticalOperation.IsStarted, 2f));
        Runtime.RunFrames(1);
        return manager.VerticalOperation;
    }

    private static void TypeDigits(SumaVertical_Controller operation, string digits)
    {
        foreach (var digit in digits) operation.Keyboard.AddNumberToTextField(digit.ToString());
    }

    [Fact]
    public void Vertical_operations_tools_lay_out_an_addition_a_division_and_a_multiplication_once_each()
    {
        new GameObject("camera").AddComponent<Camera>();
        var keyboard = Keyboard();
        var widget = VerticalOpsWidget();
        var tools = new GameObject("tools").AddComponent<ToolController>();
        Set(tools, "_toolsLayoutParent", Make<VerticalLayoutGroup>("tool slots", tools.transform));

        // The addition tool lays out an empty addition at the origin: the pupil types 27 + 45.
        var addition = Tool<AdditionTool>(tools, widget);
        DragOut(addition);
        Assert.Equal(1, widget.OriginPosition.childCount);
        Assert.True(tools.ToolsLayoutParent.enabled);
        var operation = Started(widget.OriginPosition.GetChild(0).GetComponent<VerticalOpsManager>());
        TypeDigits(operation, "27");
        operation.Keyboard.Suma();
        Assert.True(Runtime.RunUntil(() => operation.AInputsB1.Count == 2 && operation.Keyboard.ActiveText == operation.AInputsB1[1].InputField, 1f));
        TypeDigits(operation, "45");
        Assert.Equal(new[] { "27", "45" }, operation.AInputsB1.Select(a => a.Text.text));
        Assert.Equal(72f, operation.CurrentOperationResult());
        // Only one addition at a time.
        DragOut(addition);
        Assert.Equal(1, widget.OriginPosition.childCount);

        // The division tool lays out a division that can be thrown away; the multiplication tool a rectangular multiplication.
        var division = Tool<DivisionTool>(tools, widget);
        DragOut(division);
        Assert.Equal(1, widget.DivisionsOriginPosition.childCount);
        Assert.Same(widget.DivisionInstance.transform, widget.DivisionsOriginPosition.GetChild(0));
        Assert.True(widget.DivisionInstance.DraggableGameObject.EnableDragTrash);
        // 84 : 4 typed: the division is right, so its first step and its result are laid out.
        Runtime.RunFrames(1);
        var written = widget.DivisionInstance.OperationController;
        foreach (var (operand, digits) in new[] { (written.Dividend, "84"), (written.Divisor, "4") })
        {
            operand.InputField.ManualSelect();
            foreach (var digit in digits) keyboard.AddNumberToTextField(digit.ToString());
            Runtime.RunFrames(1);
        }
        Assert.Equal(1, widget.DivisionInstance.TotalWidgetOperands);
        Assert.False(widget.DivisionInstance.ResultOperand.IsOperandNull);
        DragOut(Tool<RectangularMultiplicationTool>(tools, widget));
        Assert.Same(widget.MultiplicationInstance.transform, widget.MultiplicationsOriginPosition.GetChild(0));

        // Clearing the widget removes all three.
        widget.Reset();
        Runtime.RunFrames(1);
        Assert.Equal(0, widget.OriginPosition.childCount + widget.DivisionsOriginPosition.childCount + widget.MultiplicationsOriginPosition.childCount);
    }
}

public partial class RootTests
{
    [Fact]
    public void Vertical_operations_new_operation_option_adds_one_until_the_empty_one_is_cleared_away()
    {
        var widget = VerticalOpsWidget();
        var option = Option<NewOperationOption>(widget);
        var button = (Button)Get(option, "_button");

        // A press lays out an addition at the origin; with one there, the button goes off.
        button.onClick.Invoke();
        Assert.Equal(1, widget.OriginPosition.childCount);
        Assert.False(button.interactable);
        var first = Started(widget.OriginPosition.GetChild(0).GetComponent<VerticalOpsManager>());
        Assert.True(first.Keyboard.gameObject.activeSelf);

        // A tap outside it, while it is still empty, clears it away and turns the button back on.
        ManipulativeZoneController.Instance.DeselectZoneClicked();
        Runtime.RunFrames(1);
        Assert.True(first == null);
        Assert.True(button.interactable);

        // The next press starts another.
        button.onClick.Invoke();
        Assert.Equal(1, widget.OriginPosition.childCount);
        Assert.NotNull(Started(widget.OriginPosition.GetChild(0).GetComponent<VerticalOpsManager>()));
    }

    [Fact]
    public void Vertical_operations_new_operation_option_adds_one_a_press_up_to_a_limit_of_two()
    {
        var widget = VerticalOpsWidget();
        var option = Option<NewOperationOption>(widget);
        Set(option, "_maxOperations", 2);
        var button = (Button)Get(option, "_button");

        // With two allowed, each press lays out one, and the second turns the button off.
        button.onClick.Invoke();
        Assert.Equal(1, widget.OriginPosition.childCount);
        Assert.True(button.interactable);
        button.onClick.Invoke();
        Assert.Equal(2, widget.OriginPosition.childCount);
        Assert.False(button.interactable);
    }

    [Fact]
    public void Vertical_operations_base_10_option_hides_and_shows_the_blocks_of_the_first_operand()
    {
        var widget = VerticalOpsWidget();
        var button = (Button)Get(Option<ToggleBase10Option>(widget), "_button");
        var operation = Started(widget.NewOperation(widget.OriginPosition));
        var row = operation.AInputsB1[0];
        int[] Blocks() => ((AdjustableinputBlock[])Get(row, "_b10Blocs")).Select(b => b.GetActiveUnits()).ToArray();

        // 27 typed: 2 tens and 7 units are shown.
        TypeDigits(operation, "27");
        Assert.True(row.B10.activeSelf);
        Assert.Equal(new[] { 0, 0, 2, 7 }, Blocks());

        // Hidden, the blocks do not follow what is typed; shown again, they show 273.
        button.onClick.Invoke();
        Assert.False(row.B10.activeSelf);
        TypeDigits(operation, "3");
        Assert.False(row.B10.activeSelf);
        button.onClick.Invoke();
        Assert.True(row.B10.activeSelf);
        Assert.Equal(new[] { 0, 2, 7, 3 }, Blocks());
    }
}

public partial class RootTests
{
    [Fact]
    public void Vertical_operations_given_by_A70s_help_clear_the_previous_one_and_are_laid_out_with_their_numbers()
    {
        // The zone's factory makes the widget from its prefab on a single-widget canvas.
        var prefab = VerticalOpsWidget();
        var configuration = ScriptableObject.CreateInstance<WidgetConfiguration>();
        Set(configuration, "_optionGroups", new WidgetConfiguration.ReorderableOptionGroup());
        Set(prefab, "_widgetConfiguration", configuration);
        var zone = ManipulativeZoneController.Instance;
        var canvas = zone.gameObject.AddComponent<Core.ManipulativeZone.Canvas.CanvasController>();
        Set(canvas, "_singleCanvasModel", new Core.ManipulativeZone.Canvas.CanvasModel(new GameObject("wood panel"), true, true));
        var factory = zone.gameObject.AddComponent<Core.ManipulativeZone.Factory.WidgetFactory>();
        var entryType = typeof(Core.ManipulativeZone.Factory.WidgetFactory).GetNestedType("WidgetTypeAndPrefab", BindingFlags.NonPublic);
        var entries = (System.Collections.IList)System.Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(entryType));
        var entry = System.Activator.CreateInstance(entryType, true);
        Set(entry, "_widgetType", ManipulativeZoneController.WidgetTypes.VerticalOperations);
        Set(entry, "_prefab", prefab.gameObject);
        entries.Add(entry);
        Set(factory, "_widgetPrefabs", entries);
        Set(canvas, "_widgetFactory", factory);
        factory.Initialize(canvas);
        Set(zone, "_widgetFactory", factory);

        var help = new A70VerticalOperationsController(zone, new GameObject("widgets button").AddComponent<Button>());
        var widget = zone.GetWidget<OperacionsVeticalsGlobal_Controller>(ManipulativeZoneController.WidgetTypes.VerticalOperations);
        SumaVertical_Controller Shown(VerticalOpsManager manager)
        {
            bool shown = false;
            manager.OnOperationHasFadedIn += () => shown = true;
            Assert.True(Runtime.RunUntil(() => shown, 2f));
            return manager.VerticalOperation;
        }

        // 84 - 40: written and locked, with its sign, below the middle of the board.
        help.InstantiateVerticalOperation(new[] { 84, 40 }, VerticalOpsManager.OperationType.Resta);
        var first = widget.GetComponentInChildren<VerticalOpsManager>();
        var operation = Shown(first);
        Assert.Equal(new[] { "84", "40" }, operation.AInputsB1.Select(a => a.Text.text));
        Assert.All(operation.AInputsB1, a => Assert.True(a.InputField.Locked));
        Assert.Equal("-", operation.Operator.GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(new Vector3(0, -550, 0), first.transform.localPosition);

        // The next one clears it away: only 12 + 30 is left.
        help.InstantiateVerticalOperation(new[] { 12, 30 }, VerticalOpsManager.OperationType.Suma);
        Runtime.RunFrames(1);
        Assert.True(first == null);
        operation = Shown(widget.GetComponentsInChildren<VerticalOpsManager>().Single());
        Assert.Equal(new[] { "12", "30" }, operation.AInputsB1.Select(a => a.Text.text));
        Assert.Equal(42f, operation.CurrentOperationResult());
    }
}

public partial class RootTests
{
    [Fact]
    public void Vertical_operations_one_is_active_at_a_time_a_tap_outside_keeps_a_written_one_and_the_bin_deletes_it()
    {
        var widget = VerticalOpsWidget();
        var first = Started(widget.NewOperation(widget.OriginPosition));
        var firstManager = first.GetComponentInParent<VerticalOpsManager>();
        var second = Started(widget.NewOperation(widget.OriginPosition));
        Assert.False(first.Keyboard.gameObject.activeSelf);
        TypeDigits(second, "5");

        // Choosing the first operand of the first operation hands it the keyboard and closes the other's.
        first.AInputsB1[0].InputField.OnClick();
        Assert.True(first.Keyboard.gameObject.activeSelf);
        Assert.False(second.Keyboard.gameObject.activeSelf);
        TypeDigits(first, "7");
        Assert.Equal("7", first.AInputsB1[0].Text.text);
        Assert.Equal("5", second.AInputsB1[0].Text.text);

        // A tap outside only closes the keyboard of an operation with digits in it.
        ManipulativeZoneController.Instance.DeselectZoneClicked();
        Runtime.RunFrames(1);
        Assert.False(first.Keyboard.gameObject.activeSelf);
        Assert.True(first != null);

        // Dragged onto the bin, it is deleted.
        var bin = new GameObject("bin");
        bin.AddComponent<Core.ManipulativeZone.Trash.OldDraggableGameObjectTrash>();
        var draggable = first.DraggableComponent;
        var pointer = new PointerEventData(null);
        draggable.OnPointerDown(pointer);
        draggable.OnBeginDrag(pointer);
        typeof(DraggableGameObject).GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(draggable, new object[] { bin.AddComponent<Collider2D>() });
        draggable.OnEndDrag(pointer);
        Runtime.RunFrames(1);
        Assert.True(firstManager == null);
        Assert.Single(widget.OriginPosition.GetComponentsInChildren<VerticalOpsManager>());
    }
}

public partial class RootTests
{
    [Fact]
    public void Vertical_operation_given_with_parameters_is_fixed_drawn_above_with_its_keyboard_hidden()
    {
        // As the area multiplication's addition help asks for it: 12 + 30 on a white panel, no keyboard, 250 above.
        var gadget = Root2Tests.VerticalOperations();
        var manager = new GameObject("addition help", typeof(RectTransform)).AddComponent<VerticalOpsManager>();
        Set(manager, "_operationTemplate", gadget);
        VerticalOpsManager instantiated = null;
        manager.OnOperationInstantiated += operation => instantiated = operation;
        manager.NewOperation(false, false, new VerticalOpsManager.InitializeParameters
        {
            _operands = new[] { 12, 30 }, _opType = VerticalOpsManager.OperationType.Suma, _showWhitePanel = true,
            _customAddedSortingOrder = 250, _showSquaredKeyboard = false
        });
        Assert.True(Runtime.RunUntil(() => instantiated == manager, 2f));

        var operation = manager.VerticalOperation;
        Assert.Equal(new[] { "12", "30" }, operation.AInputsB1.Select(a => a.Text.text));
        Assert.False(operation.FreeGadget);
        Assert.False(operation.DraggableComponent.enabled);
        Assert.False(operation.Keyboard.gameObject.activeSelf);
        Assert.Equal(250, operation.Canvas.sortingOrder);
        Assert.True(((RectTransform)Get(operation, "_whitePanel")).gameObject.activeSelf);
    }
}

public partial class RootTests
{
    [Fact]
    public void Vertical_subtraction_with_a_borrow_opens_the_borrow_boxes_and_a_lent_digit_suggests_the_borrowed_one()
    {
        var gadget = Root2Tests.VerticalOperations();
        gadget.gameObject.SetActive(true);
        Assert.True(Runtime.RunUntil(() => gadget.IsStarted, 1f));
        Runtime.RunFrames(1);

        // 52 - 7 typed needs a borrow: a box over each digit of 52.
        TypeDigits(gadget, "52");
        gadget.Keyboard.Resta();
        Assert.True(Runtime.RunUntil(() => gadget.AInputsB1.Count == 2 && gadget.Keyboard.ActiveText == gadget.AInputsB1[1].InputField, 1f));
        TypeDigits(gadget, "7");
        Runtime.RunFrames(1);
        Assert.True(gadget.InputLinesManager.IsActive);
        var boxes = ((System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<InputLines>>)Get(gadget.InputLinesManager, "_inputsFloor"))[0];
        Assert.Equal(2, boxes.Count(b => b.gameObject.activeSelf));

        // 4 typed over the 5 (it lends ten): 12 is written over the 2 and both digits are crossed out.
        boxes[0].InputField.OnClick();
        gadget.Keyboard.AddNumberToTextField("4");
        Assert.Equal("12", boxes[1].Text);
        Assert.True(boxes[0].AttachedCipher.IsCrossed);
        Assert.True(boxes[1].AttachedCipher.IsCrossed);
    }

    [Fact]
    public void Vertical_addition_of_three_numbers_turned_into_a_subtraction_keeps_the_first_two()
    {
        var gadget = Root2Tests.VerticalOperations();
        gadget.gameObject.SetActive(true);
        Assert.True(Runtime.RunUntil(() => gadget.IsStarted, 1f));
        Runtime.RunFrames(1);

        // 52 + 7 + 3 typed, then the minus key: 52 - 7 is left.
        TypeDigits(gadget, "52");
        foreach (var digits in new[] { "7", "3" })
        {
            int count = gadget.AInputsB1.Count;
            gadget.Keyboard.Suma();
            Assert.True(Runtime.RunUntil(() => gadget.AInputsB1.Count == count + 1 && gadget.Keyboard.ActiveText == gadget.AInputsB1[count].InputField, 1f));
            TypeDigits(gadget, digits);
        }
        gadget.Keyboard.Resta();
        Runtime.RunFrames(1);
        Assert.Equal(new[] { "52", "7" }, gadget.AInputsB1.Select(a => a.Text.text));
    }
}
