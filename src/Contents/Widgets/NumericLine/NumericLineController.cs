using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.NumericLine
{
    /// <summary>
    /// The numeric line: creates its number nodes (the first by hand, the others as jumps from a
    /// node) and keeps them, ordered from left to right, with the root and the last one created.
    /// Jumps to the left subtract and jumps to the right add.
    /// </summary>
    public class NumericLineController : MonoBehaviour, Core.ManipulativeZone.IWidget
    {
        /// <summary>
        /// Values as the applets cast them (A36's jump types, A39's statements): 0 adds, 1 subtracts.
        /// </summary>
        public enum Operator
        {
            Summatory = 0,
            Substraction = 1,
            Rest = Substraction,
            Plus = Summatory,
            SUM = Summatory
        }

        /// <summary>
        /// A node of the line: its controller, the node it jumped from and the nodes that jumped
        /// from it to either side.
        /// </summary>
        public class NumberNode
        {
            public NumberNodeController _controller;
            public NumberNode _parent;
            public NumberNode _leftNode;
            public NumberNode _rightNode;
            public int _operationValue;
        }

        [SerializeField] private NumberNodeController _numberNodeTemplate;
        [SerializeField] private Transform _nodesParent;
        [SerializeField] private Transform[] _functionalExtremes;
        [SerializeField] private GameObject _blockingPanel;
        [SerializeField] private GestureController _gesture;
        [SerializeField] private GameObject[] _directionTutorials;
        [SerializeField] private WidgetConfiguration _widgetConfiguration;

        public GameObject RootGameObject => gameObject;
        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration;
        public void Reset() => ClearLines();

        private static NumericLineController _instance;

        public static Camera MainCamera { get; private set; }
        public static List<NumberNode> NumberNodes { get; private set; } = new List<NumberNode>();
        public static NumberNode NumberNodeRoot { get; private set; }
        public static NumberNode LastNumberNode { get; private set; }
        public static bool IsNodeResultCheckActive { get; set; } = true;
        public static bool NumberNodesActiveDecimals { get; set; }
        public static int NumberNodeMaxDecimals { get; set; } = 2;
        public static int NumberNodeMaxCharacters { get; set; } = 3;
        public static bool DisabledHandAnimation { get; set; }

        /// <summary>
        /// Nodes can be created while the line exists and is not blocked.
        /// </summary>
        public static bool CanNodeBeCreated => _instance != null && !_instance.BlockingPanelActive;

        public event NumberNodeController.NumberNodeControllerDelegate OnNodeIsCreated;
        public event Definitions.General.VoidDelegate OnLoad;

        public bool IsLoaded { get; private set; }
        public Transform[] FunctionalExtremes => _functionalExtremes;

        public bool BlockingPanelActive
        {
            get => _blockingPanel != null && _blockingPanel.activeSelf;
            set { if (_blockingPanel != null) _blockingPanel.SetActive(value); }
        }

        /// <summary>
        /// Creates the root node of a new line at position with the given number.
        /// </summary>
        public NumberNode CreateFirstNodeManually(string text, Vector3 position, bool showTutorial, bool shouldBeLocked)
        {
            NumberNodeController.Reboot();
            NumberNode node = CreateNumberNode(text, position);
            NumberNodeRoot = node;
            node._controller.ManuallyCreated = true;
            if (shouldBeLocked) node._controller.LockNode();
            node._controller.HandTutorial.SetActive(showTutorial && !DisabledHandAnimation);
            return node;
        }

        /// <summary>
        /// Creates a node at position with the given number; it goes into NumberNodes by its place
        /// on the line and becomes the last node.
        /// </summary>
        public static NumberNode CreateNumberNode(string text, Vector3 position)
        {
            NumberNodeController controller = Instantiate(_instance._numberNodeTemplate, _instance._nodesParent != null ? _instance._nodesParent : _instance.transform);
            controller.transform.position = position;
            controller.gameObject.SetActive(true);

            var node = new NumberNode { _controller = controller };
            controller.AttachedNumberNode = node;
            controller.Gesture = _instance._gesture;
            controller.InputOperandField.Text = text;
            controller.OnNumberNodeIsDestroyed += OnNumberNodeDestroyed;

            int index = 0;
            while (index < NumberNodes.Count && NumberNodes[index]._controller.transform.position.x <= position.x) index++;
            NumberNodes.Insert(index, node);
            if (NumberNodeRoot == null) NumberNodeRoot = node;
            LastNumberNode = node;

            _instance.OnNodeIsCreated?.Invoke(controller);
            return node;
        }

        /// <summary>
        /// Shows the tutorial of the given direction (0 left, 1 right), or hides them all.
        /// </summary>
        public void ActiveTutorial(bool active, int direction)
        {
            if (_directionTutorials == null) return;
            for (int i = 0; i < _directionTutorials.Length; i++)
                _directionTutorials[i].SetActive(active && i == direction && !DisabledHandAnimation);
        }

        /// <summary>
        /// Removes every node of the line.
        /// </summary>
        public void ClearLines()
        {
            NumberNodeRoot?._controller.DestroyNode(false);
            foreach (NumberNode node in NumberNodes.ToArray())
                if (node._controller != null) Destroy(node._controller.gameObject);
            NumberNodes.Clear();
            NumberNodeRoot = LastNumberNode = null;
            NumberNodeController.Reboot();
        }

        private static void OnNumberNodeDestroyed(NumberNodeController controller)
        {
            NumberNode node = controller.AttachedNumberNode;
            NumberNodes.Remove(node);
            if (NumberNodeRoot == node) NumberNodeRoot = null;
            if (LastNumberNode == node)
                LastNumberNode = node._parent != null && NumberNodes.Contains(node._parent) ? node._parent
                    : NumberNodes.Count > 0 ? NumberNodes[NumberNodes.Count - 1] : null;
        }

        private void Awake()
        {
            _instance = this;
            MainCamera = Camera.main;
            NumberNodes = new List<NumberNode>();
            NumberNodeRoot = LastNumberNode = null;
            NumberNodeController.Reboot();
        }

        private void Start()
        {
            IsLoaded = true;
            OnLoad?.Invoke();
        }
    }
}
