/*
 * Drives a collapsible geometry help panel built from a serialized list of entries, of which one
 * at a time is shown. Each entry has a name, help type, polygon type, line type, title,
 * description and content object. The SetHelp overloads hide the entry shown last, pick the first
 * entry matching the given key, write its translated title to both title labels and its
 * description unchanged, and show its object. CollapsePanel and ActivateObject share the collapse
 * flag that feeds the animator's Collapse parameter, and both can move the child to the lock
 * position.
 */
using UnityEngine;
using TMPro;
using Contents.Widgets.Geopla.Shape;

public class GeometricHelpController : MonoBehaviour
{
    public enum HelpType
    {
        SideHelp,
        VertexHelp,
        InteriorAnglesHelp,
        ExteriorAnglesHelp,
        AcuteAngleHelp,
        RightAngleHelp,
        ObtuseAngleHelp,
        EqualSidesHelp,
        ParallelSidesHelp,
        TriangleHelp,
        AcuteTriangleHelp,
        RightTriangleHelp,
        ObtuseTriangleHelp,
        ScaleneTriangleHelp,
        IsoscelesTriangleHelp,
        EquilateralTriangleHelp,
        QuadrilateralHelp,
        TrapeziumHelp,
        ParallelogramHelp,
        RectangleHelp,
        RhombusHelp,
        SquareHelp,
        PentagonHelp,
        HexagonHelp,
        HeptagonHelp,
        OctagonHelp,
        RegularPolygonHelp,
        SegmentHelp,
        PolygonalLineHelp,
        PolygonalLineOpenHelp,
        PolygonalLineClosedHelp,
        InteriorPointHelp,
        ExteriorPointHelp,
        BoundaryPointHelp,
        SecantSegmentHelp,
        ParallelSegmentHelp,
        PerpendicularSegmentHelp
    }

    /// <summary>
    /// Serialized so entries are authored in the inspector. Each SetHelp overload compares only one
    /// of these keys, so an entry can be found by name, help type, polygon type or line type.
    /// </summary>
    [System.Serializable]
    public struct GeometricHelp
    {
        [SerializeField] string _name;
        [SerializeField] HelpType _helpType;
        [SerializeField] GPShape.PolygonTypes _polygonType;
        [SerializeField] LinesGenerator.LineType _lineType;
        [SerializeField] string _title;
        [SerializeField] string _description;
        [SerializeField] GameObject _helpGameObject;
        public string Name => _name;
        public HelpType HelpType => _helpType;
        public GPShape.PolygonTypes PolygonType => _polygonType;
        public LinesGenerator.LineType LineType => _lineType;
        public string Title => _title;
        public string Description => _description;
        public GameObject HelpGameObject => _helpGameObject;
    }

    [SerializeField] private Animator _geometricHelpAnimator;
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private TextMeshProUGUI _titleSmall;
    [SerializeField] private TextMeshProUGUI _description;
    [SerializeField] private Transform _lockTransform;
    [SerializeField] private Transform _childTransform;
    [SerializeField] private GeometricHelp[] _geometricHelpList;

    public GeometricHelp[] GeometricHelpList => _geometricHelpList;
    public Animator GeometricHelpAnimator => _geometricHelpAnimator;
    public TextMeshProUGUI Title => _title;
    public TextMeshProUGUI TitleSmall => _titleSmall;
    public TextMeshProUGUI Description => _description;

    /// <summary>
    /// Starts false and reaches the animator only on the next CollapsePanel or ActivateObject call.
    /// </summary>
    private bool _collapse = false;
    /// <summary>
    /// Index of the entry shown last. It starts at 0, so the first SetHelp hides entry 0's object,
    /// and it keeps its old value when a lookup finds nothing.
    /// </summary>
    private int _activeHelp = 0;

    /// <summary>
    /// Toggles the flag. Only when collapsing does it snap the child to the lock position;
    /// expanding leaves the child where it is.
    /// </summary>
    public void CollapsePanel()
    {
        _collapse = !_collapse;
        GeometricHelpAnimator.SetBool("Collapse", _collapse);

        if(_collapse)
        {
            _childTransform.position = _lockTransform.position;
        }
    }

    public void SetHelp(string helpName)
    {
        // The previous entry is hidden before the search, so a failed lookup leaves no entry
        // object visible.
        GeometricHelpList[_activeHelp].HelpGameObject.SetActive(false);

        for (int i = 0; i < GeometricHelpList.Length; i++)
        {
            if(GeometricHelpList[i].Name == helpName)
            {
                _activeHelp = i;
                bool haveKey = false;
                // Only the title goes through the translator. The out flag is discarded, so a
                // missing key is not reported here, and both title labels receive the same text.
                Title.text = TitleSmall.text = Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue(GeometricHelpList[i].Title, 0, out haveKey);
                Description.text = GeometricHelpList[i].Description;
                GeometricHelpList[i].HelpGameObject.SetActive(true);
                return;
            }
        }

        // Fallback when no entry matches. TitleSmall keeps its previous text and _activeHelp keeps
        // its old index.
        Title.text = "Error";
        Description.text = "Specified help not found";
    }

    /// <summary>
    /// Same flow as the name lookup, keyed on polygon type. The first match wins, so entries whose
    /// polygon type is left at the enum's default value all share that key.
    /// </summary>
    public void SetHelp(GPShape.PolygonTypes polygonType)
    {
        GeometricHelpList[_activeHelp].HelpGameObject.SetActive(false);

        for (int i = 0; i < GeometricHelpList.Length; i++)
        {
            if (GeometricHelpList[i].PolygonType == polygonType)
            {
                _activeHelp = i;
                bool haveKey = false;
                Title.text = TitleSmall.text = Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue(GeometricHelpList[i].Title, 0, out haveKey);
                Description.text = GeometricHelpList[i].Description;
                GeometricHelpList[i].HelpGameObject.SetActive(true);
                return;
            }
        }

        Title.text = "Error";
        Description.text = "Specified help not found";
    }

    /// <summary>
    /// Same flow again, keyed on line type, with the same first-match rule.
    /// </summary>
    public void SetHelp(LinesGenerator.LineType lineType)
    {
        GeometricHelpList[_activeHelp].HelpGameObject.SetActive(false);

        for (int i = 0; i < GeometricHelpList.Length; i++)
        {
            if (GeometricHelpList[i].LineType == lineType)
            {
                _activeHelp = i;
                bool haveKey = false;
                Title.text = TitleSmall.text = Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue(GeometricHelpList[i].Title, 0, out haveKey);
                Description.text = GeometricHelpList[i].Description;
                GeometricHelpList[i].HelpGameObject.SetActive(true);
                return;
            }
        }

        Title.text = "Error";
        Description.text = "Specified help not found";
    }

    public void SetHelp(HelpType helpName)
    {
        GeometricHelpList[_activeHelp].HelpGameObject.SetActive(false);

        for (int i = 0; i < GeometricHelpList.Length; i++)
        {
            if (GeometricHelpList[i].HelpType == helpName)
            {
                _activeHelp = i;
                bool haveKey = false;
                Title.text = TitleSmall.text = Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue(GeometricHelpList[i].Title, 0, out haveKey);
                Description.text = GeometricHelpList[i].Description;
                GeometricHelpList[i].HelpGameObject.SetActive(true);
                return;
            }
        }

        Title.text = "Error";
        Description.text = "Specified help not found";
    }

    /// <summary>
    /// Shows or hides the child and always resets the panel to expanded. It pushes that state to
    /// the animator and moves the child to the lock position.
    /// </summary>
    public void ActivateObject(bool activate)
    {
        _childTransform.gameObject.SetActive(activate);
        _collapse = false;
        GeometricHelpAnimator.SetBool("Collapse", _collapse);
        _childTransform.position = _lockTransform.position;
    }
}
