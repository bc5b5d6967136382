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
        var zone = new GameObject("zone");
        zone.SetActive(false);
        typeof(ManipulativeZoneController).GetProperty("Instance").SetValue(null, zone.AddComponent<ManipulativeZoneController>());

        var gadget = (SumaVertical_Controller)typeof(Root2Tests).GetMethod("VerticalOperations", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        gadget.gameObject.AddComponent<DraggableBounds>();
        var operation = new GameObject("vertical operation", typeof(RectTransform));
        Set(operation.AddComponent<VerticalOpsManager>(), "_operationTemplate", gadget);

        var division = new GameObject("division", typeof(RectTransform));
        division.SetActive(false);
        Set(division.AddComponent<DDWidget>(), "_draggableGameObject", division.AddComponent<DraggableGameObject>());
        var multiplication = new GameObject("multiplication", typeof(RectTransform));
        multiplication.SetActive(false);
        multiplication.AddComponent<RectangularMultiplicationModelScheme>();

        var widgetObject = new GameObject("vertical operations", typeof(RectTransform));
        widgetObject.SetActive(false);
        var widget = widgetObject.AddComponent<OperacionsVeticalsGlobal_Controller>();
        Set(widget, "_widgetRootGameObject", widgetObject);
        Set(widget, "_verticalOpsPrefab", operation);
        Set(widget, "_divisionsPrefab", division.GetComponent<DDWidget>());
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
        DragOut(Tool<RectangularMultiplicationTool>(tools, widget));
        Assert.Same(widget.MultiplicationInstance.transform, widget.MultiplicationsOriginPosition.GetChild(0));

        // Clearing the widget removes all three.
        widget.Reset();
        Runtime.RunFrames(1);
        Assert.Equal(0, widget.OriginPosition.childCount + widget.DivisionsOriginPosition.childCount + widget.MultiplicationsOriginPosition.childCount);
    }
}
